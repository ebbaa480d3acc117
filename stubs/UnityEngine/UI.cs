// Stand-in for the Unity engine (plain, called members only): UI and the event system.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { MiddleCenter }

    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        internal override bool NeedsRect => true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; internal set; }
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public GameObject pointerEnter { get; set; }
    }

    public interface IPointerDownHandler { }
    public interface IPointerEnterHandler { }
    public interface IPointerExitHandler { }
    public interface IDragHandler { }
    public interface IEndDragHandler { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        Material mat;
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
        public RectTransform rectTransform => transform as RectTransform;
        internal override bool NeedsRect => true;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        internal override bool NeedsRect => true;
    }

    public class Button : Selectable { }

    public class Slider : Selectable
    {
        float v;
        public float minValue = 0, maxValue = 1;
        /// <summary>
        /// Only the value setter clamps. Changing minValue or maxValue later leaves an out-of-range
        /// value as it is, whereas Unity re-clamps it.
        /// </summary>
        public float value { get => v; set => v = Mathf.Clamp(value, minValue, maxValue); }
    }

    // Lays the active children out in a row, centred, spacing apart, every frame.
    public class HorizontalLayoutGroup : MonoBehaviour
    {
        public float spacing;
        internal override bool NeedsRect => true;

        void LateUpdate()
        {
            var row = new List<RectTransform>();
            foreach (Transform child in transform) if (child.gameObject.activeSelf && child is RectTransform r) row.Add(r);
            // The row is always centred, and each child keeps its sizeDelta width. Unity's group
            // defaults to upper-left alignment and applies padding.
            float x = -spacing * (row.Count - 1) / 2;
            foreach (var r in row) x -= r.sizeDelta.x / 2;
            foreach (var r in row)
            {
                r.localPosition = new Vector3(x + r.sizeDelta.x / 2, 0, 0);
                x += r.sizeDelta.x + spacing;
            }
        }
    }
}
