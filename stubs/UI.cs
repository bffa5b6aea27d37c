// Stand-in for Unity's UI and events, written from what the game's scripts call. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) => listeners.Add(call);
        public void Invoke(T arg) => listeners.ForEach(l => l(arg));
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
    }

    public class Image : Behaviour
    {
        public float fillAmount = 1f;
    }

    public class Text : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        float current;
        public readonly Events.UnityEvent<float> onValueChanged = new Events.UnityEvent<float>();

        /// <summary>A change calls the listeners.</summary>
        public float value
        {
            get => current;
            set
            {
                if (value != current)
                {
                    current = value;
                    onValueChanged.Invoke(value);
                }
            }
        }
    }
}
