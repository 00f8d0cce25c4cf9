// Stand-in for Unity's uGUI: UnityEngine.Events (UnityEvent), UnityEngine.EventSystems (pointer events, ExecuteEvents),
// UnityEngine.UI (Text, Image, Button, Slider, InputField, ScrollRect), Canvas and CanvasGroup; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> listeners;

        public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }
        public void RemoveListener(UnityAction call) { listeners?.RemoveAll(l => l == call); }
        public void RemoveAllListeners() { listeners?.Clear(); }

        public void Invoke()
        {
            if (listeners == null) return;
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        private GameObject selected;

        public static EventSystem current { get { return FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled); } }
        /// <summary>
        /// Only the object is stored here, unlike Unity's EventSystem, which also sends OnDeselect
        /// to the old selection and OnSelect to the new one.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get { return (h, d) => h.OnInitializePotentialDrag(d as PointerEventData); } }
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, d) => h.OnPointerDown(d as PointerEventData); } }
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, d) => h.OnPointerUp(d as PointerEventData); } }
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, d) => h.OnPointerClick(d as PointerEventData); } }

        // Calls functor on every active and enabled component of target implementing T (no bubbling to parents);
        // a handler's exception is logged and the others still run.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try { functor(handler, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        internal static List<T> Handlers<T>(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return new List<T>();
            return target.components.Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>().ToList();
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color colorValue = Color.white;
        private Material materialValue;

        public virtual Color color { get { return colorValue; } set { colorValue = value; } }

        public virtual Material material
        {
            // Each graphic lazily makes its own Material here, unlike Unity, which returns the one
            // shared default UI material when none is set.
            get { return materialValue ??= new Material { name = "Default UI Material" }; }
            set { materialValue = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string textValue = "";

        public virtual string text { get { return textValue; } set { textValue = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        private Sprite spriteValue;
        private float fillAmountValue = 1f;

        public Sprite sprite { get { return spriteValue; } set { spriteValue = value; } }
        public float fillAmount { get { return fillAmountValue; } set { fillAmountValue = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        private Graphic targetGraphicValue;

        public Graphic targetGraphic { get { return targetGraphicValue; } set { targetGraphicValue = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        private UnityEvent onClickValue = new UnityEvent();

        public UnityEvent onClick { get { return onClickValue; } set { onClickValue = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Only IsActive is checked here, since this stub has no interactable flag; Unity's
            // Button also needs IsInteractable and a left-button click before it runs onClick.
            if (IsActive()) onClickValue.Invoke();
        }
    }

    public class Slider : Selectable
    {
        private float valueField;

        /// <summary>
        /// The value is always clamped to 0..1 and fires nothing here, unlike Unity's Slider, which
        /// clamps to minValue..maxValue and invokes onValueChanged.
        /// </summary>
        public virtual float value { get { return valueField; } set { valueField = Mathf.Clamp01(value); } }
    }

    public class InputField : Selectable
    {
        private string textValue = "";

        /// <summary>
        /// Setting text only stores it here, with no character limit and no onValueChanged, and
        /// ActivateInputField does nothing, unlike Unity, which focuses the field.
        /// </summary>
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
        public void ActivateInputField() { }
    }

    // Dragging moves content by the pointer delta (a canvas scale of 1: one canvas unit per pixel); no inertia.
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        private RectTransform contentValue;
        [NonSerialized] private bool dragging;

        public RectTransform content { get { return contentValue; } set { contentValue = value; } }
        public virtual void StopMovement() { }
        public virtual void OnBeginDrag(PointerEventData eventData) { dragging = IsActive(); }
        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (dragging && IsActive() && contentValue != null && eventData != null) contentValue.position += (Vector3)eventData.delta;
        }
    }
}

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        private float scaleFactorValue = 1f;

        public float scaleFactor { get { return scaleFactorValue; } set { scaleFactorValue = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        public float alpha { get { return alphaValue; } set { alphaValue = value; } }
    }

    public static partial class Headless
    {
        /// <summary>Taps the newest active object of that name that has a pointer handler: potential drag, down, up,
        /// click (Button.OnPointerClick runs onClick). False and a log line when there is none.</summary>
        public static bool Click(string objectName)
        {
            GameObject target = Loop.objects.LastOrDefault(go => go.name == objectName && IsClickable(go));
            if (target == null)
            {
                Debug.LogWarning("Click: no active clickable object named '" + objectName + "'");
                return false;
            }
            var data = new PointerEventData(EventSystem.current) { position = Vector2.zero };
            ExecuteEvents.Execute(target, data, ExecuteEvents.initializePotentialDrag);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            return true;
        }

        /// <summary>Sets the text of the newest active InputField on an object of that name.</summary>
        public static bool SetInputText(string objectName, string text)
        {
            InputField field = Loop.objects.Where(go => go.name == objectName && go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<InputField>()).LastOrDefault(f => f.IsActive());
            if (field == null)
            {
                Debug.LogWarning("SetInputText: no active input field named '" + objectName + "'");
                return false;
            }
            field.text = text;
            return true;
        }

        /// <summary>What a player would see, in hierarchy order: "name: text" per visible Text, "[button] name" per
        /// clickable object, "[input] name: text" per InputField.
        /// Inactive objects and anything under a CanvasGroup with alpha 0 are left out.</summary>
        public static List<string> ScreenLines()
        {
            var lines = new List<string>();
            foreach (GameObject root in Loop.objects.Where(go => go.transformRef.parentRef == null).ToArray()) AddScreenLines(root, lines);
            return lines;
        }

        private static void AddScreenLines(GameObject go, List<string> lines)
        {
            if (go.destroyed || !go.activeInHierarchy) return;
            if (go.components.OfType<CanvasGroup>().Any(g => g.enabled && g.alpha <= 0f)) return;
            if (IsClickable(go))
                lines.Add("[button] " + go.name);
            foreach (InputField f in go.components.OfType<InputField>()) if (f.enabled) lines.Add("[input] " + go.name + ": " + OneLine(f.text));
            foreach (Text t in go.components.OfType<Text>())
                if (t.enabled && t.text.Length > 0 && t.color.a > 0f) lines.Add(go.name + ": " + OneLine(t.text));
            foreach (Transform child in go.transformRef.children.ToArray()) AddScreenLines(child.gameObject, lines);
        }

        private static string OneLine(string s) { return s.Replace("\r", "").Replace("\n", "\\n"); }

        private static bool IsClickable(GameObject go) { return !go.destroyed && go.activeInHierarchy && ClickHandlers(go).Any(); }

        private static IEnumerable<Component> ClickHandlers(GameObject go)
        {
            return go.components.Where(c => (c is IPointerClickHandler || c is IPointerDownHandler || c is IPointerUpHandler)
                                            && (!(c is Behaviour b) || b.isActiveAndEnabled));
        }
    }
}
