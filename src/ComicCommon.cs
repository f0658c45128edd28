using UnityEngine;

/// <summary>
/// Held once by a scene: the build's flags and the platform checks that the other scripts share.
/// </summary>
public class ComicCommon : MonoBehaviour
{
    public static ComicCommon instance;

    /// <summary>
    /// Set in the scene of an Android TV build.
    /// </summary>
    public bool isAndroidTV = false;

    /// <summary>
    /// The platform as the number that SelectivePlatformObject's lists hold.
    /// </summary>
    public static int osid
    {
        get
        {
            return (int)Application.platform;
        }
    }

    /// <summary>
    /// The browser plug-in build.
    /// </summary>
    public static bool webPlayer
    {
        get
        {
            return Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer;
        }
    }

    /// <summary>
    /// Any build that runs in a browser page.
    /// </summary>
    public static bool webVersion
    {
        get
        {
            return webPlayer || Application.platform == RuntimePlatform.WebGLPlayer;
        }
    }

    void Awake()
    {
        instance = this;
    }
}
