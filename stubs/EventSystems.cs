// Stand-in for Unity's UI input, rect transforms, textures and sprites (UnityEngine, .EventSystems), written for this project's calls. Declared only; clicks come with their own issue.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint) { localPoint = default; return false; }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Color32[] GetPixels32() => new Color32[0];
        public Color GetPixelBilinear(float u, float v) => default;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
    }

    public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour { }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData { }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public abstract class BaseInputModule : UIBehaviour { }

    public abstract class PointerInputModule : BaseInputModule
    {
        protected class MouseState { }
        protected virtual MouseState GetMousePointerEventData(int id) => new MouseState();
    }

    public class StandaloneInputModule : PointerInputModule
    {
        public bool forceModuleActive;
        protected virtual void ProcessMove(PointerEventData pointerEvent) { }
        protected virtual void ProcessDrag(PointerEventData pointerEvent) { }
    }
}
