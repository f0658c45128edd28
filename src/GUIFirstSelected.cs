/*
 * On Android TV keeps some UI element selected in the EventSystem so remote navigation has a
 * focus. Start caches the EventSystem and its first selection. On other platforms it also turns
 * off navigation events and the forced StandaloneInputModule, turning navigation back on when
 * ComicCommon.webVersion is set. Update reselects the cached object whenever nothing is selected,
 * or, with none known, selects the first interactable Button the search returns. OnLevelWasLoaded
 * clears the cache and runs Start again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIFirstSelected : MonoBehaviour
{
    EventSystem eventSystem;
    GameObject firstSelectedObject;

    void Start ()
    {
        eventSystem = FindObjectOfType<EventSystem>();
        if (eventSystem != null)
        {
            firstSelectedObject = eventSystem.firstSelectedGameObject;
            if (!ComicCommon.instance.isAndroidTV)
            {
                eventSystem.sendNavigationEvents = false;
                eventSystem.GetComponent<StandaloneInputModule>().forceModuleActive = false;
            }
            if (ComicCommon.webVersion)
            {
                eventSystem.sendNavigationEvents = true;
            }
        }
    }
	
    void Update ()
    {
        if (!ComicCommon.instance.isAndroidTV || eventSystem == null)
        {
            return;
        }
        if (eventSystem == null || !eventSystem.enabled)
        {
            return;
        }
        // Re-reads the EventSystem's first selection if it was unset; the next frame applies it.
        // Without one, the Button fallback below runs.
        if (firstSelectedObject == null && eventSystem.firstSelectedGameObject != null)
        {
            firstSelectedObject = eventSystem.firstSelectedGameObject;
            return;
        }
        if (firstSelectedObject != null && eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(firstSelectedObject);
        }
        else if (firstSelectedObject == null && eventSystem.currentSelectedGameObject == null && eventSystem.firstSelectedGameObject == null)
        {
            Button[] buttons = FindObjectsOfType<Button>();
            foreach (Button button in buttons)
            {
                if (button.IsInteractable())
                {
                    firstSelectedObject = button.gameObject;
                    eventSystem.SetSelectedGameObject(firstSelectedObject);
                    return;
                }
            }
        }
    }
    /// <summary>
    /// Runs after each scene load, so the new scene's EventSystem and selection are picked up.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        firstSelectedObject = null;
        Start();
    }
}
