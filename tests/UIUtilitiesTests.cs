/*
 * Exercises the UIUtilities helpers on RectTransforms under the example scene's canvas, which is
 * 1024 by 768 unless a test resizes it. Child makes a new object with the given components and
 * parents it to that canvas. Each rect test then calls one helper and checks the pivot, offsets,
 * bounds or sum that come out. The anchor mirroring and link tests need no rect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// UIUtilities on rects under the example scene's screen-sized canvas.
/// </summary>
public class UIUtilitiesTests
{
    /// <summary>
    /// xUnit makes a new instance of the class for each test, so each test builds its own scene
    /// through this initializer.
    /// </summary>
    readonly RectTransform canvas = Program.BuildScene(ReaderTests.TwoPages).GetComponent<RectTransform>();

    RectTransform Child(params System.Type[] components)
    {
        GameObject child = new GameObject("Child", components);
        child.transform.SetParent(canvas);
        return child.GetComponent<RectTransform>();
    }

    [Fact]
    public void RtlAnchorsSwapLeftAndRightOnly()
    {
        // Only the horizontal part is mirrored: upper, middle and lower stay put, and a centre
        // anchor comes back unchanged.
        Assert.Equal(TextAnchor.UpperRight, UIUtilities.GetRTLAnchor(TextAnchor.UpperLeft));
        Assert.Equal(TextAnchor.MiddleLeft, UIUtilities.GetRTLAnchor(TextAnchor.MiddleRight));
        Assert.Equal(TextAnchor.LowerRight, UIUtilities.GetRTLAnchor(TextAnchor.LowerLeft));
        Assert.Equal(TextAnchor.MiddleCenter, UIUtilities.GetRTLAnchor(TextAnchor.MiddleCenter));
    }

    [Fact]
    public void LinksOpenInANewTabOnAWebBuildElseInTheBrowser()
    {
        // Before the switch to WebGL the link is recorded as opened directly; after it, the second
        // link goes out as the external call window.OpenNewTab with the URL.
        UIUtilities.OpenLink("https://example.org/a");
        Application.platform = RuntimePlatform.WebGLPlayer;
        UIUtilities.OpenLink("https://example.org/b");

        Assert.Equal(new[] { "https://example.org/a" }, Application.openedURLs);
        Assert.Equal(new[] { "window.OpenNewTab(https://example.org/b)" }, Application.externalCalls);
    }

    [Fact]
    public void MovingThePivotOfAScaledRectKeepsItInPlace()
    {
        RectTransform rect = Child(typeof(RectTransform));
        rect.anchorMin = new Vector2(0, 0);
        rect.anchorMax = new Vector2(1, 1);
        // With scale 3 the corner check below depends on the scale, since it scales the rect's
        // offset from the pivot.
        rect.localScale = new Vector3(3, 3, 3);
        Vector2 corner = LowerLeftCorner(rect);

        UIUtilities.MovePivot(rect, new Vector2(0.7f, 0.2f));
        Assert.Equal(new Vector2(0.7f, 0.2f), rect.pivot);
        Assert.Equal(corner.x, LowerLeftCorner(rect).x, 3);
        Assert.Equal(corner.y, LowerLeftCorner(rect).y, 3);
    }

    /// <summary>
    /// rect.position is the lower-left corner measured from the pivot in unscaled units; scaling it
    /// and adding localPosition places that corner in the parent.
    /// </summary>
    static Vector2 LowerLeftCorner(RectTransform rect)
    {
        return (Vector2)rect.localPosition + Vector2.Scale(rect.rect.position, rect.localScale);
    }

    [Fact]
    public void TranslationLimitsFollowTheFittedImageAndScale()
    {
        canvas.sizeDelta = new Vector2(800, 600);
        RectTransform rect = Child(typeof(RectTransform), typeof(Image));
        // A 1000x2000 image fitted into the 800x600 canvas is 300x600, and at scale 2 it is
        // 600x1200, half of which is 300 by 600.
        rect.GetComponent<Image>().sprite = new Sprite(new Texture2D(1000, 2000));
        rect.localScale = new Vector3(2, 2, 2);

        Vector2 min;
        Vector2 max;
        UIUtilities.CalculateMinMaxTranslation(50, rect, out min, out max);
        // The y bounds are that bare ±600; the x bounds, -250 and 350, are ±300 moved by 50.
        Assert.Equal(new Vector2(-250, -600), min);
        Assert.Equal(new Vector2(350, 600), max);
    }

    [Fact]
    public void MovingAnchorsKeepsTheRectInPlace()
    {
        RectTransform rect = Child(typeof(RectTransform));
        rect.anchorMin = new Vector2(0, 0);
        // The rect starts on its anchors with zero offsets, covering x 0 to 512 and the full
        // height of the 1024x768 canvas.
        rect.anchorMax = new Vector2(0.5f, 1);

        // Stretching the anchors over the whole canvas keeps the right edge at 512, which is 512
        // short of the new anchor at 1024.
        UIUtilities.MoveAnchorMinMax(rect, new Vector2(0, 0), new Vector2(1, 1));
        Assert.Equal(new Vector2(0, 0), rect.offsetMin);
        Assert.Equal(new Vector2(-512, 0), rect.offsetMax);

        // The new anchor corners sit at (256, 384) and (1024, 576), so offsetMin = (0 - 256, 0 -
        // 384) and offsetMax = (512 - 1024, 768 - 576) = (-512, 192).
        UIUtilities.MoveAnchorMinMax(rect, new Vector2(0.25f, 0.5f), new Vector2(1, 0.75f));
        Assert.Equal(new Vector2(-256, -384), rect.offsetMin);
        Assert.Equal(new Vector2(-512, 192), rect.offsetMax);
    }

    [Fact]
    public void YOffsetAddsTheChildrensAnchorHeights()
    {
        RectTransform parent = Child(typeof(RectTransform));
        foreach (float height in new[] { 0.25f, 0.5f })
        {
            RectTransform child = new GameObject("Row", typeof(RectTransform)).GetComponent<RectTransform>();
            child.anchorMax = new Vector2(1, height);
            child.anchorMin = new Vector2(0, 0);
            child.SetParent(parent);
        }
        // A child with only a plain Transform adds nothing.
        new GameObject("Plain").transform.SetParent(parent);

        float offset = 1;
        // Each RectTransform child adds its anchor height, anchorMax.y - anchorMin.y, to the value
        // passed in: 1 + 0.25 + 0.5 = 1.75.
        UIUtilities.CalculateYOffset(parent, ref offset);
        Assert.Equal(1.75f, offset);
    }
}
