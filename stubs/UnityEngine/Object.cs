// Stand-in for UnityEngine.Object (the Unity engine isn't here): identity, Unity's null rule, Destroy, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal int id = ++lastId;
        internal bool destroyed;
        internal string objName = "";

        public string name
        {
            get { return NameOwner().objName; }
            set { NameOwner().objName = value; }
        }

        Object NameOwner()
        {
            var c = this as Component;
            return c != null && (object)c.go != null ? c.go : this;
        }

        public int GetInstanceID() { return id; }
        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null) return (object)b == null || b.destroyed;
            if ((object)b == null) return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj) EngineHost.destroys.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (go) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null, default(Quaternion)); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Clone(original, null, false, position, rotation); }

        public static T FindObjectOfType<T>() where T : Object { var a = FindObjectsOfType<T>(); return a.Length > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T[])FindObjectsOfType(typeof(T));
            var found = new List<T>();
            foreach (var c in EngineHost.comps) if (c is T t && !c.destroyed && c.go.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            if (!includeInactive) return FindObjectsOfType<T>();
            var found = new List<T>();
            foreach (var c in EngineHost.comps) if (c is T t && !c.destroyed) found.Add(t);
            return found.ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            if (type == typeof(GameObject))
                foreach (var go in EngineHost.objects) { if (go.activeInHierarchy) found.Add(go); }
            else
                foreach (var c in EngineHost.comps) { if (!c.destroyed && type.IsInstanceOfType(c) && c.go.activeInHierarchy) found.Add(c); }
            var arr = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
            return (Object[])arr;
        }

        static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion rot)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcRoot = original as GameObject ?? (original as Component)?.go;
            if ((object)srcRoot == null)
            {
                var o = (Object)original.MemberwiseClone();
                o.id = ++lastId;
                o.objName = original.objName + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneTree(srcRoot, map, pairs);
            root.objName = srcRoot.objName + "(Clone)";
            root.activeSelfValue = false;
            Transform t = root.transform, st = srcRoot.transform;
            t.ls = st.ls;
            if (parent != null) t.SetParent(parent, false);
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot; }
            else if (parent != null && !worldStays) { t.lp = st.lp; t.lr = st.lr; }
            else { t.position = st.position; t.rotation = st.rotation; }
            foreach (var p in pairs)
            {
                if (p.Key is Behaviour b) ((Behaviour)p.Value).enabledValue = b.enabledValue;
                foreach (var f in CloneFields(p.Key.GetType()))
                {
                    object v;
                    if (TryCopy(f.GetValue(p.Key), map, out v)) f.SetValue(p.Value, v);
                }
            }
            root.activeSelfValue = true;
            EngineHost.Sync(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.objName);
            go.activeSelfValue = false;
            if (src.transform is RectTransform) go.UseRect();
            go.tag = src.tag;
            go.layer = src.layer;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.go, map, pairs);
                cg.transform.SetParent(go.transform, false);
                cg.transform.lp = ch.lp; cg.transform.lr = ch.lr; cg.transform.ls = ch.ls;
            }
            go.activeSelfValue = src.activeSelfValue;
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> cloneFields = new Dictionary<Type, FieldInfo[]>();
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(RectTransform) };

        internal static FieldInfo[] CloneFields(Type type)
        {
            FieldInfo[] r;
            if (cloneFields.TryGetValue(type, out r)) return r;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !coreTypes.Contains(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)) list.Add(f);
            return cloneFields[type] = list.ToArray();
        }

        internal static bool PlainSerializable(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly;
        }

        static bool TryCopy(object v, Dictionary<object, object> map, out object r)
        {
            r = v;
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object o) { object m; if (map.TryGetValue(o, out m)) r = m; return true; }
            if (map.TryGetValue(v, out r)) return true;
            var type = v.GetType();
            object e;
            if (v is Array a && a.Rank == 1)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                map[v] = r = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(TryCopy(a.GetValue(i), map, out e) ? e : a.GetValue(i), i);
                return true;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(List<>) || type.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                map[v] = r = Activator.CreateInstance(type);
                if (v is IList src) foreach (var x in src) ((IList)r).Add(TryCopy(x, map, out e) ? e : x);
                else foreach (DictionaryEntry d in (IDictionary)v) ((IDictionary)r)[TryCopy(d.Key, map, out e) ? e : d.Key] = TryCopy(d.Value, map, out e) ? e : d.Value;
                return true;
            }
            if (PlainSerializable(type))
            {
                map[v] = r = RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        var x = f.GetValue(v);
                        f.SetValue(r, TryCopy(x, map, out e) ? e : x);
                    }
                return true;
            }
            r = null;
            return false;
        }
    }
}
