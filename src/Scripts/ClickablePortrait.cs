/*
 * Turns a click on a house's leader portrait into opening that house's detail popup, and turns the
 * portrait to face the camera every frame. The house comes from a parent object when it is not set
 * in the Inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickablePortrait : MonoBehaviour, IPointerClickHandler
{
    [SerializeField] private HouseController houseController; 
    private Camera _mainCamera;

    void Start()
    {
        if (houseController == null)
            houseController = GetComponentInParent<HouseController>();

        _mainCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (_mainCamera != null)
        {
            // This runs in LateUpdate so it copies the camera's rotation after this frame's
            // movement. If no main camera was found in Start, the portrait keeps its own rotation.
            transform.rotation = _mainCamera.transform.rotation;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Ignore click if we are selecting a movement destination
        if (COTCGameManager.Instance != null && COTCGameManager.Instance.isSelectingMoveDestination)
        {
            return;
        }

        if (houseController != null && houseController.popupManager != null)
        {
            // Open the popup using the data held by the HouseController
            houseController.popupManager.OpenPopup(houseController);
        }
        else
        {
            Debug.LogWarning("HouseController or PopupManager missing!");
        }
    }
}
