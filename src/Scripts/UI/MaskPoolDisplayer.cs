/*
 * Mirrors the game manager's shared mask pile into a row of sprite slots every frame. Each
 * HouseType is turned into the sprite assigned for that house in the inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MaskPoolDisplayer : MonoBehaviour
{
    [Header("UI References")]
    [Tooltip("Drag 5 SpriteRenderers here.")]
    public SpriteRenderer[] maskSlots;
    
    [Header("Mask Assets")]
    public Sprite draevenMaskSprite;
    public Sprite thaleenMaskSprite;
    public Sprite morcantMaskSprite;
    public Sprite empireMaskSprite;

    void Update()
    {
        RefreshDisplay();
    }

    public void RefreshDisplay()
    {
        if (COTCGameManager.Instance == null) return;

        List<HouseType> currentPool = COTCGameManager.Instance.sharedMaskPile;

        for (int i = 0; i < maskSlots.Length; i++)
        {
            if (maskSlots[i] == null) continue;

            // Slots beyond the pile's count are hidden, so with 5 slots and a 2-mask pile, slots 2
            // to 4 are disabled. Null entries in the slot array are skipped.
            if (i < currentPool.Count)
            {
                maskSlots[i].gameObject.SetActive(true);
                maskSlots[i].sprite = GetSpriteForHouse(currentPool[i]);
            }
            else
            {
                maskSlots[i].gameObject.SetActive(false);
            }
        }
    }

    Sprite GetSpriteForHouse(HouseType type)
    {
        switch (type)
        {
            case HouseType.Draeven: return draevenMaskSprite;
            case HouseType.Thaleen: return thaleenMaskSprite;
            case HouseType.Morcant: return morcantMaskSprite;
            case HouseType.Empire:  return empireMaskSprite;
            // Not reached for the four declared houses; it returns null only for a value outside
            // the enum.
            default: return null;
        }
    }
}
