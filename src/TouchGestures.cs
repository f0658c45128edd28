using UnityEngine;

/// <summary>
/// Reads pinch and drag gestures from Input; ComicCanvas polls it every frame.
/// </summary>
public static class TouchGestures
{
    /// <summary>
    /// Midpoint of the two pinching touches, in screen pixels.
    /// </summary>
    public static Vector2 midPoint;
    /// <summary>
    /// How much the distance between the two touches grew since the last frame.
    /// </summary>
    public static float touchDelta;
    /// <summary>
    /// How far the one dragging touch moved since the last frame.
    /// </summary>
    public static Vector2 deltaTouch;

    /// <summary>
    /// With two touches: 2 when one of them ended or was cancelled, 1 when one of them moved, else 0.
    /// </summary>
    public static int CheckForPinchZoom()
    {
        if (Input.touchCount != 2)
        {
            return 0;
        }
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);
        midPoint = (touchZero.position + touchOne.position) * 0.5f;
        Vector2 previousZero = touchZero.position - touchZero.deltaPosition;
        Vector2 previousOne = touchOne.position - touchOne.deltaPosition;
        touchDelta = (touchZero.position - touchOne.position).magnitude - (previousZero - previousOne).magnitude;
        if (Ended(touchZero) || Ended(touchOne))
        {
            return 2;
        }
        if (touchZero.phase == TouchPhase.Moved || touchOne.phase == TouchPhase.Moved)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// Returns 1 when exactly one touch moved, else 0.
    /// </summary>
    public static int CheckForDragMove()
    {
        if (Input.touchCount != 1 || Input.GetTouch(0).phase != TouchPhase.Moved)
        {
            return 0;
        }
        deltaTouch = Input.GetTouch(0).deltaPosition;
        return 1;
    }

    static bool Ended(Touch touch)
    {
        return touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
    }
}
