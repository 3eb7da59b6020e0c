// Stand-in (plain) for Unity's engine, which can't run here: the UI components (UnityEngine.UI),
// the canvas, UnityEvent and the event system's pointer interfaces. Nothing is drawn; each holds
// its values, and the stand-in player delivers taps to the pointer handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
    }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
        public bool overrideSorting;
        public int sortingOrder;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var listener in _listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    /// <summary>
    /// A pointer event: where the finger is and how far it moved.
    /// </summary>
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>
    /// Receives every pointer event; subclasses override the ones they handle.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public struct UIVertex
    {
        public Vector3 position;
    }

    /// <summary>
    /// The vertices of a UI element's mesh (empty: no text or images are laid out here).
    /// </summary>
    public sealed class VertexHelper
    {
        private readonly List<UIVertex> _vertices = new List<UIVertex>();

        public int currentVertCount => _vertices.Count;

        public int currentIndexCount => _vertices.Count / 4 * 6;

        public void Clear() => _vertices.Clear();

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            for (var q = 0; q + 3 < _vertices.Count; q += 4)
            {
                stream.AddRange(new[] { _vertices[q], _vertices[q + 1], _vertices[q + 2], _vertices[q + 2], _vertices[q + 3], _vertices[q] });
            }
        }

        public void SetUIVertex(UIVertex vertex, int i) => _vertices[i] = vertex;
    }

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        protected bool useLegacyMeshGeneration { get; set; }

        public RectTransform rectTransform => transform as RectTransform;

        /// <summary>
        /// Empty here, so a Graphic adds no vertices of its own. Unity's default fills the helper
        /// with one quad spanning the rect in the graphic's color.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper toFill)
        {
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;

        public Sprite overrideSprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";

        public FontStyle fontStyle;

        public float lineSpacing = 1;

        public int fontSize = 14;

        /// <summary>
        /// Height of the text laid out at its font size (one line per line break; no wrapping).
        /// </summary>
        public float preferredHeight => (string.IsNullOrEmpty(text) ? 1 : text.Split('\n').Length) * fontSize * lineSpacing;
    }

    public class Slider : UIBehaviour
    {
        public float value;
    }

    public class Toggle : UIBehaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool _isOn;

        [NonSerialized]
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Moves the content with the finger.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content != null && eventData != null)
            {
                // Adds the raw pointer delta on both axes, with no bounds, elasticity, inertia or
                // conversion into the content's space. Unity's ScrollRect converts the drag into
                // local coordinates and applies its movement type and horizontal and vertical
                // settings.
                content.anchoredPosition += eventData.delta;
            }
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
