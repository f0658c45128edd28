/*
 * Shows a comic as a horizontal strip of page panels, moves the strip to the active page, and lets
 * each page's ComicPanel zoom to its current frame. Start builds one ComicPanel per sprite from
 * pagePrefab, reads them back as children of pagesParent, spaces them by their displayed widths
 * and activates page 0. NavigatePage first asks the active panel to step to its next or previous
 * frame. It changes page only when the panel has no frame left in that direction, wrapping at both
 * ends and invoking endEvent after the last page. Update drives autoplay, eases pagesParent toward
 * the active page while update is set, applies pinch zoom and drag to the active page, then clamps
 * it in Limit. The per-page frames list is edited in the inspector, kept as long as pageSprites by
 * UpdateFrames, and handed to each panel as its subPositions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Frame rectangles for one page, in fractions of the page; the gizmo code scales x and width by
/// the drawn width. frameCount is edited apart from frames.Count, and jumping to a page's last
/// frame uses the smaller of the two.
/// </summary>
[System.Serializable]
public class FrameData
{
    public int frameCount = 1;
    public List<Rect> frames = new List<Rect>();
}
/// <summary>
/// Fired with the page index and the frame index each time a page's active frame is set.
/// </summary>
[System.Serializable]
public class FrameNavigatedEvent : UnityEvent<int, int>
{
}
public class ComicCanvas : MonoBehaviour
{
    /// <summary>
    /// Indexed by page, so entry i belongs to pageSprites[i]; UpdateFrames restores that pairing
    /// when the sprite count changes.
    /// </summary>
    [HideInInspector]
    public List<FrameData> frames = new List<FrameData>();

    [Header("Edit Here!")]
    public Sprite[] pageSprites;

    public bool autoPlay = true;
    public float autoplayDurationPerFrame = 2.5f;
    /// <summary>
    /// Seconds gathered since the last autoplay step; Update resets it to 0 after each step.
    /// </summary>
    float autoPlayWaitDuration = 0;

    /// <summary>
    /// Divides Time.deltaTime in MoveToPage. Each step lerps from the current position and snaps
    /// once the sum passes 0.9, so the value 2 ends a move after about 1.8 seconds.
    /// </summary>
    public float lerpTime = 2;

    public bool vrMode = false;

    public bool forceOverlayWhenNotInVR = true;

    float lerpPosition = 0;

    bool hideOtherPages = false;

    bool inTransition = false;
    bool calculatedNewPosition = false;
    /// <summary>
    /// Target for pagesParent, valid only while calculatedNewPosition is true.
    /// </summary>
    Vector2 newAnchorPosition;

    ComicFadableCanvas uiBar;

    /// <summary>
    /// Edit page number counted from 1, not from 0.
    /// </summary>
    int _activeEditPage = 1;

    bool _update = false;
    /// <summary>
    /// Setting true also clears calculatedNewPosition, so the next MoveToPage recomputes its target
    /// from the current activePage.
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


    [Header("Advanced Use Only!")]
    public RectTransform pagesParent;
    public RectTransform displayArea;
    public GameObject pagePrefab;
    public GameObject redHighLighter;
    public CanvasGroup directionButtonsCanvasGroup;

    RectTransform[] pages;
    ComicPanel[] comicPanels;
    [HideInInspector]
    public int activePage = 0;
    [HideInInspector]
    public int previousActivePage = 0;
    static ComicCanvas activeInstance = null;
    int highLighting = 0;

    public FrameNavigatedEvent frameNavigatedEvent;
    public UnityEvent endEvent;
    /// <summary>
    /// Clamped to 1..pageSprites.Length on both read and write, so callers subtract one to index
    /// frames and pageSprites.
    /// </summary>
    public int activeEditPage
    {
        get
        {
            _activeEditPage = Mathf.Clamp(_activeEditPage, 1, pageSprites.Length);
            return _activeEditPage;
        }
        set
        {
            _activeEditPage = Mathf.Clamp(value, 1, pageSprites.Length);
        }
    }
    //For Editor Use
    public int pageCount
    {
        get
        {
            return pageSprites.Length;
        }
    }
    /// <summary>
    /// The getter resizes frames first when its count differs from the sprite count, so it does not
    /// index past the list. With no sprites it reports 0 and the setter does nothing.
    /// </summary>
    public int currentPageFrameCount
    {
        get
        {
            if (pageCount == 0)
            {
                return 0;
            }
            if (pageCount != frames.Count)
            {
                UpdateFrames();
            }
            return frames[activeEditPage - 1].frameCount;
        }
        set
        {
            if (pageCount == 0)
            {
                return;
            }
            frames[activeEditPage - 1].frameCount = value;
        }
    }
    /// <summary>
    /// Unlike currentPageFrameCount this does not resync frames, so it relies on an earlier
    /// UpdateFrames call.
    /// </summary>
    public List<Rect> currentPageFrame
    {
        get
        {
            return frames[activeEditPage - 1].frames;
        }
    }

    /// <summary>
    /// Trims entries past the sprite count from the end, then appends empty FrameData until the
    /// counts match, keeping existing entries in place. With 5 entries and 3 sprites it removes
    /// two; with 3 entries and 5 sprites the loop adds at i = 3 and again at i = 4.
    /// </summary>
    public void UpdateFrames()
    {
        if (frames.Count > pageCount)
        {
            frames.RemoveRange(pageCount, frames.Count - pageCount);
        }
        for (int i = 0; i < pageCount; i++)
        {
            if (i == frames.Count)
            {
                frames.Add(new FrameData());
            }
        }
    }
    //End

    void CreatePages()
    {
        for (int i = 0; i < pageCount; i++)
        {
            // Each page gets this canvas, its index, its sprite and page i's frame list. The list
            // is assigned by reference, so panel and canvas share the same rectangles.
            GameObject newPage = Instantiate(pagePrefab);
            ComicPanel panel = newPage.GetComponent<ComicPanel>();
            panel.comicCanvas = this;
            panel.pageIndex = i;
            RectTransform rectPanel = newPage.GetComponent<RectTransform>();
            newPage.transform.SetParent(pagesParent.transform);
            // Keeps the page at z 0 in the parent's space after reparenting.
            newPage.transform.localPosition = new Vector3(newPage.transform.localPosition.x, newPage.transform.localPosition.y, 0);
            panel.GetComponent<Image>().sprite = pageSprites[i];
            panel.AssignReferences();
            panel.subPositions = frames[i].frames;

            // Zero offsets make the page fill its anchor area.
            rectPanel.offsetMax = new Vector2(0, 0);
            rectPanel.offsetMin = new Vector2(0, 0);
        }
    }

    /// <summary>
    /// Rebuilds pages and comicPanels from whatever children pagesParent has, in child order, so
    /// array index i means child i; it must run after CreatePages. The centred pivot is what the
    /// zoom code in Update offsets from.
    /// </summary>
    void AssignReferences()
    {
        pages = new RectTransform[pagesParent.transform.childCount];
        comicPanels = new ComicPanel[pagesParent.transform.childCount];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = pagesParent.transform.GetChild(i).GetComponent<RectTransform>();
            pages[i].pivot = new Vector2(0.5f, 0.5f);
            comicPanels[i] = pagesParent.transform.GetChild(i).GetComponent<ComicPanel>();
        }
    }

    /// <summary>
    /// Gives each panel the whole page as its frame and places it at the running offset.
    /// SendMessage runs the panel's Update at once, which computes displayedWidth before the next
    /// offset is added, and pages end up 10% apart. With displayed widths 1000 and 800, offsets
    /// come out 0, 1100 and 1980.
    /// </summary>
    void InitializeOffsets()
    {
        float lastOffset = 0;
        for (int i = 0; i < comicPanels.Length; i++)
        {
            comicPanels[i].startPoint = new Vector2(0, 0);
            comicPanels[i].size = new Vector2(1, 1);
            comicPanels[i].offsetX = lastOffset;
            comicPanels[i].update = true;
            comicPanels[i].SendMessage("Update");
            lastOffset += comicPanels[i].displayedWidth * 1.1f;
        }
    }

    /// <summary>
    /// In VR the pages and display area shrink to the middle 60% of the canvas (anchors 0.2 to 0.8)
    /// on a world-space canvas; otherwise they stretch over it. Order matters: pages must exist
    /// before AssignReferences reads them, and offsets must exist before SetActivePage forces page
    /// 0 onto its first frame.
    /// </summary>
    void Start()
    {
        Screen.orientation = ScreenOrientation.AutoRotation;
        Canvas canvas = GetComponent<Canvas>();
        if (vrMode)
        {
            pagesParent.anchorMin = new Vector2(0.2f, 0.2f);
            pagesParent.anchorMax = new Vector2(0.8f, 0.8f);
            displayArea.anchorMin = new Vector2(0.2f, 0.2f);
            displayArea.anchorMax = new Vector2(0.8f, 0.8f);
            canvas.renderMode = RenderMode.WorldSpace;
        }
        else
        {
            pagesParent.anchorMin = new Vector2(0, 0);
            pagesParent.anchorMax = new Vector2(1, 1);
            displayArea.anchorMin = new Vector2(0, 0);
            displayArea.anchorMax = new Vector2(1, 1);
            if (forceOverlayWhenNotInVR)
            {
                canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            }
        }
        if (ComicCommon.webPlayer)
        {
            Screen.fullScreen = true;
        }
        uiBar = FindObjectOfType<ComicFadableCanvas>();
        CreatePages();
        AssignReferences();
        InitializeOffsets();
        SetActivePage(0, true, true, false);
        FlashHighLighter();
    }

    void CalculateNewPosition()
    {
        if (pageCount == 0)
        {
            return;
        }
        // Shifting the strip left by the page's own offset brings that page to the origin.
        newAnchorPosition = new Vector2(-comicPanels[activePage].offsetX, 0);
        calculatedNewPosition = true;
    }
    /// <summary>
    /// Eases pagesParent toward newAnchorPosition. Each call lerps from where it is now, so it
    /// slows near the end, then snaps once lerpPosition reaches 0.9 and clears update.
    /// </summary>
    void MoveToPage()
    {
        if (!calculatedNewPosition)
        {
            CalculateNewPosition();
        }
        lerpPosition += Time.deltaTime / lerpTime;
        Vector2 anchoredPosition = pagesParent.anchoredPosition;
        if (lerpPosition < 0.9f)
        {
            anchoredPosition = Vector2.Lerp(pagesParent.anchoredPosition, newAnchorPosition, lerpPosition);
        }
        else
        {
            lerpPosition = 0;
            anchoredPosition = newAnchorPosition;
            update = false;
            inTransition = false;
        }
        // Equal offsets give a zero size delta, so the parent keeps its anchor area and only
        // shifts by the position.
        pagesParent.offsetMax = anchoredPosition;
        pagesParent.offsetMin = anchoredPosition;
    }

    public void NavigatePage(bool reversed)
    {
        NavigatePage(reversed, false);
    }

    /// <summary>
    /// With page false it moves one frame and falls back to a page change at either end of the
    /// panel's frames; with page true it always changes page. Moving back by frame lands on the
    /// previous page's last frame; every other change lands on frame 0. With 3 pages and the last
    /// frame of page 2 shown, going forward gives index 3, which invokes endEvent and wraps to 0.
    /// </summary>
    public void NavigatePage(bool reversed, bool page)
    {
        if (pageCount == 0)
        {
            return;
        }
        bool changePage = page;
        if (!changePage)
        {
            changePage = !comicPanels[activePage].NavigateIndex(reversed);
        }

        if (changePage)
        {
            int newIndex = reversed ? activePage - 1 : activePage + 1;

            if (newIndex >= comicPanels.Length)
            {
                endEvent.Invoke();
                newIndex = 0;
            }
            if (newIndex < 0)
            {
                newIndex = comicPanels.Length - 1;
            }
            if (newIndex >= comicPanels.Length || newIndex < 0)
            {
                newIndex = activePage;
            }
            bool resetIndex = false;
            bool endFrame = false;
            if (page)
            {
                resetIndex = true;
            }
            else
            {
                resetIndex = true;
                if (reversed)
                {
                    endFrame = true;
                }
            }
            SetActivePage(newIndex, false, resetIndex, endFrame);
            // Returns the strip to scale 1 around its centre after a page change.
            pagesParent.localScale = new Vector2(1, 1);
            pagesParent.pivot = new Vector2(0.5f, 0.5f);
        }
        // Set even when only the frame changed, so the strip re-aims at the active page.
        update = true;
        if (!Application.isPlaying)
        {
            comicPanels[activePage].update = true;
            comicPanels[activePage].SendMessage("Update");
        }
    }

    /// <summary>
    /// Places the highlighter on the active panel's frame area and fades it in over 0.5 s. In VR
    /// the anchors are squeezed into 0.2..0.8 to match the shrunk layout, so 0 becomes 0.2 and 1
    /// becomes 0.8. Each call bumps highLighting and starts a fade-out check.
    /// </summary>
    public void FlashHighLighter()
    {
        if (pageCount == 0)
        {
            return;
        }
        RectTransform rectTransform = redHighLighter.GetComponent<RectTransform>();
        if (vrMode)
        {
            rectTransform.anchorMin = comicPanels[activePage].highlighterAnchorMin * 0.6f + new Vector2(0.2f, 0.2f);
            rectTransform.anchorMax = comicPanels[activePage].highlighterAnchorMax * 0.6f + new Vector2(0.2f, 0.2f);
        }
        else
        {
            rectTransform.anchorMin = comicPanels[activePage].highlighterAnchorMin;
            rectTransform.anchorMax = comicPanels[activePage].highlighterAnchorMax;
        }
        redHighLighter.GetComponent<Image>().CrossFadeColor(new Color(1, 1, 1, 1), 0.5f, false, true);
        highLighting++;
        StartCoroutine(TurnOffHighLight(highLighting));
    }

    /// <summary>
    /// Fades the highlighter out one second later, but only if no newer flash has bumped
    /// highLighting since. Repeated flashes keep it shown until one second after the last.
    /// </summary>
    IEnumerator TurnOffHighLight(int pHighLighting)
    {
        yield return new WaitForSeconds(1);
        if (highLighting != pHighLighting)
        {
            yield break;
        }
        redHighLighter.GetComponent<Image>().CrossFadeColor(new Color(1, 1, 1, 0), 0.5f, false, true);
    }

    /// <summary>
    /// Returns early if index is already active and neither force nor resetPage is set.
    /// previousActivePage is taken before activePage is overwritten. With resetPage the panel jumps
    /// to frame 0, or to its last frame when endFrame is set; forcing SetActiveIndex fires the
    /// frame event even if the index is unchanged. The old page's texture is deactivated and all
    /// other pages fade out.
    /// </summary>
    public void SetActivePage(int index, bool force, bool resetPage, bool endFrame)
    {
        if (pageCount == 0)
        {
            return;
        }
        if (index == activePage && !force && !resetPage)
        {
            return;
        }
        comicPanels[index].ActivateTexture();
        if (activePage != index)
        {
            comicPanels[activePage].DeactivateTexture();
        }

        calculatedNewPosition = false;
        previousActivePage = activePage;
        activePage = index;
        lerpPosition = 0;
        update = true;
        if (resetPage)
        {
            if (!endFrame)
            {
                comicPanels[activePage].SetActiveIndex(0, true);
            }
            else
            {
                // Uses frameCount minus one, kept within that page's frame list.
                comicPanels[activePage].SetActiveIndex(Mathf.Min(frames[activePage].frameCount, frames[activePage].frames.Count) - 1, true);
            }
        }
        HideOtherPages();
    }

    /// <summary>
    /// Fades the active page to opaque and every other page to transparent over 0.5 s;
    /// ShowOtherPages below makes all of them opaque.
    /// </summary>
    public void HideOtherPages()
    {
        for (int i = 0; i < comicPanels.Length; i++)
        {
            if (activePage == i)
            {
                comicPanels[i].GetComponent<Image>().CrossFadeColor(new Color(1, 1, 1, 1), 0.5f, false, true);
            }
            else
            {
                comicPanels[i].GetComponent<Image>().CrossFadeColor(new Color(1, 1, 1, 0), 0.5f, false, true);
            }
        }
    }

    public void ShowOtherPages()
    {
        for (int i = 0; i < comicPanels.Length; i++)
        {
            comicPanels[i].GetComponent<Image>().CrossFadeColor(new Color(1, 1, 1, 1), 0.5f, false, true);
        }
    }

    bool zoomed = false;
    /// <summary>
    /// While an arrow button is pressed, pinch and drag are ignored.
    /// </summary>
    bool arrowButtonDown = false;
    /// <summary>
    /// Per frame it handles autoplay timing and direction-button visibility, the strip's easing, UI
    /// bar fading and touch gestures on the active page. Limit runs last, even when no gesture
    /// moved the page.
    /// </summary>
    void Update()
    {
        if (autoPlay)
        {
            // The button group is changed only when its state differs, not every frame.
            if (directionButtonsCanvasGroup.blocksRaycasts)
            {
                directionButtonsCanvasGroup.alpha = 0;
                directionButtonsCanvasGroup.blocksRaycasts = false;
                directionButtonsCanvasGroup.interactable = false;
            }
            autoPlayWaitDuration += Time.deltaTime;
            // With the default 2.5, NavigatePage(false) runs about every 2.5 seconds and steps
            // either a frame or a page.
            if (autoPlayWaitDuration >= autoplayDurationPerFrame)
            {
                NavigatePage(false);
                autoPlayWaitDuration = 0;
            }
        }
        else
        {
            if (!directionButtonsCanvasGroup.blocksRaycasts)
            {
                directionButtonsCanvasGroup.alpha = 1;
                directionButtonsCanvasGroup.blocksRaycasts = true;
                directionButtonsCanvasGroup.interactable = true;
            }
        }

        if (update)
        {
            if (!Application.isPlaying)
            {
                Start();
            }
            MoveToPage();
        }

        if (!vrMode)
        {
            // Any touch or held key brings the UI bar in; with none it fades out over 1 s unless a
            // fade-in is still running.
            if (Input.touchCount > 0 || Input.anyKey)
            {
                uiBar.FadeIn();
            }
            else
            {
                if (!uiBar.FadingIn)
                {
                    uiBar.FadeOut(1f);
                }
            }
        }
        //zoom
        int pinchState = TouchGestures.CheckForPinchZoom();
        // Zoom runs only for pinch state 1, outside autoplay and with no arrow held. Clearing the
        // panel's update stops its own frame animation from pulling the page back.
        if (pinchState == 1 && (!arrowButtonDown) && (!autoPlay))
        {
            uiBar.FadeIn();
            //jump out from automatic set
            comicPanels[activePage].update = false;
            Vector2 pivotScreenPosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(pages[activePage], TouchGestures.midPoint, null, out pivotScreenPosition);
            // Turns the local touch point into pivot units by dividing by the page size and adding
            // the current pivot. On a page 1000 wide with pivot 0.5, a point at local x 250 gives
            // 0.75.
            pivotScreenPosition = Vector2.Scale(pivotScreenPosition, new Vector2(1 / pages[activePage].rect.size.x, 1 / pages[activePage].rect.size.y));
            pivotScreenPosition += pages[activePage].pivot;
            UIUtilities.MovePivot(pages[activePage], pivotScreenPosition);
            // Scale grows by 5% of the pinch delta, held between 0.05 and 11 here and narrowed to
            // 0.7..10 by Limit.
            float scaleFactor = TouchGestures.touchDelta * 0.05f;
            scaleFactor += pages[activePage].localScale.x;
            scaleFactor = Mathf.Clamp(scaleFactor, 0.05f, 11);
            pages[activePage].localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            zoomed = true;
        }
        else if (pinchState == 2)
        {

        }
        else
        {
            int dragState = TouchGestures.CheckForDragMove();
            if (dragState == 1 && (!arrowButtonDown) && pageCount > 0 && (!autoPlay))
            {
                uiBar.FadeIn();
                //jump out from automatic set
                comicPanels[activePage].update = false;
                // The page moves twice as far as the finger.
                float targetX = pages[activePage].anchoredPosition.x + TouchGestures.deltaTouch.x * 2f;
                float targetY = pages[activePage].anchoredPosition.y + TouchGestures.deltaTouch.y * 2f;
                pages[activePage].anchoredPosition = new Vector2(targetX, targetY);
            }
        }
        Limit();
    }

    /// <summary>
    /// Keeps the active page's zoom within 0.7..10, judged on x and applied to all axes, so a scale
    /// of 12 becomes 10 and 0.5 becomes 0.7. It clamps the position to the range UIUtilities works
    /// out for its offsetX and resets any NaN or infinite offset axis to 0. It then puts the pivot
    /// back at the centre for the next frame.
    /// </summary>
    void Limit()
    {
        if (pageCount == 0)
        {
            return;
        }
        if (pages[activePage].localScale.x < 0.7f)
        {
            pages[activePage].localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        if (pages[activePage].localScale.x > 10)
        {
            pages[activePage].localScale = new Vector3(10, 10, 10);
        }
        Vector2 minimum;
        Vector2 maximum;
        UIUtilities.CalculateMinMaxTranslation(comicPanels[activePage].offsetX, pages[activePage], out minimum, out maximum);
        float limitedX = Mathf.Clamp(pages[activePage].anchoredPosition.x, minimum.x, maximum.x);
        float limitedY = Mathf.Clamp(pages[activePage].anchoredPosition.y, minimum.y, maximum.y);
        pages[activePage].anchoredPosition = new Vector2(limitedX, limitedY);
        if (float.IsNaN(pages[activePage].offsetMax.x) || float.IsNaN(pages[activePage].offsetMin.x) || float.IsInfinity(pages[activePage].offsetMax.x) || float.IsInfinity(pages[activePage].offsetMin.x))
        {
            pages[activePage].offsetMin = new Vector2(0, pages[activePage].offsetMin.y);
            pages[activePage].offsetMax = new Vector2(0, pages[activePage].offsetMax.y);
        }
        if (float.IsNaN(pages[activePage].offsetMax.y) || float.IsNaN(pages[activePage].offsetMin.y) || float.IsInfinity(pages[activePage].offsetMax.y) || float.IsInfinity(pages[activePage].offsetMin.y))
        {
            pages[activePage].offsetMin = new Vector2(pages[activePage].offsetMin.x, 0);
            pages[activePage].offsetMax = new Vector2(pages[activePage].offsetMax.x, 0);
        }
        UIUtilities.MovePivot(pages[activePage], new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Written by OnDrawGizmosSelected for editor use; NonSerialized keeps them out of saved data.
    /// </summary>
    [System.NonSerialized]
    [HideInInspector]
    public float editorStepWidth;
    [System.NonSerialized]
    [HideInInspector]
    public float drawWidth;
    [System.NonSerialized]
    [HideInInspector]
    public float drawHeight;

    public void ArrowButtonPointerDown()
    {
        arrowButtonDown = true;
    }
    public void ArrowButtonPointerUp()
    {
        arrowButtonDown = false;
    }

    /// <summary>
    /// In VR the UI bar shows while the pointer is off the page canvas and fades out over 0.5 s
    /// once it enters.
    /// </summary>
    public void PointerExitedPageCanvas()
    {
        if (vrMode)
        {
            uiBar.FadeIn();
        }
    }

    public void PointerEnteredPageCanvas()
    {
        if (vrMode)
        {
            uiBar.FadeOut(0.5f);
        }
    }
    /// <summary>
    /// Edit-mode preview. For each frame of the edit page it draws the page sprite fitted into the
    /// canvas rect, each copy 1.1 canvas widths right of the last, with a half-transparent blue box
    /// over that frame's rectangle.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            return;
        }
        UpdateFrames();
        RectTransform panel = GetComponent<RectTransform>();
        editorStepWidth = panel.sizeDelta.x * 1.1f;

        float w = panel.sizeDelta.x;
        float h = panel.sizeDelta.y;
        float panelRatio = w / h;

        float offset = 0;
        for (int i = 0; i < currentPageFrameCount; i++)
        {
            if (pageSprites[activeEditPage - 1] == null)
            {
                continue;
            }
            offset = i * editorStepWidth;
            float imgWidth = pageSprites[activeEditPage - 1].texture.width;
            float imgHeight = pageSprites[activeEditPage - 1].texture.height;
            float imRatio = imgWidth / imgHeight;

            drawWidth = w;
            drawHeight = h;

            // Fits by the tighter side: a 1000x2000 sprite in an 800x600 panel has ratio 0.5
            // against 1.33, so it draws 300x600 with 250 left over on each side.
            if (panelRatio > imRatio)
            {
                drawWidth = drawHeight * imRatio;
            }
            else
            {
                drawHeight = drawWidth / imRatio;
            }

            float lastDrawX = (w - drawWidth) / 2 + offset + transform.position.x - panel.sizeDelta.x / 2;
            float lastDrawY = (h - drawHeight) / 2 + transform.position.y - panel.sizeDelta.y / 2;
            Gizmos.color = new Color(Color.blue.r, Color.blue.g, Color.blue.b, 0.5f);
            // The negative height flips the texture vertically in the rect.
            Gizmos.DrawGUITexture(new Rect(lastDrawX, drawHeight + lastDrawY, drawWidth, -drawHeight), pageSprites[activeEditPage - 1].texture);
            // A frame counted but not yet stored shows its page without a cube.
            if (i >= currentPageFrame.Count)
            {
                continue;
            }
            // Frame y counts from the top, hence 1 - y and the negative height. Frame (0.1, 0.2,
            // 0.5, 0.3) on a 300x600 drawing gives size (150, -180), pos (30, 480) and end (180,
            // 300), so the box centre sits 105 and 390 from the drawing's corner.
            Vector3 size = new Vector3(currentPageFrame[i].width * drawWidth, -currentPageFrame[i].height * drawHeight, 20);
            Vector3 pos = new Vector3(currentPageFrame[i].x * drawWidth, (1 - currentPageFrame[i].y) * drawHeight, 20);
            Vector3 end = pos + size;
            Gizmos.DrawCube(new Vector3(lastDrawX + (pos.x + end.x) / 2, lastDrawY + (pos.y + end.y) / 2, 10), size);
        }

    }
}
