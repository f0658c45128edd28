/*
 * Runs a console host for a comic reader: it builds a scene from the page descriptions given as
 * arguments, then turns each line of standard input into one reader action and steps the frame
 * loop. Main calls BuildScene, which resets Host and fills the ComicCanvas fields directly, then
 * hands each line to Act. Act uses Deliver to make the call or set Input, then runs the frames it
 * asked for. After each known action Main prints the active page and frame, the page's scale and
 * position, the pages' offset and two alphas. It exits with 2 on bad arguments and 0 on quit or
 * end of input.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that Unity does for the reader: builds its scene and runs the frame loop,
/// delivering the reader's actions read from standard input.
/// </summary>
public static class Program
{
    const float FrameTime = 1 / 60f;
    const string Actions = "next, back, next page, back page, hold, release, autoplay on, autoplay off, key, drag DX DY, pinch X Y D, wait S, quit";

    public static int Main(string[] args)
    {
        // Ensures that the number formats printed below use a dot and that int.Parse of page sizes
        // does not depend on the machine's locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        ComicCanvas comic;
        try
        {
            // Only FormatException becomes the usage message; for example "800x" splits into "800"
            // and "", and int.Parse("") throws it.
            comic = BuildScene(args);
        }
        catch (FormatException)
        {
            Console.Error.WriteLine("usage: Example WxH:x,y,w,h[:x,y,w,h...] ...  (one argument a page: its pixel size, then its frames normalised to the page, y from the top)");
            return 2;
        }
        comic.frameNavigatedEvent.AddListener((page, frame) => Console.WriteLine($"frame navigated: page {page + 1} frame {frame + 1}"));
        comic.endEvent.AddListener(() => Console.WriteLine("end of comic"));
        // One frame runs before any input so that every behaviour gets Start, after the Awake it
        // got when it was created.
        Host.RunFrame(FrameTime);
        string line;
        // The loop ends at end of input, or when a line trimmed of spaces is "quit".
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (!Act(comic, line))
            {
                Console.WriteLine("known actions: " + Actions);
                continue;
            }
            // Reads the page at activePage's index among pagesParent's children; its ComicPanel
            // gives the frame shown and the frame count.
            Transform page = comic.pagesParent.GetChild(comic.activePage);
            RectTransform pageRect = page.GetComponent<RectTransform>();
            ComicPanel panel = page.GetComponent<ComicPanel>();
            Console.WriteLine($"page {comic.activePage + 1}/{comic.pageCount} frame {panel.activeIndex + 1}/{panel.subPositions.Count}"
                + $", scale {pageRect.localScale.x:0.00} at ({pageRect.anchoredPosition.x:0.0}, {pageRect.anchoredPosition.y:0.0})"
                + $", pages x {comic.pagesParent.anchoredPosition.x:0.0}"
                + $", highlight alpha {comic.redHighLighter.GetComponent<Image>().canvasRenderer.GetColor().a:0.00}"
                + $", UI bar alpha {UnityEngine.Object.FindObjectOfType<ComicFadableCanvas>().GetComponent<CanvasGroup>().alpha:0.00}");
        }
        return 0;
    }

    /// <summary>
    /// Builds what a reader's scene holds and fills it as Unity's serializer would; each argument is a
    /// page, "WxH:x,y,w,h[:x,y,w,h...]". Throws FormatException on a malformed one, or on none.
    /// </summary>
    public static ComicCanvas BuildScene(params string[] pages)
    {
        // An empty list is refused before Host.Reset clears anything, but a malformed page throws
        // after the reset and leaves the objects created so far.
        if (pages.Length == 0)
        {
            throw new FormatException("no pages");
        }
        // Clearing GameObject.all keeps FindObjectsOfType and the frame loop to this scene's
        // objects.
        Host.Reset();
        Application.isPlaying = true;
        Application.platform = RuntimePlatform.LinuxPlayer;
        Screen.width = 1024;
        Screen.height = 768;

        GameObject root = new GameObject("Comic", typeof(RectTransform), typeof(Canvas), typeof(ComicCanvas));
        // A root's rect size is its sizeDelta, so the canvas measures 1024×768.
        root.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        ComicCanvas comic = root.GetComponent<ComicCanvas>();
        comic.pagesParent = Child(root, "Pages").GetComponent<RectTransform>();
        comic.displayArea = Child(root, "Display Area").GetComponent<RectTransform>();
        comic.redHighLighter = Child(root, "Highlighter", typeof(Image));
        comic.directionButtonsCanvasGroup = Child(root, "Arrow Buttons", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        // The UI bar is not handed to the comic; Main reaches it through FindObjectOfType.
        Child(root, "UI Bar", typeof(CanvasGroup), typeof(ComicFadableCanvas));
        // The page object is a live object in GameObject.all, so its ComicPanel is also started
        // and updated by the frame loop.
        comic.pagePrefab = new GameObject("Page", typeof(RectTransform), typeof(Image), typeof(ComicPanel));
        // Stretched anchors make a copy's rect the parent's size plus its sizeDelta.
        comic.pagePrefab.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        comic.pagePrefab.GetComponent<RectTransform>().anchorMax = new Vector2(1, 1);
        // AddComponent calls Awake at once, so ComicCommon.instance is set here.
        new GameObject("Common", typeof(ComicCommon));

        comic.pageSprites = new Sprite[pages.Length];
        for (int i = 0; i < pages.Length; i++)
        {
            string[] parts = pages[i].Split(':');
            // For "800x600:0,0,1,0.5:0,0.5,1,0.5" size becomes [800, 600], and the loop adds
            // Rect(0,0,1,0.5) and Rect(0,0.5,1,0.5).
            int[] size = parts[0].Split('x').Select(int.Parse).ToArray();
            FrameData page = new FrameData();
            foreach (string frame in parts.Skip(1))
            {
                float[] r = frame.Split(',').Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
                if (r.Length != 4)
                {
                    throw new FormatException(frame);
                }
                page.frames.Add(new Rect(r[0], r[1], r[2], r[3]));
            }
            // A page with no frames, such as "800x600", and a size like "800x600x3" are both
            // refused here.
            if (size.Length != 2 || page.frames.Count == 0)
            {
                throw new FormatException(pages[i]);
            }
            page.frameCount = page.frames.Count;
            comic.pageSprites[i] = new Sprite(new Texture2D(size[0], size[1]));
            comic.frames.Add(page);
        }
        // The events are created after the pages and before Main adds its listeners.
        comic.frameNavigatedEvent = new FrameNavigatedEvent();
        comic.endEvent = new UnityEvent();
        return comic;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        // RectTransform is put first so that the GameObject constructor uses it as the transform.
        GameObject child = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
        child.transform.SetParent(parent.transform);
        return child;
    }

    /// <summary>
    /// Delivers one action as Unity would, then runs the frames it takes; false if it is unknown.
    /// </summary>
    public static bool Act(ComicCanvas comic, string action)
    {
        // Deliver gives the number of frames to run, or -1 for an unknown action; "wait -1" rounds
        // to -60 frames, so it too returns false.
        int frames = Deliver(comic, action.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
        for (int i = 0; i < frames; i++)
        {
            Host.RunFrame(FrameTime);
            // Touches and the key flag are cleared after each frame, so an input is seen by
            // exactly one frame's Update.
            Input.touches = new Touch[0];
            Input.anyKey = false;
        }
        return frames >= 0;
    }

    static int Deliver(ComicCanvas comic, string[] words)
    {
        // Joining the split words lets "next   page" with extra spaces match "next page".
        switch (string.Join(" ", words))
        {
            case "next": comic.NavigatePage(false); return 1;
            case "back": comic.NavigatePage(true); return 1;
            case "next page": comic.NavigatePage(false, true); return 1;
            case "back page": comic.NavigatePage(true, true); return 1;
            case "hold": comic.ArrowButtonPointerDown(); return 1;
            case "release": comic.ArrowButtonPointerUp(); return 1;
            case "autoplay on": comic.autoPlay = true; return 1;
            case "autoplay off": comic.autoPlay = false; return 1;
            case "key": Input.anyKey = true; return 1;
        }
        // A word that is not a number becomes NaN, so "drag 10 x" is refused; the input "NaN" is
        // refused as well.
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : float.NaN).ToArray();
        string verb = words.FirstOrDefault();
        if (n.Any(float.IsNaN))
        {
            return -1;
        }
        if (verb == "drag" && n.Length == 2)
        {
            // The touch starts at the screen's centre (512, 384); the drag check reads only its
            // deltaPosition.
            Input.touches = new[] { Moved(new Vector2(Screen.width / 2, Screen.height / 2), new Vector2(n[0], n[1])) };
            return 1;
        }
        if (verb == "pinch" && n.Length == 3)
        {
            // Two touches along x, at least 200 pixels apart, each moving outward by half of D.
            float half = 100 + Math.Max(n[2], 0) / 2;
            // For "pinch 512 384 40", half is 120 and the touches are at x 392 and 632, moving -20
            // and +20. The earlier positions are 412 and 612, so the distance grows from 200 to
            // 240 and touchDelta is 40.
            Input.touches = new[] { Moved(new Vector2(n[0] - half, n[1]), new Vector2(-n[2] / 2, 0)), Moved(new Vector2(n[0] + half, n[1]), new Vector2(n[2] / 2, 0)) };
            return 1;
        }
        if (verb == "wait" && n.Length == 1)
        {
            // "wait 0.5" gives 0.5 × 60 = 30 frames.
            return (int)Math.Round(n[0] / FrameTime);
        }
        return -1;
    }

    static Touch Moved(Vector2 position, Vector2 deltaPosition)
    {
        // Phase Moved satisfies both gesture checks; each check takes the earlier position as
        // position minus deltaPosition.
        return new Touch { position = position, deltaPosition = deltaPosition, phase = TouchPhase.Moved };
    }
}
