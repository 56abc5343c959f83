// Stand-in for UnityEngine's GameObject (the Unity engine isn't here): written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfValue = true, keep;

        public Transform transform { get; private set; }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name)
        {
            objName = name;
            EngineHost.objects.Add(this);
            transform = new Transform();
            Attach(transform);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy { get { return !destroyed && activeSelfValue && (transform.par == null || transform.par.go.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value || destroyed) return;
            activeSelfValue = value;
            EngineHost.Sync(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            c.msgs = EngineHost.Messages(c.GetType());
            comps.Add(c);
            EngineHost.comps.Add(c);
        }

        internal void UseRect()
        {
            var old = transform;
            if (old is RectTransform) return;
            var r = new RectTransform { go = this, lp = old.lp, lr = old.lr, ls = old.ls, par = old.par };
            r.children.AddRange(old.children);
            foreach (var ch in r.children) ch.par = r;
            if (old.par != null) old.par.children[old.par.children.IndexOf(old)] = r;
            comps[comps.IndexOf(old)] = r;
            EngineHost.comps[EngineHost.comps.IndexOf(old)] = r;
            old.destroyed = true;
            transform = r;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return transform;
            if (type == typeof(RectTransform)) { UseRect(); return transform; }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c.usesRect) UseRect();
            FillSerialized(c, 0);
            EngineHost.SyncOne(c);
            return c;
        }

        static readonly Dictionary<Type, FieldInfo[]> serialized = new Dictionary<Type, FieldInfo[]>();

        static void FillSerialized(object o, int depth)
        {
            FieldInfo[] fields;
            var type = o.GetType();
            if (!serialized.TryGetValue(type, out fields))
            {
                var list = new List<FieldInfo>();
                foreach (var f in o is Component ? Object.CloneFields(type) : type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ft = f.FieldType;
                    bool listType = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                    bool plain = ft.IsClass && !ft.IsAbstract && PlainSerializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null;
                    if (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false) && (ft.IsArray || listType || plain)) list.Add(f);
                }
                serialized[type] = fields = list.ToArray();
            }
            foreach (var f in fields)
            {
                if (f.GetValue(o) != null) continue;
                var ft = f.FieldType;
                object v = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft);
                f.SetValue(o, v);
                if (!ft.IsArray && !ft.IsGenericType && depth < 7) FillSerialized(v, depth + 1);
            }
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps) if (c is T t) return t;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var r = new List<T>();
            foreach (var c in comps) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        internal void Subtree(List<GameObject> acc, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            acc.Add(this);
            foreach (var ch in transform.children) ch.go.Subtree(acc, includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var gos = new List<GameObject>();
            Subtree(gos, includeInactive);
            var r = new List<T>();
            foreach (var g in gos) foreach (var c in g.comps) if (c is T t) r.Add(t);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default(T);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.par)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (var c in t.go.comps) if (c is T r) return r;
            return default(T);
        }

        public void SendMessage(string methodName) { EngineSendMessage(this, methodName, null); }

        internal static void EngineSendMessage(GameObject go, string method, object arg)
        {
            if (!go || !go.activeInHierarchy) return;
            foreach (var c in go.comps.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                var m = EngineHost.Method(c.GetType(), method, 1);
                if (m != null && (arg == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                    EngineHost.Call(c, m, new[] { arg });
                else if ((m = EngineHost.Method(c.GetType(), method, 0)) != null)
                    EngineHost.Call(c, m, null);
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var r = new List<GameObject>();
            foreach (var go in EngineHost.objects) if (go.tag == tag && go.activeInHierarchy) r.Add(go);
            return r.ToArray();
        }
    }
}
