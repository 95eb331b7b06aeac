// Stand-in for the Unity engine: UI components (UnityEngine.UI) and Canvas. They hold values; nothing is drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public sealed class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        public string text { get { return textValue; } set { textValue = value ?? ""; } }
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>Whether a user could use it now: interactable, enabled and active.</summary>
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Host side: a user's click; runs onClick only when the button is interactable and active.</summary>
        public void Click() { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool isOnValue;
        /// <summary>Setting a different value fires onValueChanged.</summary>
        public bool isOn
        {
            get { return isOnValue; }
            set { if (isOnValue == value) return; isOnValue = value; onValueChanged.Invoke(value); }
        }

        /// <summary>Host side: a user's click flips it when interactable and active.</summary>
        public void Click() { if (IsInteractable()) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float min = 0f, max = 1f, val = 0f;
        bool whole;

        public float minValue { get { return min; } set { if (min == value) return; min = value; Set(val); } }
        public float maxValue { get { return max; } set { if (max == value) return; max = value; Set(val); } }
        public bool wholeNumbers { get { return whole; } set { if (whole == value) return; whole = value; Set(val); } }
        /// <summary>Kept in minValue..maxValue (rounded if wholeNumbers); a change fires onValueChanged.</summary>
        public float value { get { return val; } set { Set(value); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(min, max) ? 0f : Mathf.InverseLerp(min, max, val); }
            set { this.value = Mathf.Lerp(min, max, value); }
        }

        void Set(float v)
        {
            float lo = Math.Min(min, max), hi = Math.Max(min, max);
            v = Mathf.Clamp(v, lo, hi);
            if (whole) v = Mathf.Round(v);
            if (val == v) return;
            val = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        string textValue = "";
        /// <summary>Setting a different text (also from code) fires onValueChanged.</summary>
        public string text
        {
            get { return textValue; }
            set { value = value ?? ""; if (textValue == value) return; textValue = value; onValueChanged.Invoke(value); }
        }

        /// <summary>Host side: a user types this text (replacing the old) and ends the edit, when interactable and active.</summary>
        public void Type(string t)
        {
            if (!IsInteractable()) return;
            text = t;
            onEndEdit.Invoke(text);
        }
    }
}
