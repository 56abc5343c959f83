// Stand-in for the Unity engine's player loop (the Unity engine isn't here): the frame loop and the host's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public static Action<string> sceneBuilder;
        public static bool quitRequested;
        public static string sceneName;
        public static readonly List<Exception> errors = new List<Exception>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> comps = new List<Component>();
        internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public double due;
            public float rate;
            public bool dead;
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.par == null) Kill(go);
            objects.Clear(); comps.Clear(); destroys.Clear(); invokes.Clear(); coroutines.Clear();
            pendingScene = null; pendingOp = null; sceneName = null; quitRequested = false;
            Time.Reset();
            Input.Clear();
            Application.platform = RuntimePlatform.Android;
            QualitySettings.EngineReset();
            Social.Reset();
            errors.Clear();
        }

        public static void LoadScene(string name)
        {
            foreach (var go in objects.ToArray()) if (go.transform.par == null && !go.keep) Kill(go);
            Compact();
            sceneName = name;
            if (sceneBuilder != null) sceneBuilder(name);
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < n && !quitRequested; i++) Frame();
        }

        public static void Quit()
        {
            foreach (var c in comps.ToArray())
                if (c is MonoBehaviour && !c.destroyed && c.go.activeInHierarchy) Call(c, Msg.OnApplicationQuit);
            quitRequested = true;
        }

        public static void Frame()
        {
            KillDue();
            if (pendingScene != null)
            {
                string n = pendingScene;
                var op = pendingOp;
                pendingScene = null; pendingOp = null;
                LoadScene(n);
                if (op != null) op.isDone = true;
            }
            Time.Advance();
            for (int i = 0; i < comps.Count; i++)
            {
                var mb = comps[i] as MonoBehaviour;
                if (mb == null || mb.started || !mb.live) continue;
                mb.started = true;
                if (Call(mb, Msg.Start) is IEnumerator e) mb.StartCoroutine(e);
            }
            Time.fixedAccum += Time.deltaTime;
            for (int steps = 0; steps < 100 && Time.fixedAccum >= Time.fixedStep - 1e-7; steps++)
            {
                float fdt = Time.fixedStep;
                Time.fixedAccum -= fdt;
                Time.fixedNow += fdt;
                Time.inFixed = true;
                Each(Msg.FixedUpdate);
                Builtins(true, fdt);
                try { Physics.EngineFixedStep(); } catch (Exception ex) { Error(ex); }
                Time.inFixed = false;
            }
            if (Time.fixedAccum > Time.fixedStep) Time.fixedAccum = 0;
            Each(Msg.Update);
            RunInvokes();
            RunCoroutines();
            Builtins(false, Time.deltaTime);
            Each(Msg.LateUpdate);
            KillDue();
            Compact();
            Input.EndFrame();
        }

        // Also first in a frame: a Destroy asked for between frames (by a touch) is done before the next scene or Start, as in Unity.
        static void KillDue()
        {
            var due = destroys.FindAll(d => d.Value <= Time.now + 1e-6);
            destroys.RemoveAll(d => d.Value <= Time.now + 1e-6);
            foreach (var d in due) Kill(d.Key);
        }

        static void Each(Msg message)
        {
            int n = comps.Count;
            for (int i = 0; i < n; i++)
                if (comps[i] is MonoBehaviour mb && mb.live && mb.started && !mb.destroyed) Call(mb, message);
        }

        static void Builtins(bool fixedStep, float dt)
        {
            int n = comps.Count;
            for (int i = 0; i < n; i++)
            {
                var c = comps[i];
                if (c is MonoBehaviour || !c.live || c.destroyed) continue;
                try { if (fixedStep) c.EngineFixedUpdate(dt); else c.EngineUpdate(dt); }
                catch (Exception ex) { Error(ex); }
            }
        }

        static void Compact()
        {
            comps.RemoveAll(c => c.destroyed);
            objects.RemoveAll(g => g.destroyed);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToArray())
            {
                if (inv.dead || inv.due > Time.now + 1e-6) continue;
                if (!inv.owner) { inv.dead = true; continue; }
                if (inv.rate < 0) inv.dead = true;
                else inv.due += inv.rate;
                if (!inv.owner.go.activeInHierarchy) continue;
                var m = Method(inv.owner.GetType(), inv.name, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Call(inv.owner, m, null);
            }
            invokes.RemoveAll(i => i.dead);
        }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
                if (Time.frameCount < co.resumeFrame || Time.now < co.waitUntil - 1e-6) continue;
                Step(co);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void Step(Coroutine co)
        {
            co.waitUntil = 0;
            co.resumeFrame = Time.frameCount + 1;
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Error(e); co.done = true; return; }
                if (!more) { co.stack.Pop(); continue; }
                switch (top.Current)
                {
                    case IEnumerator e: co.stack.Push(e); continue;
                    case WaitForSeconds w: co.waitUntil = Time.now + w.seconds; return;
                    default: return;
                }
            }
        }

        internal static void Sync(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var c in go.comps.ToArray()) SyncOne(c);
            foreach (var ch in go.transform.children.ToArray()) Sync(ch.go);
        }

        internal static void SyncOne(Component c)
        {
            if (c.destroyed) return;
            var go = c.go;
            if (!c.awoken && go.activeInHierarchy)
            {
                c.awoken = true;
                if (c is MonoBehaviour) Call(c, Msg.Awake);
            }
            var b = c as Behaviour;
            bool want = !c.destroyed && go.activeInHierarchy && (b == null || b.enabledValue);
            if (want == c.live) return;
            c.live = want;
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (!want && !go.activeInHierarchy) mb.StopAllCoroutines();
            Call(c, want ? Msg.OnEnable : Msg.OnDisable);
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            var go = o as GameObject;
            if (o is Transform) { Debug.LogError("Can't destroy Transform component of '" + o.name + "'."); return; }
            if (o is Component comp)
            {
                Disable(comp);
                if (comp.awoken && comp is MonoBehaviour) Call(comp, Msg.OnDestroy);
                comp.go.comps.RemoveAt(comp.go.comps.FindIndex(x => ReferenceEquals(x, comp)));
                comp.destroyed = true;
                return;
            }
            if (go == null) { o.destroyed = true; return; }
            var all = new List<GameObject>();
            go.Subtree(all, true);
            foreach (var g in all) foreach (var c in g.comps.ToArray()) Disable(c);
            foreach (var g in all) foreach (var c in g.comps.ToArray()) if (c.awoken && c is MonoBehaviour && !c.destroyed) Call(c, Msg.OnDestroy);
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.comps) c.destroyed = true;
            }
            var p = go.transform.par;
            if (p != null) p.children.RemoveAt(p.children.FindIndex(x => ReferenceEquals(x, go.transform)));
            go.transform.par = null;
        }

        static void Disable(Component c)
        {
            if (!c.live) return;
            c.live = false;
            if (c is MonoBehaviour) Call(c, Msg.OnDisable);
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Method(Type type, string name, int argc)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name, argc), out m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
            return methods[(type, name, argc)] = m;
        }

        internal enum Msg { Awake, OnEnable, OnDisable, Start, FixedUpdate, Update, LateUpdate, OnDestroy, OnApplicationQuit }
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        internal static MethodInfo[] Messages(Type type)
        {
            MethodInfo[] r;
            if (!typeof(MonoBehaviour).IsAssignableFrom(type)) return null;
            if (messages.TryGetValue(type, out r)) return r;
            var names = Enum.GetNames(typeof(Msg));
            r = new MethodInfo[names.Length];
            for (int i = 0; i < names.Length; i++) r[i] = Method(type, names[i], 0);
            return messages[type] = r;
        }

        internal static object Call(Component c, Msg message)
        {
            var m = c.msgs == null ? null : c.msgs[(int)message];
            return m == null ? null : Call(c, m, null);
        }

        internal static object Call(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { Error(e.InnerException); }
            return null;
        }

        internal static void Error(Exception e)
        {
            if (errors.Count < 1000) errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }
}
