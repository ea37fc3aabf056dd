/*
 * Mirrors the game manager's shared identity pile into a fixed row of sprite slots, refreshing
 * every frame from Update so the row follows the pile.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class IdentityPoolDisplayer : MonoBehaviour
{
    [Header("UI References")]
    [Tooltip("Drag 5 SpriteRenderers here.")]
    public SpriteRenderer[] identitySlots;

    void Update()
    {
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        if (COTCGameManager.Instance == null) return;

        List<IdentityCardData> currentPool = COTCGameManager.Instance.sharedIdentityPile;

        for (int i = 0; i < identitySlots.Length; i++)
        {
            if (identitySlots[i] == null) continue;

            // Check if a card exists at this index
            if (i < currentPool.Count)
            {
                var card = currentPool[i];
                if (card != null)
                {
                    identitySlots[i].gameObject.SetActive(true);
                    identitySlots[i].sprite = card.icon;
                }
            }
            else
            {
                // Empty slot
                identitySlots[i].gameObject.SetActive(false);
            }
        }
    }
}
