/*
 * Static helpers for Unity UI layout: mirroring text anchors for right-to-left text, opening
 * links, and adjusting RectTransform pivots, anchors and pan limits. The methods hold no state of
 * their own; they work on the transforms and values passed in, with OpenLink reading
 * ComicCommon.webVersion and MoveAnchorMinMax reading the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUtilities
{
    #region Public Methods

	/// <summary>
	/// Swaps the left and right anchors within each row; the centre anchors (UpperCenter,
	/// MiddleCenter, LowerCenter) fall through and are returned unchanged.
	/// </summary>
	public static TextAnchor GetRTLAnchor(TextAnchor previousAlignment)
	{
		TextAnchor result = previousAlignment;
		switch (previousAlignment)
		{
			case TextAnchor.MiddleLeft:
				result = TextAnchor.MiddleRight;
				break;
			case TextAnchor.MiddleRight:
				result = TextAnchor.MiddleLeft;
				break;
			case TextAnchor.UpperLeft:
				result = TextAnchor.UpperRight;
				break;
			case TextAnchor.UpperRight:
				result = TextAnchor.UpperLeft;
				break;
			case TextAnchor.LowerLeft:
				result = TextAnchor.LowerRight;
				break;
			case TextAnchor.LowerRight:
				result = TextAnchor.LowerLeft;
				break;
		}
		return result;
	}

	public static void OpenLink(string url)
	{
		// The web build opens a new tab through a page script function instead of
		// Application.OpenURL.
		if(ComicCommon.webVersion)
		{
			Application.ExternalCall("window.OpenNewTab", url);
		}
		else
		{
			Application.OpenURL(url);
		}
	}

	public static void MovePivot(RectTransform rectTransform, Vector2 newPivot)
	{
		// Moving the pivot shifts the drawn rect by (pivot change × size × (scale − 1)). For
		// example, moving the pivot x from 0.5 to 0 with width 100 and scale 2 gives −50. At scale
		// 1 the offset is zero.
		Vector2 offset = newPivot - rectTransform.pivot;
		offset.Scale(rectTransform.rect.size);

		rectTransform.pivot = newPivot;
		Vector2 scaleMinusOne = rectTransform.localScale - new Vector3(1.0f, 1.0f);
		offset.Scale(scaleMinusOne);
		rectTransform.anchoredPosition += offset; 
	}

	public static void CalculateMinMaxTranslation(float offsetX, RectTransform rectTransform, 
        out Vector2 min, out Vector2 max)
	{
		var image = rectTransform.GetComponent<Image>();
		var parentRect = rectTransform.parent.GetComponent<RectTransform>();

		float aspectWidth = image.mainTexture.width;
		float aspectHeight = image.mainTexture.height;
	
		var aspect = aspectWidth / aspectHeight;
		var parentAspect = parentRect.rect.width / parentRect.rect.height;
		float width = parentRect.rect.width;
		float height = parentRect.rect.height;
		
		// Fits the texture aspect inside the parent. A 200×100 texture in a 100×100 parent keeps
		// width 100 and gets height 50, so at scale 1 the y limits are ±25.
		if(aspect < parentAspect)
		{
			width = height * aspect;
		}
		else
		{
			height = width / aspect;
		}

		float xMin = -width * rectTransform.localScale.x*0.5f + offsetX;
		float xMax = +width * rectTransform.localScale.x*0.5f + offsetX;
		float yMin = -height * rectTransform.localScale.y*0.5f;
		float yMax = +height * rectTransform.localScale.y*0.5f;

		min = new Vector2(xMin, yMin);
		max = new Vector2(xMax, yMax);
		
	}

	public static void MoveAnchorMinMax(RectTransform rectTransform, Vector2 minAnchor, Vector2 maxAnchor)
	{
		var hChange = minAnchor.x - rectTransform.anchorMin.x;
		var vChange = minAnchor.y - rectTransform.anchorMin.y;

		var hChangeMax = -(maxAnchor.x - rectTransform.anchorMax.x);
		// Both negated so the later addition lowers offsetMax as anchorMax rises.
		var vChangeMax = -(maxAnchor.y - rectTransform.anchorMax.y);

		// Deltas below 0.001 are treated as zero so that rounding noise does not nudge the
		// offsets.
		if(Mathf.Abs(hChange) < 0.001f) hChange = 0.0f;
		if(Mathf.Abs(vChange) < 0.001f) vChange = 0.0f;
		if(Mathf.Abs(hChangeMax) < 0.001f) hChangeMax = 0.0f;
		if(Mathf.Abs(vChangeMax) < 0.001f) vChangeMax = 0.0f;

		rectTransform.anchorMin = minAnchor;
		rectTransform.anchorMax = maxAnchor;
		// Converts each anchor change, given as a fraction, into pixels using the full screen
		// size.
		rectTransform.offsetMin = rectTransform.offsetMin - new Vector2(hChange * Screen.width, vChange * Screen.height);
		rectTransform.offsetMax = rectTransform.offsetMax + new Vector2(hChangeMax * Screen.width, vChangeMax * Screen.height);
    }

    /// <summary>
    /// Adds to the caller's value rather than resetting it. Only direct children that have a
    /// RectTransform add their anchor height span.
    /// </summary>
    public static void CalculateYOffset(Transform transform, ref float anchorYOffset)
	{
		foreach(Transform child in transform)
		{
			RectTransform cRectTransform = child.GetComponent<RectTransform>();
			if(cRectTransform != null)
			{
				anchorYOffset += cRectTransform.anchorMax.y -cRectTransform.anchorMin.y;
			}
		}
	}

	#endregion
} 
