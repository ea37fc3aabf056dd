using UnityEngine;
using TMPro;
using System.Collections;

public class PhaseOverlayUI : MonoBehaviour
{
    [Header("UI References")]
    public GameObject overlayPanel; // The Black Box background
    public TextMeshProUGUI phaseTitleText;
    public TextMeshProUGUI promptText;

    private bool isWaitingForClick = false;

    void Awake()
    {
        // Ensure it starts hidden
        if (overlayPanel != null) overlayPanel.SetActive(false);
    }

    // Call this to show the overlay and block until user clicks
    public IEnumerator ShowPhaseAndWait(string title, string prompt = "Click to continue")
    {
        // Unlike Awake, these lines require all three references to be assigned.
        overlayPanel.SetActive(true);
        phaseTitleText.text = title;
        promptText.text = prompt;

        // Small delay to prevent clicking immediately from previous action
        yield return new WaitForSeconds(0.25f);

        isWaitingForClick = true;

        // Wait for input
        while (!Input.GetMouseButtonDown(0))
        {
            // GetMouseButtonDown is true only on the frame of the press, so it is checked every
            // frame. A click made during the 0.25s delay does not count.
            yield return null;
        }

        isWaitingForClick = false;
        overlayPanel.SetActive(false);
    }
}
