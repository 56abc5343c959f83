// Stand-in for UnityEngine's Animator (the Unity engine isn't here): written from the game's calls; clip events, and the fields that a clip
// animates, come from tables the scene builder fills.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Ev { public string parameter, message; public float delay; public bool repeat; public GameObject receiver; }
        struct Pending { public Ev ev; public double due; public bool fromBool; }
        class Curve { public string parameter; public Component target; public FieldInfo field; public object value, before; public float length; public double until; }

        public float speed { get; set; } = 1f;

        Dictionary<string, bool> bools;
        Dictionary<string, float> floats;
        Dictionary<int, float> weights;
        List<Ev> events;
        List<Pending> pending;
        List<Curve> curves;
        double clock;
        int owner;

        // A clone (Instantiate) gets fresh parameters and the template's event table, as a new Animator on the same controller would.
        void Own()
        {
            int id = GetInstanceID();
            if (owner == id && bools != null) return;
            owner = id;
            bools = new Dictionary<string, bool>();
            floats = new Dictionary<string, float>();
            weights = new Dictionary<int, float>();
            events = events == null ? new List<Ev>() : new List<Ev>(events);
            pending = new List<Pending>();
            curves = curves == null ? new List<Curve>() : new List<Curve>(curves);
            clock = 0;
        }

        public bool GetBool(string name) { Own(); return bools.TryGetValue(name, out bool v) && v; }
        public float GetFloat(string name) { Own(); return floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetFloat(string name, float value) { bool old = On(name); floats[name] = value; Changed(name, old); }
        public float GetLayerWeight(int layerIndex) { Own(); return weights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { Own(); weights[layerIndex] = weight; }

        public void SetBool(string name, bool value) { bool old = On(name); bools[name] = value; Changed(name, old); }

        // A bool turned true, or a float risen above 0 (a blend tree's moving clip), starts its clips' events; false or 0 stops them.
        bool On(string name) { return GetBool(name) || GetFloat(name) > 0f; }

        void Changed(string name, bool old)
        {
            if (On(name) && !old) Schedule(name, true);
            if (!On(name)) pending.RemoveAll(p => p.fromBool && p.ev.parameter == name);
        }

        public void SetTrigger(string name) { Own(); bools[name] = true; Schedule(name, false); }
        public void ResetTrigger(string name) { Own(); bools[name] = false; }

        // Setting bool `parameter` true (from false), or trigger `parameter`, sends `message` to this GameObject (or to `receiver`,
        // for a rig whose clip events reach another object) after `delay` seconds of animator time; with repeat, again every
        // `delay` while the bool stays true (a looping clip).
        public void AddEvent(string parameter, string message, float delay, bool repeat = false, GameObject receiver = null)
        {
            Own();
            events.Add(new Ev { parameter = parameter, message = message, delay = delay, repeat = repeat, receiver = receiver });
        }

        // The clip that bool or trigger `parameter` plays holds `target`'s `field` at `value` for `length` seconds of animator time;
        // then the field is back at the value it had before the clip (write defaults).
        public void AddCurve(string parameter, Component target, string field, object value, float length)
        {
            Own();
            curves.Add(new Curve { parameter = parameter, target = target, field = target.GetType().GetField(field), value = value, length = length });
        }

        void Schedule(string name, bool fromBool)
        {
            foreach (var ev in events)
                if (ev.parameter == name) pending.Add(new Pending { ev = ev, due = clock + ev.delay, fromBool = fromBool });
            Hold(name);
        }

        void Hold(string name)
        {
            foreach (var c in curves.Where(c => c.parameter == name))
            {
                if (c.before == null) c.before = c.field.GetValue(c.target);
                c.until = clock + c.length;
                c.field.SetValue(c.target, c.value);
            }
        }

        void Release()
        {
            foreach (var c in curves.Where(c => c.before != null && c.until <= clock + 1e-6))
            {
                c.field.SetValue(c.target, c.before);
                c.before = null;
            }
        }

        internal override void EngineUpdate(float dt)
        {
            Own();
            clock += dt * speed;
            Release();
            if (!pending.Exists(p => p.due <= clock + 1e-6)) return;
            var due = pending.Where(p => p.due <= clock + 1e-6).OrderBy(p => p.due).ToList();
            pending.RemoveAll(p => p.due <= clock + 1e-6);
            foreach (var p in due)
            {
                if (p.fromBool && !On(p.ev.parameter)) continue;
                if (p.fromBool && p.ev.repeat) pending.Add(new Pending { ev = p.ev, due = p.due + Mathf.Max(p.ev.delay, 0.01f), fromBool = true });
                if (this == null || !isActiveAndEnabled) return;
                (p.ev.receiver ?? gameObject).SendMessage(p.ev.message);
            }
        }
    }
}
