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

    public abstract class UnityEventBase { }

    /// Listeners are called in the order they were added; an exception reaches the caller.
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in calls.ToArray()) a(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool value = true;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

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

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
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

        public float preferredHeight => (text ?? "").Split('\n').Length * fontSize * 1.2f;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }

        /// The rect takes the sprite's size.
        public void SetNativeSize()
        {
            if (!(sprite is null) && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public bool vertical { get; set; } = true;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class RectOffset
    {
        public int top { get; set; }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class Outline : UIBehaviour { }

    /// Sizes from what the objects hold: a Text's text; children stacked top to bottom (width: the widest,
    /// height: the sum of their rects); otherwise the rect's own size.
    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            if (rect is null) return 0;
            Text[] t = rect.gameObject.GetComponents<Text>();
            if (t.Length > 0) return axis == 0 ? t[0].preferredWidth : t[0].preferredHeight;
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

        /// A Text has no minimum; otherwise as the preferred size.
        public static float GetMinSize(RectTransform rect, int axis)
        {
            if (rect is null || rect.gameObject.GetComponents<Text>().Length > 0) return 0;
            return GetPreferredSize(rect, axis);
        }
    }

    public static class LayoutRebuilder
    {
        /// A ContentSizeFitter on the rect sets its size along the fitted axes.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot is null) return;
            ContentSizeFitter[] f = layoutRoot.gameObject.GetComponents<ContentSizeFitter>();
            if (f.Length == 0) return;
            Vector2 s = layoutRoot.sizeDelta;
            if (f[0].horizontalFit != ContentSizeFitter.FitMode.Unconstrained)
                s.x = f[0].horizontalFit == ContentSizeFitter.FitMode.MinSize ? LayoutUtility.GetMinSize(layoutRoot, 0) : LayoutUtility.GetPreferredSize(layoutRoot, 0);
            if (f[0].verticalFit != ContentSizeFitter.FitMode.Unconstrained)
                s.y = f[0].verticalFit == ContentSizeFitter.FitMode.MinSize ? LayoutUtility.GetMinSize(layoutRoot, 1) : LayoutUtility.GetPreferredSize(layoutRoot, 1);
            layoutRoot.sizeDelta = s;
        }
    }
}
