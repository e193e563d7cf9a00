// A stand-in for the Unity engine, not Unity's code: the UI components that src/ calls. Nothing is drawn.
using System;

namespace UnityEngine.UI;

public class Graphic : Behaviour { }

public class Text : Graphic { public string text = ""; }

public class Toggle : Behaviour
{
    public class ToggleEvent
    {
        Action<bool> calls;
        public void AddListener(Action<bool> call) => calls += call;
        internal void Invoke(bool value) => calls?.Invoke(value);
    }

    public ToggleEvent onValueChanged = new ToggleEvent();
    public Graphic targetGraphic;
    bool on;

    /// <summary>Setting a new value calls the onValueChanged listeners with it.</summary>
    public bool isOn
    {
        get => on;
        set
        {
            if (on == value) return;
            on = value;
            onValueChanged.Invoke(value);
        }
    }
}
