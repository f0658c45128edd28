// Stands in for the Unity engine: canvases, textures, UI components, events and the event system. Nothing
// is drawn; colours and states are kept for callers to read.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        WorldSpace = 2
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
        public bool interactable = true;
    }

    public class CanvasRenderer : Component
    {
        Color color = new Color(1, 1, 1, 1);

        public Color GetColor()
        {
            return color;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    /// <summary>
    /// Unity makes sprites with Sprite.Create; here the texture is all a sprite holds.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(Texture2D texture)
        {
            this.texture = texture;
        }

        public Texture2D texture { get; }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;

        public Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
        public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>(); } }

        /// <summary>
        /// Applies the target colour at once: there are no drawn frames to fade over.
        /// </summary>
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            canvasRenderer.SetColor(targetColor);
        }
    }

    public class Button : MonoBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            // Only the button's own flag is read, whereas Unity also returns false when a parent
            // CanvasGroup disallows interaction.
            return interactable;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            listeners?.Invoke();
        }
    }

    public class UnityEvent<T0, T1>
    {
        UnityAction<T0, T1> listeners;

        public void AddListener(UnityAction<T0, T1> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            listeners?.Invoke(arg0, arg1);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public GameObject firstSelectedGameObject;
        public bool sendNavigationEvents = true;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // The selection is only stored; no select or deselect events are sent, as Unity sends.
            currentSelectedGameObject = selected;
        }
    }

    public class StandaloneInputModule : MonoBehaviour
    {
        public bool forceModuleActive;
    }
}
