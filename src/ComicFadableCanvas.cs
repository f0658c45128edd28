using UnityEngine;

/// <summary>
/// The UI bar: fades the CanvasGroup on its own object in and out.
/// </summary>
public class ComicFadableCanvas : MonoBehaviour
{
    public float fadeInDuration = 0.5f;

    CanvasGroup canvasGroup;
    bool fadingOut = false;
    float fadeOutDuration = 1;

    /// <summary>
    /// True from FadeIn until alpha reaches 1.
    /// </summary>
    public bool FadingIn { get; private set; }

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn()
    {
        FadingIn = true;
        fadingOut = false;
    }

    /// <summary>
    /// Fades from the current alpha, so calling it every frame neither restarts nor stalls the fade.
    /// </summary>
    public void FadeOut(float seconds)
    {
        FadingIn = false;
        fadingOut = true;
        fadeOutDuration = seconds;
    }

    void Update()
    {
        if (FadingIn)
        {
            canvasGroup.alpha = Mathf.Clamp(canvasGroup.alpha + Time.deltaTime / fadeInDuration, 0, 1);
            FadingIn = canvasGroup.alpha < 1;
        }
        else if (fadingOut)
        {
            canvasGroup.alpha = Mathf.Clamp(canvasGroup.alpha - Time.deltaTime / fadeOutDuration, 0, 1);
            fadingOut = canvasGroup.alpha > 0;
        }
    }
}
