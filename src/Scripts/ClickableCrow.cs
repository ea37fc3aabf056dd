using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Needs an EventSystem in the scene for OnPointerClick to be called.
/// </summary>
public class ClickableCrow : MonoBehaviour, IPointerClickHandler
{
    // Assigned via the Inspector
    [SerializeField] private CrowController crowController; 
    
    // Logic Helper
    private CrowDetailPopup popupManager;
    private Camera _mainCamera;

    void Start()
    {
        // 1. Auto-find CrowController from parents
        if (crowController == null)
            crowController = GetComponentInParent<CrowController>();

        // 2. Find the UI Manager in the scene
        if (popupManager == null)
            popupManager = FindObjectOfType<CrowDetailPopup>();

        _mainCamera = Camera.main;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignore click if in selection mode
        if (COTCGameManager.Instance != null && COTCGameManager.Instance.isSelectingMoveDestination)
        {
            // Clicks do nothing while a move destination is being picked, so the popup cannot open
            // over that selection.
            return;
        }

        // Either reference stays null if there is no CrowController parent or no CrowDetailPopup
        // in the scene. The click is then only logged.
        if (crowController != null && popupManager != null)
        {
            popupManager.OpenPopup(crowController);
        }
        else
        {
            Debug.LogWarning($"ClickableCrow: Missing references. Crow: {crowController}, Popup: {popupManager}");
        }
    }
}
