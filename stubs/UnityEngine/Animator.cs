// Stand-in for UnityEngine's Animator (the Unity engine isn't here): written from the game's calls; clip events come from a table the scene builder fills.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        class Ev { public string parameter, message; public float delay; public bool repeat; public GameObject receiver; }
        struct Pending { public Ev ev; public double due; public bool fromBool; }

        public float speed { get; set; } = 1f;

        Dictionary<string, bool> bools;
        Dictionary<string, float> floats;
        Dictionary<int, float> weights;
        List<Ev> events;
        List<Pending> pending;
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

        void Schedule(string name, bool fromBool)
        {
            foreach (var ev in events)
                if (ev.parameter == name) pending.Add(new Pending { ev = ev, due = clock + ev.delay, fromBool = fromBool });
        }

        internal override void EngineUpdate(float dt)
        {
            Own();
            clock += dt * speed;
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
