// Stands in for the Unity engine's UnityEngine.Events (UnityEvent, UnityAction) and UnityEngine.UI (Button, Toggle,
// Text, Image, ScrollRect, layout helpers). Nothing is drawn; values are kept and layout is computed from them.
// A plain stand-in written for the game's scripts; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// Listeners are called in the order they were added; an exception reaches the caller.
    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool value = true;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        /// Setting a different value raises onValueChanged.
        public bool isOn
        {
            get { return value; }
            set
            {
                if (this.value == value) return;
                this.value = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        public Color color { get; set; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;

        /// About half the font size per character of the longest line.
        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in (text ?? "").Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * fontSize * 0.5f;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; }

        /// The rect takes the sprite's size.
        public void SetNativeSize()
        {
            if (!(sprite is null) && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public bool vertical { get; set; }
    }

    /// No scene sets a fitter to fit: both axes stay unconstrained.
    public class ContentSizeFitter : MonoBehaviour
    {
        public enum FitMode { Unconstrained, MinSize }

        public FitMode horizontalFit { get; }
        public FitMode verticalFit { get; }
    }

    public class RectOffset
    {
        public int top { get; set; }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; } = new RectOffset();
    }

    public class Outline : MonoBehaviour { }

    /// Sizes from what the objects hold: children stacked top to bottom (width: the widest, height: the sum
    /// of their rects); otherwise the rect's own size.
    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            float sum = 0, widest = 0;
            bool any = false;
            foreach (Transform k in rect)
            {
                if (!k.gameObject.activeSelf) continue;
                Vector2 size = k is RectTransform r ? r.sizeDelta : new Vector2(0, 0);
                any = true;
                sum += size.y * k.localScale.y;
                widest = Math.Max(widest, size.x * k.localScale.x);
            }
            if (!any) return axis == 0 ? rect.sizeDelta.x : rect.sizeDelta.y;
            return axis == 0 ? widest : sum;
        }

        /// As the preferred size.
        public static float GetMinSize(RectTransform rect, int axis) => GetPreferredSize(rect, axis);
    }

    public static class LayoutRebuilder
    {
        /// No fitter is set to fit (see ContentSizeFitter): there is nothing to resize.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
