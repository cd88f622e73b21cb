// Stand-in for Unity's UI, events and TextMesh Pro (not Unity itself): text that is shown as a
// console line when set on an active object, input fields, sliders and buttons.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                if (call != null) Engine.Guard(() => call());
        }
    }
}

namespace UnityEngine.UI
{
    public static class Screen
    {
        /// <summary>Prints a line for text set on an active object.</summary>
        public static void Show(Component source, string text)
        {
            if (source.gameObject.activeInHierarchy) Console.WriteLine($"[{source.gameObject.name}] {text}");
        }
    }

    public class Text : Behaviour
    {
        string value = "";
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                Screen.Show(this, value);
            }
        }
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        /// <summary>The label the screen shows: the child Text, else the object's name.</summary>
        public string Label => GetComponentInChildren<Text>()?.text is string label && label.Length > 0 ? label : gameObject.name;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        string value = "";
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                UnityEngine.UI.Screen.Show(this, value);
            }
        }
    }
}

namespace Unity.Collections
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ReadOnlyAttribute : Attribute { }
}

namespace NaughtyAttributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class DropdownAttribute : Attribute
    {
        public DropdownAttribute(string valuesName) { }
    }

    public class DropdownList<T> : List<KeyValuePair<string, T>>
    {
        public void Add(string displayName, T value) => Add(new KeyValuePair<string, T>(displayName, value));
    }
}
