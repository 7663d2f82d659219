// Stand-in for Unity's UI components and UnityEvents: values, change events and listeners as the
// scripts use them. Written for these scripts off Unity, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates Unity's UnityEvents and UI widgets: giving a Toggle, InputField, Dropdown or Slider
    /// a new value invokes its change event, whose listeners are called in the order they were
    /// added.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        List<Delegate> calls = new List<Delegate>();

        /// <summary>Host side: an entry set in the Inspector, a method on a component of the scene.</summary>
        public void AddPersistentListener(UnityAction call)
        {
            calls.Add(call);
        }

        protected void Add(Delegate call)
        {
            calls.Add(call);
        }

        protected void Remove(Delegate call)
        {
            calls.Remove(call);
        }

        protected void Call(params object[] args)
        {
            foreach (Delegate d in calls.ToArray())
            {
                try
                {
                    d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    EngineHost.LogException(e.InnerException);
                }
            }
        }

        /// <summary>Instantiate's copy: a listener on a component of the original calls the copy's.</summary>
        internal UnityEventBase CopyFor(Dictionary<Object, Object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target is Object o && map.TryGetValue(o, out Object mapped)
                ? Delegate.CreateDelegate(d.GetType(), mapped, d.Method)
                : d).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            Remove(call);
        }

        public void Invoke()
        {
            Call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            Call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Canvas : Behaviour
    {
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Selectable : MonoBehaviour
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

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        string content = "";
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get { return content; }
            set
            {
                value = value ?? "";
                if (content != value)
                {
                    content = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        int selected;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public class OptionData
        {
            public string text;
        }

        public int value
        {
            get { return selected; }
            set
            {
                value = Math.Max(0, Math.Min(value, options.Count - 1));
                if (selected != value)
                {
                    selected = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void ClearOptions()
        {
            options.Clear();
            selected = 0;
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData { text = t }));
        }
    }

    public class Slider : Selectable
    {
        float current;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get { return current; }
            set
            {
                // Unity's Slider has a settable minValue; here the lower bound is fixed at 0, so
                // values are clamped to 0..maxValue.
                value = Math.Max(0f, Math.Min(maxValue, wholeNumbers ? (float)Math.Round(value) : value));
                if (current != value)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
