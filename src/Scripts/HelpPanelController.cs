/*
 * Pages through a set of help texts inside a panel, showing one page at a time. Opening the panel
 * always restarts at the first page.
 */
using UnityEngine;
using TMPro;

public class HelpPanelController : MonoBehaviour
{
    [Header("UI References")]
    public GameObject helpPanel;
    public TextMeshProUGUI[] pages;

    private int currentPageIndex = 0;

    void Start()
    {
        if (pages == null || pages.Length == 0)
        {
            Debug.LogError("HelpPanelController: No pages assigned.");
            // Returning here leaves the panel active or inactive as it was set in the scene.
            return;
        }

        helpPanel.SetActive(false);
        ShowPage(0);
    }

    // Public method attached to the "FAQ" Panel Button
    public void NextPage()
    {
        // Paging is ignored while the panel is hidden, and it wraps from the last page to the
        // first: with three pages, index 2 goes to 0.
        if (!helpPanel.activeSelf) return;

        currentPageIndex++;
        if (currentPageIndex >= pages.Length)
        {
            currentPageIndex = 0;
        }

        ShowPage(currentPageIndex);
    }

    // Toggles the help panel open/closed, starting on the first page when opened
    public void TogglePanel()
    {
        bool isActive = !helpPanel.activeSelf;
        helpPanel.SetActive(isActive);

        if (isActive)
        {
            currentPageIndex = 0;
            ShowPage(currentPageIndex);
        }
    }

    void ShowPage(int index)
    {
        for (int i = 0; i < pages.Length; i++)
        {
            // An index outside the array hides every page.
            pages[i].gameObject.SetActive(i == index);
        }
    }
}
