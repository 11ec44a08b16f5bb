// Stand-in for Unity's UI (UnityEngine.UI, TextMeshPro, UnityEngine.Events), not Unity itself:
// the components keep their values and fire their events as Unity's do; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase With(Func<Delegate, Delegate> remap)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(remap).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (UnityAction c in calls.ToList()) c(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in calls.ToList()) c(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        /// <summary>Setting a new value fires onValueChanged.</summary>
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Material material;
        public float fillAmount = 1;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public abstract class LayoutGroup : Behaviour { }
    public class VerticalLayoutGroup : LayoutGroup { }
}

namespace TMPro
{
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class TMP_Text : Behaviour
    {
        public string text = "";
        public Material fontSharedMaterial;
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_InputField : Selectable
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData { public string text; }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        /// <summary>Setting a new value (kept within the options) fires onValueChanged.</summary>
        public int value
        {
            get => current;
            set
            {
                if (value == current || options.Count == 0) return;
                current = Math.Clamp(value, 0, options.Count - 1);
                onValueChanged.Invoke(current);
            }
        }

        public void ClearOptions() { options.Clear(); current = 0; }
        public void AddOptions(List<string> names) => options.AddRange(names.Select(n => new OptionData { text = n }));
    }
}
