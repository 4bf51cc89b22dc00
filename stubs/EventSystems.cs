// Stand-in for Unity's UI input, rect transforms, textures and sprites (UnityEngine, .EventSystems), written for this project's calls.
using System.Linq;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>Host data: where the canvas puts the pivot on the screen, in pixels.</summary>
        public Vector2 screenPosition;
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rect's pivot.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Subtracts screenPosition only, ignoring cam, rotation and scale; Unity projects the
            // point onto the rect's plane and can return false.
            localPoint = screenPoint - rect.screenPosition;
            return true;
        }
    }

    public class Texture2D : Object
    {
        readonly Color[] pixels;
        bool readable = true;
        public int width { get; }
        public int height { get; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = Enumerable.Repeat(Color.white, width * height).ToArray();
        }

        void CheckReadable() { if (!readable) throw new UnityException("Texture '" + name + "' is not readable."); }
        public void SetPixel(int x, int y, Color color) { CheckReadable(); pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { CheckReadable(); return pixels[Wrap(y, height) * width + Wrap(x, width)]; }
        /// <summary>
        /// Only sets readable here; Unity also uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) { if (makeNoLongerReadable) readable = false; }
        public Color32[] GetPixels32() { CheckReadable(); return pixels.Select(p => (Color32)p).ToArray(); }
        static int Wrap(int i, int n) => ((i % n) + n) % n;

        /// <summary>Filtered colour at normalized coordinates; the texture repeats.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)System.Math.Floor(x), y0 = (int)System.Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color Lerp(Color a, Color b, float t) => a * (1 - t) + b * t;
            return Lerp(Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx), Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx), fy);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped here; Unity's Sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    /// <summary>Each frame its first enabled input module reads the pointer and sends the UI events.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }
        void OnEnable() => current = this;
        void Update() => GetComponents<BaseInputModule>().FirstOrDefault(m => m.enabled)?.Process();
    }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        /// <summary>False while the cursor is locked: the module then reports no position.</summary>
        public bool hasPosition;
        public GameObject pointerEnter;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public abstract class BaseInputModule : UIBehaviour
    {
        public abstract void Process();
    }

    public abstract class PointerInputModule : BaseInputModule
    {
        protected class MouseState { public PointerEventData left = new PointerEventData(); }

        /// <summary>Reads the mouse and finds the topmost UI object under it; a locked cursor gives no position.</summary>
        protected virtual MouseState GetMousePointerEventData(int id)
        {
            var state = new MouseState();
            var data = state.left;
            data.hasPosition = Cursor.lockState != CursorLockMode.Locked;
            data.position = data.hasPosition ? (Vector2)Input.mousePosition : new Vector2(-1, -1);
            // Unity's raycasters sort hits by canvas and depth; here the last matching Graphic
            // found wins.
            if (data.hasPosition)
                data.pointerEnter = Object.FindObjectsOfType<UI.Graphic>().Where(g => g.enabled && g.raycastTarget && Hits(g, data.position))
                    .Select(g => g.gameObject).LastOrDefault();
            return state;
        }

        static bool Hits(UI.Graphic graphic, Vector2 point)
        {
            RectTransformUtility.ScreenPointToLocalPointInRectangle(graphic.rectTransform, point, null, out Vector2 local);
            return graphic.rectTransform.rect.Contains(local) &&
                graphic.GetComponentsInParent<ICanvasRaycastFilter>().All(f => f.IsRaycastLocationValid(point, null));
        }
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public bool forceModuleActive;

        /// <summary>A left click released over a UI object goes to it or its nearest parent that takes clicks.</summary>
        public override void Process()
        {
            var data = GetMousePointerEventData(0).left;
            ProcessMove(data);
            ProcessDrag(data);
            // Only the release is checked; Unity clicks only when press and release land on the
            // same object.
            if (!Input.GetMouseButtonUp(0) || data.pointerEnter == null) return;
            var handler = data.pointerEnter.GetComponentInParent<IPointerClickHandler>();
            handler?.OnPointerClick(data);
        }

        /// <summary>
        /// Empty here; Unity sends enter, exit and drag events from these.
        /// </summary>
        protected virtual void ProcessMove(PointerEventData pointerEvent) { }
        protected virtual void ProcessDrag(PointerEventData pointerEvent) { }
    }
}
