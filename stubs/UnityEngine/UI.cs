// Stand-in for UnityEngine.UI and UnityEngine.Events (the Unity engine isn't here): widget values, clicks, typed text and their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var c in calls.ToArray()) c(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        internal override bool usesRect { get { return true; } }
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    selectedColor = new Color(0.96f, 0.96f, 0.96f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
                };
            }
        }
    }

    public class Selectable : Behaviour
    {
        Image img;
        internal override bool usesRect { get { return true; } }
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Image image { get { if (!img) img = GetComponent<Image>(); return img; } set { img = value; } }
        public virtual bool IsInteractable() { return interactable; }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public Text textComponent { get; set; }
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
        public string text { get { return textComponent.text; } set { textComponent.text = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        bool on;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        float min, max = 1f, val;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get { return min; } set { min = value; this.value = val; } }
        public float maxValue { get { return max; } set { max = value; this.value = val; } }

        public float value
        {
            get { return val; }
            set
            {
                float v = Math.Max(min, Math.Min(max, value));
                if (v == val) return;
                val = v;
                onValueChanged.Invoke(v);
            }
        }

    }
}
