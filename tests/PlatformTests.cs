/*
 * Checks how GUIFirstSelected sets up selection and navigation for each platform, and how
 * SelectivePlatformObject turns objects off from its two platform lists. Scene builds the example
 * scene and sets the platform and the Android TV flag. Only then does it add an EventSystem object
 * with the input module and GUIFirstSelected, so the first Host.RunFrame sees those settings when
 * the components start. The asserts read the EventSystem's selection, its navigation flag and the
 * module's forceModuleActive after one or more frames.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// GUIFirstSelected and SelectivePlatformObject, in the example's scene with the platform set.
/// </summary>
public class PlatformTests
{
    static EventSystem Scene(bool androidTV, RuntimePlatform platform)
    {
        Program.BuildScene(ReaderTests.TwoPages);
        Application.platform = platform;
        ComicCommon.instance.isAndroidTV = androidTV;
        GameObject eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule), typeof(GUIFirstSelected));
        // Set to true up front; the desktop and browser cases expect it false after a frame, so
        // any false seen there was set by the code under test.
        eventSystem.GetComponent<StandaloneInputModule>().forceModuleActive = true;
        return eventSystem.GetComponent<EventSystem>();
    }

    [Fact]
    public void OnAndroidTvTheFirstInteractableButtonIsSelectedAndStaysSelected()
    {
        EventSystem eventSystem = Scene(true, RuntimePlatform.Android);
        // A button that is not interactable comes first and has to be passed over, so the
        // selection goes to the later "On" button.
        new GameObject("Off", typeof(Button)).GetComponent<Button>().interactable = false;
        GameObject on = new GameObject("On", typeof(Button));
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.Same(on, eventSystem.currentSelectedGameObject);

        // The selection is cleared by hand and the next frame puts the button back, so on Android
        // TV the selection does not stay empty.
        eventSystem.SetSelectedGameObject(null);
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.Same(on, eventSystem.currentSelectedGameObject);
        Assert.True(eventSystem.sendNavigationEvents);
    }

    [Fact]
    public void OnAndroidTvTheFirstSelectionIsKeptAndReadAgainAfterALevelLoads()
    {
        EventSystem eventSystem = Scene(true, RuntimePlatform.Android);
        new GameObject("Button", typeof(Button));
        // A firstSelectedGameObject set on the EventSystem is chosen over the first button in the
        // scene.
        eventSystem.firstSelectedGameObject = new GameObject("First");
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.Same(eventSystem.firstSelectedGameObject, eventSystem.currentSelectedGameObject);

        eventSystem.firstSelectedGameObject = new GameObject("Next");
        eventSystem.SetSelectedGameObject(null);
        // OnLevelWasLoaded makes the new "Next" object the one selected on the following frame,
        // rather than the "First" object read at start.
        eventSystem.SendMessage("OnLevelWasLoaded", 1);
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.Same(eventSystem.firstSelectedGameObject, eventSystem.currentSelectedGameObject);
    }

    [Fact]
    public void ElsewhereNavigationIsOffUnlessTheBuildRunsInABrowser()
    {
        // Neither Android TV nor a browser: navigation events are off, the forced module is
        // released and nothing is selected.
        EventSystem eventSystem = Scene(false, RuntimePlatform.LinuxPlayer);
        new GameObject("Button", typeof(Button));
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.False(eventSystem.sendNavigationEvents);
        Assert.False(eventSystem.GetComponent<StandaloneInputModule>().forceModuleActive);
        Assert.Null(eventSystem.currentSelectedGameObject);

        // A new scene on the WebGL player turns navigation events on, but the module is still not
        // forced.
        eventSystem = Scene(false, RuntimePlatform.WebGLPlayer);
        Host.RunFrame(ReaderTests.FrameTime);
        Assert.True(eventSystem.sendNavigationEvents);
        Assert.False(eventSystem.GetComponent<StandaloneInputModule>().forceModuleActive);
    }

    /// <summary>
    /// Both lists are set before any frame runs; the tests pass null and empty arrays for either
    /// list.
    /// </summary>
    static GameObject PlatformObject(int[] hidePlatforms, int[] showPlatforms)
    {
        SelectivePlatformObject selective = new GameObject("Selective", typeof(SelectivePlatformObject)).GetComponent<SelectivePlatformObject>();
        selective.hidePlatforms = hidePlatforms;
        selective.showPlatforms = showPlatforms;
        return selective.gameObject;
    }

    [Fact]
    public void PlatformObjectsAreHiddenByTheirLists()
    {
        // The lists hold platform numbers; with the platform set to Android, these tests expect 11
        // to match and 13 not to.
        Program.BuildScene(ReaderTests.TwoPages);
        Application.platform = RuntimePlatform.Android;
        GameObject hidden = PlatformObject(new[] { 11 }, new[] { 11 });
        GameObject notInHideList = PlatformObject(new[] { 13 }, null);
        GameObject shown = PlatformObject(new int[0], new[] { 13, 11 });
        GameObject notShown = PlatformObject(null, new[] { 13 });
        GameObject leftAlone = PlatformObject(null, new int[0]);
        Host.RunFrame(ReaderTests.FrameTime);

        // A match in the hide list wins even when the show list matches too; a hide list with no
        // match leaves the object on; a non-empty show list with no match hides it; an empty show
        // list counts as no list.
        Assert.False(hidden.activeSelf);
        Assert.True(notInHideList.activeSelf);
        Assert.True(shown.activeSelf);
        Assert.False(notShown.activeSelf);
        Assert.True(leftAlone.activeSelf);
    }
}
