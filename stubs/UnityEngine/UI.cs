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
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (UnityAction a in calls.ToArray()) a();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void RemoveAllListeners() => calls.Clear();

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
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }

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
        public bool horizontal { get; set; } = true;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
    }

    public class RectOffset
    {
        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
    }

    public static class LayoutUtility
    {
        /// A Text's preferred size, otherwise the rect's own size.
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            if (rect is null) return 0;
            Text t = rect.gameObject.GetComponents<Text>().Length > 0 ? rect.gameObject.GetComponents<Text>()[0] : null;
            if (!(t is null)) return axis == 0 ? t.preferredWidth : t.preferredHeight;
            return axis == 0 ? rect.sizeDelta.x : rect.sizeDelta.y;
        }

        /// A Text has no minimum; otherwise the rect's own size.
        public static float GetMinSize(RectTransform rect, int axis)
        {
            if (rect is null) return 0;
            if (rect.gameObject.GetComponents<Text>().Length > 0) return 0;
            return axis == 0 ? rect.sizeDelta.x : rect.sizeDelta.y;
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
