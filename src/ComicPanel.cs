/*
 * Frames one comic page on its current frame by easing its RectTransform's position, anchors and
 * scale. SetActiveIndex takes a rectangle from subPositions as startPoint and size, sets update
 * and invokes the canvas's frameNavigatedEvent. While update is set, Update calls CorrectAnchor,
 * which computes the target once through CalculateNewPosition and then eases toward it.
 * NavigateIndex reports false at either end of subPositions, which ComicCanvas treats as a page
 * change. AssignReferences has to run first, since without the cached image the position
 * calculations return early.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ComicPanel : MonoBehaviour
{

    /// <summary>
    /// Setting true clears calculatedNewPosition, so the next CorrectAnchor computes a fresh
    /// target.
    /// </summary>
    public bool update
    {
        get
        {
            return _update;
        }
        set
        {
            _update = value;
            if (value)
            {
                calculatedNewPosition = false;
            }
        }
    }

    bool _update = false;

    public int pageIndex;

    RectTransform panel;
    RectTransform panelParent;
    Image image;

    /// <summary>
    /// Same easing as the canvas: with 5 the move snaps to its target after about 4.5 s.
    /// </summary>
    public float lerpTime = 5;

    float lerpPosition = 0;

    bool inTransition = false;

    /// <summary>
    /// Horizontal slot in the page strip, set by ComicCanvas. It is added to the target position so
    /// the page zooms within its own slot.
    /// </summary>
    public float offsetX;

    /// <summary>
    /// Parent size times the zoom ratio, set by CalculateNewPosition; the canvas spaces pages by
    /// the width.
    /// </summary>
    public float displayedWidth;
    public float displayedHeight;

    public float normalizedDisplayedWidth;
    public float normalizedDisplayedHeight;

    public Vector2 normalizedAnchorMax;
    public Vector2 normalizedAnchorMin;

    public Vector2 normalizedScale = new Vector2(1, 1);

    public ComicCanvas comicCanvas;

    /// <summary>
    /// Current frame in page fractions; the default is the whole page.
    /// </summary>
    public Vector2 startPoint = new Vector2(0, 0);
    public Vector2 size = new Vector2(1, 1);

    bool calculatedNewPosition = false;
    Vector2 newAnchorPosition;
    public Vector2 newAnchorMax;
    public Vector2 newAnchorMin;
    public Vector2 newScale;

    /// <summary>
    /// Part of the parent the frame covers once zoomed, used to place the canvas's highlighter.
    /// </summary>
    public Vector2 highlighterAnchorMax;
    public Vector2 highlighterAnchorMin;

    public int activeIndex = 0;
    public int previousActiveIndex = 0;

    /// <summary>
    /// Same list object as the canvas's frames entry for this page.
    /// </summary>
    public List<Rect> subPositions;
    public Sprite loadingSprite;

    public void AssignReferences()
    {
        panel = GetComponent<RectTransform>();
        panelParent = transform.parent.GetComponent<RectTransform>();
        image = GetComponent<Image>();
    }

    bool activated;
    public void ActivateTexture()
    {
        activated = true;
    }

    public void DeactivateTexture()
    {
        activated = false;
    }
    void Awake()
    {
    }

    /// <summary>
    /// Works out the letterbox anchors for the page at scale 1, e.g. a 1:2 texture in a 2:1 parent
    /// gives margin = 0.375, so anchors run from 0.375 to 0.625 in x.
    /// </summary>
    void CalculateNormalizedPosition()
    {
        if(image == null)
        {
            return;
        }

        float rw = image.mainTexture.width;
        float rh = image.mainTexture.height;
        float panelRatio = rw / rh;
        float frameRatio, tW, tH;
        // A texture narrower than the parent fits the height and leaves side margins; otherwise it
        // fits the width and leaves top and bottom margins.
        if (panelRatio < panelParent.rect.width / panelParent.rect.height)
        {
            frameRatio = panelParent.rect.height / rh;
            tW = rw * frameRatio;
            float margin = 1 - (tW / panelParent.rect.width);
            margin *= 0.5f;
            normalizedAnchorMax = new Vector2(1 - margin, 1);
            normalizedAnchorMin = new Vector2(margin, 0);
            tW = panelParent.rect.width * (1 - 2 * margin);
            tH = panelParent.rect.height;
            normalizedDisplayedWidth = tW;
            normalizedDisplayedHeight = tH;
        }
        else
        {
            frameRatio = panelParent.rect.width / rw;
            tH = rh * frameRatio;
            float margin = 1 - (tH / panelParent.rect.height);
            margin *= 0.5f;
            normalizedAnchorMax = new Vector2(1, 1 - margin);
            normalizedAnchorMin = new Vector2(0, margin);
            tW = panelParent.rect.width;
            tH = panelParent.rect.height * (1 - 2 * margin);
            normalizedDisplayedWidth = tW;
            normalizedDisplayedHeight = tH;
        }
    }

    /// <summary>
    /// tRW and tRH are the fractions of the parent the fitted page fills, so the frame is restated
    /// in parent fractions. The zoom ratio makes the frame fill the parent along its limiting side,
    /// the highlighter spans the frame on the other side, and the offset moves the frame centre to
    /// the parent centre, plus offsetX. A 1:2 page in a 2:1 parent gives tRW 0.25; frame (0, 0.5,
    /// 1, 0.5) then gives ratio 2, highlighter x 0.25..0.75, and a y offset of a quarter of
    /// displayedHeight.
    /// </summary>
    void CalculateNewPosition()
    {
        if (image == null)
        {
            return;
        }

        CalculateNormalizedPosition();

        float rw = image.mainTexture.width;
        float rh = image.mainTexture.height;
        float panelRatio = rw / rh;
        float sizeRatio = (size.x * rw) / (size.y * rh);
        float frameRatio = panelParent.rect.width / panelParent.rect.height;
        float ratio, tW, tH;
        tW = panelParent.rect.width;
        tH = panelParent.rect.height;
        float tRW = 1, tRH = 1;
        if (panelRatio < frameRatio)
        {
            tW = tH * panelRatio;
            tRW = tW / panelParent.rect.width;
        }
        else
        {
            tH = tW / panelRatio;
            tRH = tH / panelParent.rect.height;
        }
        Vector2 sizeOffsetValue = new Vector2(size.x * tRW, size.y * tRH);
        Vector2 positionOffsetValue = new Vector2(startPoint.x * tRW + (1 - tRW) * 0.5f, startPoint.y * tRH + (1 - tRH) * 0.5f);
        if (sizeRatio < frameRatio)
        {
            ratio = 1 / sizeOffsetValue.y;
            highlighterAnchorMax = new Vector2(1 - (1 - sizeOffsetValue.x * ratio) * 0.5f, 1);
            highlighterAnchorMin = new Vector2((1 - sizeOffsetValue.x * ratio) * 0.5f, 0);
            newAnchorMax = new Vector2(1, 1);
            newAnchorMin = new Vector2(0, 0);
            displayedWidth = panelParent.rect.width * ratio;
            displayedHeight = panelParent.rect.height * ratio;
            newScale = new Vector2(ratio, ratio);
        }
        else
        {
            ratio = 1 / sizeOffsetValue.x;
            highlighterAnchorMax = new Vector2(1, 1 - (1 - sizeOffsetValue.y * ratio) * 0.5f);
            highlighterAnchorMin = new Vector2(0, (1 - sizeOffsetValue.y * ratio) * 0.5f);
            newAnchorMax = new Vector2(1, 1);
            newAnchorMin = new Vector2(0, 0);
            displayedWidth = panelParent.rect.width * ratio;
            displayedHeight = panelParent.rect.height * ratio;
            newScale = new Vector2(ratio, ratio);
        }

        float centreOffsetX = displayedWidth * (positionOffsetValue.x + sizeOffsetValue.x * 0.5f - 0.5f);
        float centreOffsetY = displayedHeight * (positionOffsetValue.y + sizeOffsetValue.y * 0.5f - 0.5f);
        newAnchorPosition = new Vector2(-centreOffsetX + offsetX, centreOffsetY);
        calculatedNewPosition = true;

        // Each fresh target flashes the highlighter, so every frame change shows it.
        comicCanvas.FlashHighLighter();
    }

    /// <summary>
    /// Eases position, anchors and scale together from their current values each frame, then snaps
    /// all four at 0.9, which also clears update. The target anchors are always 0..1, so the page
    /// ends stretched over its parent.
    /// </summary>
    void CorrectAnchor()
    {
        if (!calculatedNewPosition)
        {
            CalculateNewPosition();
        }
        lerpPosition += Time.deltaTime / lerpTime;
        Vector2 anchoredPosition = panel.anchoredPosition;
        Vector2 anchorMin = panel.anchorMin;
        Vector2 anchorMax = panel.anchorMax;
        Vector2 localScale = panel.localScale;
        if (lerpPosition < 0.9f)
        {
            anchoredPosition = Vector2.Lerp(panel.anchoredPosition, newAnchorPosition, lerpPosition);
            anchorMin = Vector2.Lerp(panel.anchorMin, newAnchorMin, lerpPosition);
            anchorMax = Vector2.Lerp(panel.anchorMax, newAnchorMax, lerpPosition);
            localScale = Vector2.Lerp(panel.localScale, newScale, lerpPosition);
        }
        else
        {
            lerpPosition = 0;
            anchoredPosition = newAnchorPosition;
            anchorMin = newAnchorMin;
            anchorMax = newAnchorMax;
            localScale = newScale;
            update = false;
            inTransition = false;
        }
        panel.anchoredPosition = anchoredPosition;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;
        panel.localScale = localScale;
    }

    /// <summary>
    /// Ignores the current index unless force is set. index must be valid for subPositions; its
    /// rect's position and size become the new frame, and the event reports page and frame.
    /// </summary>
    public void SetActiveIndex(int index, bool force)
    {
        if (index == activeIndex && !force)
        {
            return;
        }
        calculatedNewPosition = false;
        previousActiveIndex = activeIndex;
        activeIndex = index;
        lerpPosition = 0;
        update = true;
        startPoint = subPositions[activeIndex].position;
        size = subPositions[activeIndex].size;
        comicCanvas.frameNavigatedEvent.Invoke(this.pageIndex, activeIndex);
    }

    /// <summary>
    /// Steps one frame and returns true, or returns false without changing anything at either end.
    /// With 3 frames and index 2, stepping forward gives 3 and returns false.
    /// </summary>
    public bool NavigateIndex(bool reversed)
    {
        int newIndex = reversed ? activeIndex - 1 : activeIndex + 1;

        if (newIndex >= subPositions.Count || newIndex < 0)
        {
            return false;
        }
        else
        {
            SetActiveIndex(newIndex, false);
        }
        return true;
    }

    void Update()
    {
        if (update)
        {
            if (!Application.isPlaying)
            {
                Awake();
            }
            CorrectAnchor();
        }
    }
}
