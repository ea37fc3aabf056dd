/*
 * Drives the human player's turn as a panel flow polled in Update. The manager's state, the
 * current player index and the current crow's hasMovedThisTurn and hasActedThisTurn flags decide
 * whether the Move or Action panel is shown. Button handlers only set those flags, call a
 * COTCGameManager method or close a sub-panel, and the next Update picks the follow-up panel.
 * Choosing Move enters a map mode where a left click raycasts for a HouseClickRegion and a right
 * click cancels. Once both flags are set, the turn ends through EndPlayerTurn.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Linq;

public class PlayerTurnUI : MonoBehaviour
{
    // --- UI REFERENCES ---
    [Header("Main Panels")]
    public GameObject movePanel;   // Contains Move/Stay
    public GameObject actionPanel; // Contains Action/Pass
    public GameObject spyShopPanel;
    public GameObject parameterPanel; // Generic parameter selection panel
    
    [Header("Text References")]
    public TextMeshProUGUI turnIndicatorText;
    public TextMeshProUGUI instructionText;
    public TextMeshProUGUI identityActionButtonText;
    
    [Header("Spy Shop UI Elements")]
    public TextMeshProUGUI spyIdentityText;
    public TextMeshProUGUI spyMaskText;
    public Image spyIdentityIcon; // Reference to the icon on the button

    [Header("Parameter UI Elements")]
    public TextMeshProUGUI paramDescriptionText; // "Add or Remove?"
    public TextMeshProUGUI paramValueText;       // "House Draeven" or "Add"

    // State
    private CrowController currentCrow;
    /// <summary>
    /// True while the player is picking a destination on the map. While it is set, Update handles
    /// clicks instead of panels until the crow's move flag is set or the selection is cancelled.
    /// </summary>
    private bool waitingForMapInput = false;
    
    // Shop Data
    private List<IdentityCardData> availableIdentities;
    private List<HouseType> availableMasks;
    private int spyIdIndex = 0;
    private int spyMaskIndex = 0;

    // Parameter Panel Data
    private enum ParamMode { None, ResourceBoolean, HouseTarget }
    private ParamMode currentParamMode = ParamMode.None;
    /// <summary>
    /// paramOptions and paramDisplayStrings are filled in step, so index i of one labels index i of
    /// the other. Options hold bool in ResourceBoolean mode and HouseType in HouseTarget mode.
    /// </summary>
    private List<object> paramOptions; // Stores bool or HouseType
    private List<string> paramDisplayStrings; 
    private int paramIndex = 0;

    void Start()
    {
        HideAll();
    }

    void Update()
    {
        if (COTCGameManager.Instance == null) return;
        // Outside the player turn, or once the manager reports input finished, every panel is
        // hidden and map selection is dropped, so a selection cannot carry into the next turn.
        if (COTCGameManager.Instance.currentState != GameState.PlayerTurn || COTCGameManager.Instance.playerHasFinishedInput)
        {
            HideAll();
            waitingForMapInput = false;
            return;
        }

        int idx = COTCGameManager.Instance.currentPlayerIndex;
        if (idx >= COTCGameManager.Instance.crows.Count) return;
        
        currentCrow = COTCGameManager.Instance.crows[idx];
        turnIndicatorText.text = $"Player {idx + 1} Turn";

        if (waitingForMapInput)
        {
            // Once the manager has applied the move, selection mode ends by itself and the next
            // frame falls through to the Action panel.
            if (currentCrow.hasMovedThisTurn) { waitingForMapInput = false; return; }

            if (Input.GetMouseButtonDown(0)) HandleMapClick();
            else if (Input.GetMouseButtonDown(1)) OnClick_CancelMapSelection();
            return; 
        }

        // --- STRICT FLOW ENFORCEMENT ---
        // Only show next panel if:
        // 1. No sub-panel (Shop/Param) is open.
        // 2. Input is actually still required.
        if (!spyShopPanel.activeSelf && !parameterPanel.activeSelf) 
        {
            // If haven't moved, must show Move panel.
            if (!currentCrow.hasMovedThisTurn) ShowMovePhase();
            
            // If moved, but haven't acted, must show Action panel.
            // This prevents getting stuck after cancelling a Shop/Param panel.
            else if (!currentCrow.hasActedThisTurn) ShowActionPhase();
            
            // If both done, hide all.
            else 
            {
                HideAll();
                instructionText.text = "Turn Complete";
                COTCGameManager.Instance.EndPlayerTurn();
            }
        }
    }
    
    void HandleMapClick()
    {
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
        {
            // Only colliders carrying a HouseClickRegion with a linked house count. A hit on
            // anything else is ignored and the mode stays active for another click.
            var h = hit.collider.GetComponent<HouseClickRegion>();
            if (h && h.linkedHouse) COTCGameManager.Instance.PlayerMove(h.linkedHouse);
        }
    }

    // --- SHOW METHODS ---
    void HideAll() { movePanel.SetActive(false); actionPanel.SetActive(false); spyShopPanel.SetActive(false); parameterPanel.SetActive(false); }
    
    void ShowMovePhase()
    {
        // Returns early when the panel is already visible, because Update calls this every frame
        // and would otherwise re-hide panels and reset the text each frame.
        if (movePanel.activeSelf) return;
        HideAll();
        movePanel.SetActive(true);
        instructionText.text = "What should the Crows do?";
    }

    // --- MOVE PANEL ACTIONS ---
    public void OnClick_Move()
    {
        // No other panel is opened here. Update checks waitingForMapInput before the panel flow,
        // so frames go to map clicks instead of re-showing Move.
        movePanel.SetActive(false); // Hide this panel
        instructionText.text = "Select a destination (Right-click to cancel)";
        waitingForMapInput = true;
        
        // Disable the GameManager lockout
        COTCGameManager.Instance.isSelectingMoveDestination = true;
    }

    public void OnClick_CancelMapSelection()
    {
        waitingForMapInput = false;
        COTCGameManager.Instance.isSelectingMoveDestination = false; // Popups work again
        ShowMovePhase(); // Re-show the Move panel
    }

    public void OnClick_Stay() 
    { 
        // Staying counts as the move, so the next Update moves on to the Action panel.
        if (currentCrow != null) currentCrow.hasMovedThisTurn = true; 
    }
    
    // --- ACTION PANEL ---
    void ShowActionPhase()
    {
        if (actionPanel.activeSelf) return;
        HideAll();
        actionPanel.SetActive(true);
        instructionText.text = "Choose an Action";

        if (currentCrow != null && identityActionButtonText != null)
        {
            // The button label depends on whether the crow is at home, and falls back to a generic
            // name when the identity leaves it empty.
            string actionName = currentCrow.IsAtHome() 
                ? currentCrow.currentIdentity.actionNameOnHome 
                : currentCrow.currentIdentity.actionNameOnForeign;
            
            if (string.IsNullOrEmpty(actionName)) actionName = "Identity Action";
            identityActionButtonText.text = actionName;
        }
        
        // Clear the move selection flag after a short delay
        StartCoroutine(ResetMoveSelectionDelay());
    }
    
    /// <summary>
    /// Started once per showing of the Action panel, since ShowActionPhase returns early while that
    /// panel is already active.
    /// </summary>
    System.Collections.IEnumerator ResetMoveSelectionDelay()
    {
        // Wait 0.5s before clearing the move selection flag
        yield return new WaitForSeconds(0.5f); 
        COTCGameManager.Instance.isSelectingMoveDestination = false;
    }

    public void OnClick_Pass() 
    { 
        currentCrow.hasActedThisTurn = true;
    }
    
    // --- SPY SHOP ---
    public void OnClick_OpenSpyShop()
    {
        HideAll();
        spyShopPanel.SetActive(true);
        instructionText.text = "Configure Identity & Mask";

        // Build Lists
        availableIdentities = new List<IdentityCardData>();
        // Index 0, the initial choice, is the crow's current identity. Distinct removes repeats
        // and keeps first-occurrence order, so a pile card equal to the current one is not listed
        // twice.
        availableIdentities.Add(currentCrow.currentIdentity);
        availableIdentities.AddRange(COTCGameManager.Instance.sharedIdentityPile);
        availableIdentities = availableIdentities.Distinct().ToList();

        availableMasks = new List<HouseType>();
        // Empire comes first and is shown as No Mask, then the current mask, then the pile. For
        // example, current Thaleen with pile [Thaleen, Draeven] gives [Empire, Thaleen, Draeven].
        availableMasks.Add(HouseType.Empire);
        availableMasks.Add(currentCrow.currentMask);
        availableMasks.AddRange(COTCGameManager.Instance.sharedMaskPile);
        availableMasks = availableMasks.Distinct().ToList();

        spyIdIndex = 0;
        spyMaskIndex = 0;
        UpdateSpyShopUI();
    }

    public void OnClick_ChangeIdentity()
    {
        if (availableIdentities.Count == 0) return;
        spyIdIndex = (spyIdIndex + 1) % availableIdentities.Count;
        UpdateSpyShopUI();
    }

    public void OnClick_ChangeMask()
    {
        if (availableMasks.Count == 0) return;
        spyMaskIndex = (spyMaskIndex + 1) % availableMasks.Count;
        UpdateSpyShopUI();
    }

    void UpdateSpyShopUI()
    {
        if (availableIdentities.Count > spyIdIndex)
        {
            var id = availableIdentities[spyIdIndex];
            spyIdentityText.text = id.type.ToString();
            if (spyIdentityIcon != null) spyIdentityIcon.sprite = id.icon; // Update Icon
        }
        if (availableMasks.Count > spyMaskIndex)
        {
            var mask = availableMasks[spyMaskIndex];
            spyMaskText.text = (mask == HouseType.Empire) ? "No Mask" : mask.ToString();
        }
    }

    public void OnClick_ConfirmSpyShop()
    {
        var newId = availableIdentities[spyIdIndex];
        var newMask = availableMasks[spyMaskIndex];
        // Whatever the manager sets on the crow's flags decides whether Update shows the Action
        // panel again or ends the turn.
        COTCGameManager.Instance.PlayerActionSpy(newId, newMask);
        spyShopPanel.SetActive(false); // Let Update() determine next step
    }

    public void OnClick_CancelSpyShop() 
    { 
        spyShopPanel.SetActive(false); // Let Update() handle re-showing Action panel
    }

    // --- IDENTITY ACTION ---
    
    public void OnClick_IdentityAction()
    {
        // Only three combinations take a parameter: Merchant at home, Peasant abroad and Spy at
        // home. Every other identity and location runs at once with the fixed arguments true and
        // Empire.
        IdentityType id = currentCrow.currentIdentity.type;
        bool isHome = currentCrow.IsAtHome();
        
        // Prepare Parameter Panel
        paramOptions = new List<object>();
        paramDisplayStrings = new List<string>();
        paramIndex = 0;
        
        string title = isHome ? currentCrow.currentIdentity.actionNameOnHome : currentCrow.currentIdentity.actionNameOnForeign;
        if (string.IsNullOrEmpty(title)) title = "Identity Action";

        if (id == IdentityType.Merchant && isHome) 
        {
            SetupParamPanel_Merchant(title);
        }
        else if (id == IdentityType.Peasant && !isHome) 
        {
            SetupParamPanel_Peasant(title);
        }
        else if (id == IdentityType.Spy && isHome)
        {
            SetupParamPanel_Spy(title);
        }
        else
        {
            // Other cases don't need params
            COTCGameManager.Instance.ExecuteIdentityAction(true, HouseType.Empire); 
            return;
        }

        // Show Parameter Panel
        HideAll();
        parameterPanel.SetActive(true);
        UpdateParamUI();
    }

    void SetupParamPanel_Merchant(string title)
    {
        currentParamMode = ParamMode.ResourceBoolean;
        paramDescriptionText.text = title;
        
        // The bool is what goes to ExecuteIdentityAction: true to add and false to remove. The
        // amounts appear only in the label strings.
        paramOptions.Add(true); paramDisplayStrings.Add("Add (+3)");
        paramOptions.Add(false); paramDisplayStrings.Add("Remove (-3)");
    }

    void SetupParamPanel_Peasant(string title)
    {
        currentParamMode = ParamMode.ResourceBoolean;
        paramDescriptionText.text = title;
        
        paramOptions.Add(true); paramDisplayStrings.Add("Add (+2)");
        paramOptions.Add(false); paramDisplayStrings.Add("Remove (-2)");
    }

    void SetupParamPanel_Spy(string title)
    {
        currentParamMode = ParamMode.HouseTarget;
        paramDescriptionText.text = title;
        
        // Lists every house except the one where the crow stands, Empire included. At a Morcant
        // location the options are Draeven, Thaleen and Empire.
        foreach (HouseType ht in System.Enum.GetValues(typeof(HouseType)))
        {
            if (ht != currentCrow.currentLocation.houseType)
            {
                paramOptions.Add(ht);
                paramDisplayStrings.Add(ht.ToString());
            }
        }
    }

    // --- PARAM PANEL ACTIONS ---
    public void OnClick_ChangeParam()
    {
        if (paramOptions.Count == 0) return;
        paramIndex = (paramIndex + 1) % paramOptions.Count;
        UpdateParamUI();
    }

    void UpdateParamUI()
    {
        if (paramDisplayStrings.Count > paramIndex) paramValueText.text = paramDisplayStrings[paramIndex];
    }

    public void OnClick_ConfirmParam()
    {
        // With no options, confirming does nothing and leaves the panel open.
        if (paramOptions.Count == 0) return;

        // The boxed option is unboxed by mode. In ResourceBoolean mode it is a bool, sent with
        // Empire as the house; in HouseTarget mode it is a HouseType, sent with false.
        object selected = paramOptions[paramIndex];
        
        if (currentParamMode == ParamMode.ResourceBoolean)
        {
            // Merchant/Peasant
            COTCGameManager.Instance.ExecuteIdentityAction((bool)selected, HouseType.Empire);
        }
        else if (currentParamMode == ParamMode.HouseTarget)
        {
            // Spy
            COTCGameManager.Instance.ExecuteIdentityAction(false, (HouseType)selected);
        }

        // Closing the panel returns control to Update, which re-shows the Action panel or ends the
        // turn depending on hasActedThisTurn.
        parameterPanel.SetActive(false);
    }

    public void OnClick_CancelParam()
    {
        // Cancelling leaves the crow's flags unchanged, so Update reopens the Action panel on the
        // next frame.
        parameterPanel.SetActive(false);
    }
}
