// Stand-in for UnityEngine's yield instructions, coroutine handles and inspector attributes (the Unity engine isn't here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;
        internal double waitUntil;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }
}
