// Stand-in for FairyGUI: a small working replacement, only the calls this game makes; the host fills the package.
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void EventCallback0();

    public class EventListener
    {
        readonly List<EventCallback0> callbacks = new List<EventCallback0>();

        public void Add(EventCallback0 callback) { callbacks.Add(callback); }

        // The host's click.
        public void Call()
        {
            foreach (var callback in callbacks.ToArray()) callback();
        }
    }

    public class GObject
    {
        public string name;
        public bool visible = true;
        public EventListener onClick = new EventListener();

        public GButton asButton => this as GButton;
        public GTextField asTextField => this as GTextField;
    }

    public class GComponent : GObject
    {
        readonly List<GObject> children = new List<GObject>();

        public GObject AddChild(GObject child) { children.Add(child); return child; }

        public GObject GetChild(string name) => children.Find(c => c.name == name);
    }

    public class GButton : GComponent { }

    public class GTextField : GObject
    {
        public string text;
    }

    public class UIPanel : UnityEngine.MonoBehaviour
    {
        public GComponent ui = new GComponent();
    }
}
