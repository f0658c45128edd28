/*
 * Drives the comic reader end to end. Each test first calls Program.BuildScene with the two-page
 * example, then advances it with Host.RunFrame or with Program.Act commands such as "next",
 * "back", "wait 5", "pinch", "drag" and "hold". It then reads positions, scales, alphas and events
 * back off the ComicCanvas, its pages and their ComicPanel components. The cases cover layout on
 * opening, easing between frames, navigation across and around pages, autoplay, the highlighter
 * and UI bar fades, touch gestures with their limits, and the editor's frame lists and gizmo
 * preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, as in Unity: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The reader's jobs, run through the scene that the example builds and the stand-in's frame loop.
/// </summary>
public class ReaderTests
{
    /// <summary>
    /// One frame at 60 frames a second; PlatformTests steps its frames by the same amount.
    /// </summary>
    internal const float FrameTime = 1 / 60f;
    // Page 1 is portrait with a top and a bottom frame; page 2 landscape with a left and a right one.
    internal static readonly string[] TwoPages = { "600x800:0,0,1,0.5:0,0.5,1,0.5", "800x600:0,0,0.5,1:0.5,0,0.5,1" };

    /// <summary>
    /// Autoplay goes off before the first frame so that frames change only on the commands a test
    /// sends; the single frame lets the scene start before any command.
    /// </summary>
    static ComicCanvas Open()
    {
        ComicCanvas comic = Program.BuildScene(TwoPages);
        comic.autoPlay = false;
        Host.RunFrame(FrameTime);
        return comic;
    }

    /// <summary>
    /// Pages are children of pagesParent, index 0 being page 1.
    /// </summary>
    static RectTransform Page(ComicCanvas comic, int index)
    {
        return comic.pagesParent.GetChild(index).GetComponent<RectTransform>();
    }

    static ComicPanel Panel(ComicCanvas comic, int index)
    {
        return Page(comic, index).GetComponent<ComicPanel>();
    }

    /// <summary>
    /// Reads the alpha held by the canvas renderer rather than the Image's own colour field.
    /// </summary>
    static float Alpha(GameObject gameObject)
    {
        return gameObject.GetComponent<Image>().canvasRenderer.GetColor().a;
    }

    [Fact]
    public void OpeningLaysThePagesOutAndEasesOntoTheFirstFrame()
    {
        ComicCanvas comic = Program.BuildScene(TwoPages);
        // World space is set before the first frame; outside VR mode the reader turns it back to
        // screen space overlay, as the last asserts expect.
        comic.GetComponent<Canvas>().renderMode = RenderMode.WorldSpace;
        Host.RunFrame(FrameTime);

        Assert.Equal(2, comic.pagesParent.childCount);
        // Page 1 fills the view's height, 1024 wide at scale 1, so page 2 starts 10% further on.
        Assert.Equal(1126.4f, Panel(comic, 1).offsetX, 1);
        Assert.Equal(0, comic.activePage);
        Assert.Equal(0, Panel(comic, 0).activeIndex);
        Assert.True(Panel(comic, 0).update);
        // The highlighter is fully shown right after opening, and the fade test below shows it
        // gone 1.2 s later.
        Assert.Equal(1, Alpha(comic.redHighLighter));
        Assert.Equal(RenderMode.ScreenSpaceOverlay, comic.GetComponent<Canvas>().renderMode);
        Assert.False(Screen.fullScreen);
    }

    [Fact]
    public void OpeningInVrModeOnTheBrowserPlugInShrinksTheViewAndGoesFullScreen()
    {
        ComicCanvas comic = Program.BuildScene(TwoPages);
        comic.vrMode = true;
        // vrMode on the Windows web player shrinks both views to the middle 60% of the screen and
        // puts the canvas in world space.
        Application.platform = RuntimePlatform.WindowsWebPlayer;
        Host.RunFrame(FrameTime);

        foreach (RectTransform view in new[] { comic.pagesParent, comic.displayArea })
        {
            Assert.Equal(new Vector2(0.2f, 0.2f), view.anchorMin);
            Assert.Equal(new Vector2(0.8f, 0.8f), view.anchorMax);
        }
        Assert.Equal(RenderMode.WorldSpace, comic.GetComponent<Canvas>().renderMode);
        RectTransform highlighter = comic.redHighLighter.GetComponent<RectTransform>();
        // The highlighter's anchors are mapped into that 0.2 to 0.8 band as y × 0.6 + 0.2, so 0
        // lands on 0.2 and 1 on 0.8.
        Assert.Equal(Panel(comic, 0).highlighterAnchorMax.y * 0.6f + 0.2f, highlighter.anchorMax.y, 4);
        Assert.True(Screen.fullScreen);
    }

    [Fact]
    public void SteppingAFrameEasesThePanelUntilTheFrameFillsTheView()
    {
        ComicCanvas comic = Open();
        // Five seconds lets the ease settle on the first frame.
        Program.Act(comic, "wait 5");
        // The top half of a 600x800 page in a 1024x768 view: 576 wide at scale 1, so 1024 / 576.
        Assert.Equal(1.78f, Page(comic, 0).localScale.x, 2);
        // The page's 768 height at scale 1.78 is about 1365; the top frame's centre lies a quarter
        // of that, 341.3, above the page centre, so the page sits 341.3 low to bring that centre
        // to the middle of the view.
        Assert.Equal(-341.3f, Page(comic, 0).anchoredPosition.y, 1);

        Program.Act(comic, "next");
        // Right after the step the page is still on its way and has not yet reached the bottom
        // frame's mirrored +341.3.
        Assert.True(Page(comic, 0).anchoredPosition.y < 0);
        Program.Act(comic, "wait 5");
        Assert.Equal(341.3f, Page(comic, 0).anchoredPosition.y, 1);
        RectTransform highlighter = comic.redHighLighter.GetComponent<RectTransform>();
        // The bottom frame fills the view's width, 576 × 1.78 = 1024, so x runs 0 to 1; its
        // height, 384 × 1.78 ≈ 683 of 768, is 0.8889, leaving 0.0556 above and below.
        Assert.Equal(new Vector2(0, 0.0556f), Round(highlighter.anchorMin));
        Assert.Equal(new Vector2(1, 0.9444f), Round(highlighter.anchorMax));
    }

    /// <summary>
    /// Rounds to four places so that float noise does not break the exact Vector2 comparison.
    /// </summary>
    static Vector2 Round(Vector2 v)
    {
        return new Vector2((float)Math.Round(v.x, 4), (float)Math.Round(v.y, 4));
    }

    [Fact]
    public void SteppingPastEitherEndOfAPageChangesPageAndWrapsAtTheEnds()
    {
        ComicCanvas comic = Open();
        List<string> navigated = new List<string>();
        int ends = 0;
        // Each navigation reports "page:frame", both counted from 0.
        comic.frameNavigatedEvent.AddListener((page, frame) => navigated.Add(page + ":" + frame));
        comic.endEvent.AddListener(() => ends++);

        // From 0:0, next gives 0:1 and the second next crosses to 1:0; two seconds later
        // pagesParent has slid left by page 2's offset of 1126.4.
        Program.Act(comic, "next");
        Program.Act(comic, "next");
        Program.Act(comic, "wait 2");
        Assert.Equal(-1126.4f, comic.pagesParent.anchoredPosition.x, 1);
        // The three backs give 0:1, the last frame of page 1, then 0:0, then the wrap to 1:1; this
        // backward wrap raises no endEvent.
        Program.Act(comic, "back");
        Program.Act(comic, "back");
        Program.Act(comic, "back");
        Assert.Equal(0, ends);
        // Forward past the last frame wraps to 0:0 and raises endEvent once.
        Program.Act(comic, "next");

        // Back across a page lands on its last frame, also when wrapping from page 1 to the last.
        Assert.Equal(new[] { "0:1", "1:0", "0:1", "0:0", "1:1", "0:0" }, navigated);
        Assert.Equal(1, ends);

        // A page with more frames counted than stored is entered on its last stored frame.
        comic.frames[1].frameCount = 3;
        Program.Act(comic, "back");
        Assert.Equal("1:1", navigated.Last());
    }

    [Fact]
    public void JumpingAPageOpensItOnItsFirstFrame()
    {
        ComicCanvas comic = Open();
        // A page jump lands on frame 0 of the new page.
        Program.Act(comic, "next page");
        Assert.Equal(1, comic.activePage);
        Assert.Equal(0, Panel(comic, 1).activeIndex);

        Program.Act(comic, "next");
        // Even from frame 1 of page 2, jumping back opens page 1 on frame 0, where stepping back
        // would land on its last frame.
        Program.Act(comic, "back page");
        Assert.Equal(0, comic.activePage);
        Assert.Equal(0, Panel(comic, 0).activeIndex);
    }

    [Fact]
    public void AutoplayStepsOnTimeWithTheArrowsHidden()
    {
        // autoPlay is left as BuildScene sets it, and the asserts show it running with the arrows
        // hidden and unclickable.
        ComicCanvas comic = Program.BuildScene(TwoPages);
        CanvasGroup arrows = comic.directionButtonsCanvasGroup;
        Host.RunFrame(FrameTime);
        Assert.Equal(0, arrows.alpha);
        Assert.False(arrows.interactable);
        Assert.False(arrows.blocksRaycasts);

        // With the opening frame the clock stands near 2.42 s and still on frame 0, then near 2.62
        // s on frame 1, so the autoplay step falls between the two.
        Program.Act(comic, "wait 2.4");
        Assert.Equal(0, Panel(comic, 0).activeIndex);
        Program.Act(comic, "wait 0.2");
        Assert.Equal(1, Panel(comic, 0).activeIndex);

        // With autoplay off, three more seconds bring no step, and the arrows come back fully
        // visible and clickable.
        comic.autoPlay = false;
        Program.Act(comic, "wait 3");
        Assert.Equal(1, Panel(comic, 0).activeIndex);
        Assert.Equal(1, arrows.alpha);
        Assert.True(arrows.interactable);
        Assert.True(arrows.blocksRaycasts);
    }

    [Fact]
    public void TheHighlightFadesOutOneSecondAfterTheNewestFlash()
    {
        ComicCanvas comic = Open();
        Program.Act(comic, "wait 1.2");
        Assert.Equal(0, Alpha(comic.redHighLighter));

        Program.Act(comic, "next");
        Assert.Equal(1, Alpha(comic.redHighLighter));
        Program.Act(comic, "wait 0.5");
        // The second flash, half a second after the first, restarts the timer: 0.6 s later, 1.1 s
        // after the first, the highlight still shows, and it is gone 1.1 s after the second.
        Program.Act(comic, "next");
        Program.Act(comic, "wait 0.6");
        Assert.Equal(1, Alpha(comic.redHighLighter));
        Program.Act(comic, "wait 0.5");
        Assert.Equal(0, Alpha(comic.redHighLighter));
    }

    [Fact]
    public void OnlyTheActivePageIsShownUntilAllAre()
    {
        ComicCanvas comic = Open();
        Assert.Equal(1, Alpha(Page(comic, 0).gameObject));
        Assert.Equal(0, Alpha(Page(comic, 1).gameObject));

        // ShowOtherPages lifts the other pages' alpha to 1.
        comic.ShowOtherPages();
        Assert.Equal(1, Alpha(Page(comic, 1).gameObject));
    }

    [Fact]
    public void TheUiBarFadesInOnAKeyAndOutWhenIdle()
    {
        ComicCanvas comic = Open();
        // The UI bar is the CanvasGroup on the scene's ComicFadableCanvas; 1.1 s without input
        // fades it out.
        CanvasGroup bar = UnityEngine.Object.FindObjectOfType<ComicFadableCanvas>().GetComponent<CanvasGroup>();
        Program.Act(comic, "wait 1.1");
        Assert.Equal(0, bar.alpha);

        // A key brings it above 0.8 within 0.4 s, and 1.2 s of quiet hides it again.
        Program.Act(comic, "key");
        Program.Act(comic, "wait 0.4");
        Assert.True(bar.alpha > 0.8f);
        Program.Act(comic, "wait 1.2");
        Assert.Equal(0, bar.alpha);
    }

    [Fact]
    public void InVrModeTheUiBarFollowsThePointerOnly()
    {
        ComicCanvas comic = Program.BuildScene(TwoPages);
        comic.vrMode = true;
        comic.autoPlay = false;
        CanvasGroup bar = UnityEngine.Object.FindObjectOfType<ComicFadableCanvas>().GetComponent<CanvasGroup>();
        // In VR mode the bar stays at 1 through the same idle time that hides it in the normal
        // reader.
        Program.Act(comic, "wait 1.1");
        Assert.Equal(1, bar.alpha);

        // Entering the page canvas hides the bar within 0.55 s, and leaving it brings the bar back
        // in the same time.
        comic.PointerEnteredPageCanvas();
        Program.Act(comic, "wait 0.55");
        Assert.Equal(0, bar.alpha);
        comic.PointerExitedPageCanvas();
        Program.Act(comic, "wait 0.55");
        Assert.Equal(1, bar.alpha);
    }

    [Fact]
    public void APinchScalesThePageAroundItsMidpointAndADragMovesIt()
    {
        ComicCanvas comic = Open();
        Program.Act(comic, "wait 5");
        RectTransform page = Page(comic, 0);
        Vector2 touched = new Vector2(600, 400);
        Vector2 before = PagePoint(page, touched);

        // A pinch at screen point (600, 400) with amount 20 takes the scale from 1.78 to 2.78,
        // while the page point under that screen point stays put to four places.
        Program.Act(comic, "pinch 600 400 20");
        Assert.Equal(2.78f, page.localScale.x, 2);
        Vector2 after = PagePoint(page, touched);
        Assert.Equal(before.x, after.x, 4);
        Assert.Equal(before.y, after.y, 4);

        Vector2 position = page.anchoredPosition;
        // A drag of (10, 5) moves the page by (20, 10), twice the given numbers.
        Program.Act(comic, "drag 10 5");
        Assert.Equal(position + new Vector2(20, 10), page.anchoredPosition);
    }

    /// <summary>
    /// Where a screen point falls on the page, normalised to its size.
    /// </summary>
    static Vector2 PagePoint(RectTransform page, Vector2 screenPoint)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(page, screenPoint, null, out local);
        return new Vector2(local.x / page.rect.width, local.y / page.rect.height) + page.pivot;
    }

    [Fact]
    public void GesturesWaitWhileAnArrowIsHeldInAutoplayAndWhenAPinchEnds()
    {
        ComicCanvas comic = Open();
        Program.Act(comic, "wait 5");
        RectTransform page = Page(comic, 0);
        Vector2 position = page.anchoredPosition;

        // While an arrow is held, pinch and drag change nothing; after release, a drag with
        // autoplay on changes nothing either.
        Program.Act(comic, "hold");
        Program.Act(comic, "pinch 512 384 20");
        Program.Act(comic, "drag 10 5");
        Program.Act(comic, "release");
        Program.Act(comic, "autoplay on");
        Program.Act(comic, "drag 10 5");
        Program.Act(comic, "autoplay off");
        // Two touches, one of them ending this frame, make no pinch: the scale stays 1.78 after
        // the frame.
        Input.touches = new[]
        {
            new Touch { position = new Vector2(400, 384), deltaPosition = new Vector2(-10, 0), phase = TouchPhase.Moved },
            new Touch { position = new Vector2(600, 384), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Ended }
        };
        Host.RunFrame(FrameTime);

        Assert.Equal(1.78f, page.localScale.x, 2);
        Assert.Equal(position, page.anchoredPosition);
    }

    [Fact]
    public void LimitKeepsTheScaleAndThePageWithinBounds()
    {
        ComicCanvas comic = Open();
        Program.Act(comic, "wait 5");
        RectTransform page = Page(comic, 0);
        // A huge pinch stops at scale 10, and a huge negative one at 0.7.
        Program.Act(comic, "pinch 512 384 1000");
        Assert.Equal(10, page.localScale.x);
        Program.Act(comic, "pinch 512 384 -1000");
        Assert.Equal(0.7f, page.localScale.x, 4);

        // At scale 0.7 the 576 pixel wide page may move 201.6 pixels either way.
        Program.Act(comic, "drag 5000 0");
        // 201.6 is half of 576 × 0.7 = 403.2; the 5000 pixel drag is cut to that bound.
        Assert.Equal(201.6f, page.anchoredPosition.x, 1);
    }

    [Fact]
    public void TheEditorReadsAndEditsThePagesFrames()
    {
        ComicCanvas comic = Program.BuildScene(TwoPages);
        // activeEditPage counts from 1 and is clamped to 1..pageCount: 5 gives 2 and 0 gives 1.
        Assert.Equal(2, comic.pageCount);
        comic.activeEditPage = 5;
        Assert.Equal(2, comic.activeEditPage);
        comic.activeEditPage = 0;
        Assert.Equal(1, comic.activeEditPage);

        // With page 2's stored entry removed, its count reads 1, and after the set frames[1] holds
        // 3.
        comic.frames.RemoveAt(1);
        comic.activeEditPage = 2;
        Assert.Equal(1, comic.currentPageFrameCount);
        comic.currentPageFrameCount = 3;
        Assert.Equal(3, comic.frames[1].frameCount);
        // currentPageFrame hands out the stored list itself, so edits through it land in frames.
        Assert.Same(comic.frames[1].frames, comic.currentPageFrame);
        comic.frames.Add(new FrameData());
        // UpdateFrames drops the extra third entry, so the list matches the two pages.
        comic.UpdateFrames();
        Assert.Equal(2, comic.frames.Count);

        // With no page sprites, activeEditPage and the frame count both read 0.
        comic.pageSprites = new Sprite[0];
        Assert.Equal(0, comic.activeEditPage);
        Assert.Equal(0, comic.currentPageFrameCount);
    }

    [Fact]
    public void TheEditorPreviewDrawsThePageAndItsFramesAndStepsByHand()
    {
        ComicCanvas comic = Open();
        Program.Act(comic, "wait 5");
        Application.isPlaying = false;
        comic.SendMessage("OnDrawGizmosSelected");

        // Each page draws its texture and then one cube, all in half-transparent blue; the first
        // cube is page 1's top frame.
        Assert.Equal(new[] { "texture", "cube", "texture", "cube" }, Gizmos.drawn.Select(d => d.shape));
        Assert.All(Gizmos.drawn, d => Assert.Equal(new Color(0, 0, 1, 0.5f), d.color));
        // The 600x800 page fits the 1024x768 canvas as 576x768; the top frame is its upper half.
        Assert.Equal(new Vector3(576, -384, 20), Gizmos.drawn[1].size);
        // The second page's texture sits 1024 × 1.1 = 1126.4 to the right of the first, the same
        // 10% gap as in the page layout.
        Assert.Equal(1024 * 1.1f, Gizmos.drawn[2].center.x - Gizmos.drawn[0].center.x, 2);

        // A frame counted but not stored yet shows its page alone.
        Gizmos.drawn.Clear();
        comic.currentPageFrameCount = 3;
        comic.SendMessage("OnDrawGizmosSelected");
        // The count of 3 adds a fifth shape, a texture with no cube.
        Assert.Equal(new[] { "texture", "cube", "texture", "cube", "texture" }, Gizmos.drawn.Select(d => d.shape));

        float y = Page(comic, 0).anchoredPosition.y;
        // Out of play mode, NavigatePage(false) still steps page 1 to frame 1 and moves the page
        // up toward the bottom frame.
        comic.NavigatePage(false);
        Assert.Equal(1, Panel(comic, 0).activeIndex);
        Assert.True(Page(comic, 0).anchoredPosition.y > y);
    }
}
