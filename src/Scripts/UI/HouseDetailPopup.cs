/*
 * Shows one house's leader card, ability, remaining leaders, soldiers, gold and positive tensions
 * in a panel that starts hidden. Start wires a Button on the content panel to ClosePopup, so a
 * click on that panel dismisses it. OpenPopup reads the HouseController's current state once,
 * fills every assigned text field and skips any left unassigned, then shows the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Text;

public class HouseDetailPopup : MonoBehaviour
{
    [Header("UI References")]
    public GameObject contentPanel;
    public Image leaderCardImage;
    public TextMeshProUGUI leaderNameText;
    public TextMeshProUGUI abilityDescriptionText;

    [Header("Stats")]
    public TextMeshProUGUI leadersRemainingText;
    public TextMeshProUGUI soldiersText;
    public TextMeshProUGUI goldText;
    
    [Header("Tension List")]
    public TextMeshProUGUI tensionListText;

    void Start()
    {
        if (contentPanel != null)
        {
            Button btn = contentPanel.GetComponent<Button>();
            if (btn != null)
            {
                // Clearing existing listeners first keeps ClosePopup from being attached twice if
                // the Button already has it set in the inspector.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(ClosePopup);
            }
            else
            {
                Debug.LogWarning("HouseDetailPopup: To close on click, please add a 'Button' component to the ContentPanel GameObject in the Inspector.");
            }
            
            contentPanel.SetActive(false);
        }
    }

    public void OpenPopup(HouseController house)
    {
        if (house == null) return;

        // A null leader is shown as a vanquished house with a blank ability text.
        LeaderCardData leader = house.GetCurrentLeader();
        if (leader != null)
        {
            if (leaderCardImage != null) leaderCardImage.sprite = leader.cardArt;
            if (leaderNameText != null) leaderNameText.text = leader.characterName;
            
            if (abilityDescriptionText != null)
            {
                abilityDescriptionText.text = $"<b>{leader.ability}</b>\n{leader.abilityDescription}";
            }
        }
        else
        {
             if (leaderNameText != null) leaderNameText.text = "House Vanquished";
             if (abilityDescriptionText != null) abilityDescriptionText.text = "";
        }

        if (leadersRemainingText != null) leadersRemainingText.text = $"Leaders: {house.leaderDeck.Count}";
        if (soldiersText != null) soldiersText.text = $"Soldiers: {house.currentSoldiers}";
        if (goldText != null) goldText.text = $"Gold: {house.currentGold}";

        // --- TENSION LIST GENERATION ---
        if (tensionListText != null)
        {
            StringBuilder sb = new StringBuilder();
            // Only positive tensions are listed, one per line, so an entry Morcant with 3 becomes
            // "Morcant: 3". Zero or negative values are dropped, and if nothing remains the text
            // reads Peaceful.
            foreach (var kvp in house.tensionMap)
            {
                if (kvp.Value > 0)
                {
                    sb.AppendLine($"{kvp.Key}: {kvp.Value}");
                }
            }
            
            if (sb.Length == 0) 
                tensionListText.text = "Peaceful"; 
            else 
                tensionListText.text = sb.ToString();
        }

        if (contentPanel != null) contentPanel.SetActive(true);
    }

    public void ClosePopup()
    {
        if (contentPanel != null) contentPanel.SetActive(false);
    }
}
