// Stand-in for UnityEngine's Component, Behaviour and MonoBehaviour (the Unity engine isn't here): written from the game's calls.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, live;
        internal System.Reflection.MethodInfo[] msgs;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }

        internal virtual bool usesRect { get { return false; } }
        internal virtual void EngineFixedUpdate(float dt) { }
        internal virtual void EngineUpdate(float dt) { }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>(bool includeInactive = false) { return go.GetComponentInParent<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set { if (enabledValue == value) return; enabledValue = value; EngineHost.SyncOne(this); }
        }

        public bool isActiveAndEnabled { get { return live; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = Time.now + time, rate = repeatRate });
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this };
            co.stack.Push(routine);
            EngineHost.coroutines.Add(co);
            EngineHost.Step(co);
            return co;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in EngineHost.coroutines) if (ReferenceEquals(co.owner, this)) co.done = true;
        }
    }
}
