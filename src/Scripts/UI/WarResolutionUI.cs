/*
 * Shows the outcome of one war as a two-sided panel, attacker on the left and defender on the
 * right, and pauses the calling coroutine until Continue is pressed. ShowWarResultAndWait fills
 * both sides, marks each VICTORY or DEFEAT and shows the panel. It then yields until
 * OnContinueClicked clears the waiting flag and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class WarResolutionUI : MonoBehaviour
{
    [Header("Left Combatant (Attacker)")]
    public Image leftCardArt;
    public TextMeshProUGUI leftHouseText;
    public TextMeshProUGUI leftResultText; // "VICTORY" or "DEFEAT"
    public GameObject leftWinnerHighlight;

    [Header("Right Combatant (Defender)")]
    public Image rightCardArt;
    public TextMeshProUGUI rightHouseText;
    public TextMeshProUGUI rightResultText;
    public GameObject rightWinnerHighlight;

    [Header("Controls")]
    public Button continueButton;
    public GameObject panelRoot; // The main black panel

    /// <summary>
    /// Set when the panel is shown and cleared by the Continue button; the WaitUntil in
    /// ShowWarResultAndWait polls it each frame.
    /// </summary>
    private bool isWaitingForPlayer = false;

    void Awake()
    {
        if (continueButton != null)
        {
            continueButton.onClick.AddListener(OnContinueClicked);
        }
        
        // Ensure hidden on start
        if (panelRoot != null) panelRoot.SetActive(false);
    }

    public void OnContinueClicked()
    {
        isWaitingForPlayer = false;
        if (panelRoot != null) panelRoot.SetActive(false);
    }

    public IEnumerator ShowWarResultAndWait(LeaderCardData attackerLeader, HouseType attackerHouse, 
                                            LeaderCardData defenderLeader, HouseType defenderHouse, 
                                            HouseType? winnerHouse)
    {
        // 1. SETUP VISUALS
        SetupSide(attackerLeader, attackerHouse, leftCardArt, leftHouseText);
        SetupSide(defenderLeader, defenderHouse, rightCardArt, rightHouseText);

        // 2. PREPARE RESULTS (VICTORY / DEFEAT)
        if (!winnerHouse.HasValue)
        {
            // TOTAL WIPE: Both lose
            SetResultVisuals(leftResultText, leftWinnerHighlight, "DEFEAT", Color.red, false);
            SetResultVisuals(rightResultText, rightWinnerHighlight, "DEFEAT", Color.red, false);
        }
        else
        {
            // Victory/Defeat Split
            if (winnerHouse == attackerHouse)
            {
                // Left Wins
                SetResultVisuals(leftResultText, leftWinnerHighlight, "VICTORY", Color.green, true);
                SetResultVisuals(rightResultText, rightWinnerHighlight, "DEFEAT", Color.red, false);
            }
            else
            {
                // Right Wins
                SetResultVisuals(leftResultText, leftWinnerHighlight, "DEFEAT", Color.red, false);
                // Reached for any winner other than the attacker's house, so a winner matching
                // neither side still displays as a defender victory.
                SetResultVisuals(rightResultText, rightWinnerHighlight, "VICTORY", Color.green, true);
            }
        }

        // 3. SHOW PANEL & WAIT
        if (panelRoot != null) panelRoot.SetActive(true);
        isWaitingForPlayer = true;

        // The caller resumes only after OnContinueClicked runs; until then the coroutine stays
        // suspended.
        yield return new WaitUntil(() => !isWaitingForPlayer);
    }

    void SetupSide(LeaderCardData leader, HouseType house, Image art, TextMeshProUGUI houseTxt)
    {
        if (leader != null)
        {
            // A missing leader clears the art so the previous war's card is not left showing,
            // while the house name is still written.
            if (art != null) art.sprite = leader.cardArt;
        }
        else
        {
            // No leader (empty deck)
            if (art != null) art.sprite = null;
        }

        if (houseTxt != null) houseTxt.text = house.ToString();
    }

    void SetResultVisuals(TextMeshProUGUI resultTxt, GameObject highlight, string text, Color color, bool showHighlight)
    {
        if (resultTxt != null)
        {
            resultTxt.text = text;
            resultTxt.color = color;
        }
        // The highlight is switched on for the winner and explicitly off for the loser, so
        // highlights from an earlier result are reset.
        if (highlight != null) highlight.SetActive(showHighlight);
    }
}
