/*
 * Fills in and shows a panel describing a crow: its identity icon, name, home and foreign ability
 * text, and the mask it wears. The panel starts hidden and closes when clicked, through a Button
 * on the panel itself.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CrowDetailPopup : MonoBehaviour 
{
    [Header("UI References")]
    public GameObject contentPanel; 
    
    [Header("Identity Info")]
    public Image identityIconImage;        // Icon for the card
    public TextMeshProUGUI identityNameText;

    [Header("Mask Info")]
    public TextMeshProUGUI currentMaskText; 

    [Header("Ability Descriptions")]
    public TextMeshProUGUI homeAbilityText;
    public TextMeshProUGUI foreignAbilityText;

    void Start()
    {
        if (contentPanel != null)
        {
            Button btn = contentPanel.GetComponent<Button>();
            if (btn != null)
            {
                // Existing runtime listeners are removed before ClosePopup is added, so closing is
                // the only click action this script registers.
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(ClosePopup);
            }
            contentPanel.SetActive(false);
        }
    }

    public void OpenPopup(CrowController crow)
    {
        // A null crow returns without opening the panel or changing any text.
        if (crow == null) return;

        // 1. Set Identity Data
        IdentityCardData idData = crow.currentIdentity;
        // With no identity, the icon, name and ability fields keep whatever the previously shown
        // crow put there.
        if (idData != null)
        {
            if (identityIconImage != null)
            {
                identityIconImage.sprite = idData.icon;
            }

            if (identityNameText != null)
            {
                identityNameText.text = idData.type.ToString();
            }

            if (homeAbilityText != null)
            {
                homeAbilityText.text = $"<b>Home:</b> {idData.actionDescriptionOnHome}";
            }

            if (foreignAbilityText != null)
            {
                foreignAbilityText.text = $"<b>Foreign:</b> {idData.actionDescriptionOnForeign}";
            }
        }

        // 2. Set Mask Data
        if (currentMaskText != null)
        {
            // Check if the crow is wearing the Empire mask
            if (crow.currentMask == HouseType.Empire) 
            {
                // The Empire mask is shown as no mask, greyed out; any other house is shown by its
                // enum name in white.
                currentMaskText.text = "Mask: None (Empire)";
                currentMaskText.color = Color.gray;
            }
            else
            {
                // Display the House it is wearing
                currentMaskText.text = $"Mask: {crow.currentMask}"; 
                currentMaskText.color = Color.white;
            }
        }

        if (contentPanel != null) contentPanel.SetActive(true);
    }

    public void ClosePopup()
    {
        if (contentPanel != null) contentPanel.SetActive(false);
    }
}
