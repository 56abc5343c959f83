// Stand-in for UnityEngine's Time (the Unity engine isn't here): 1/60 s of unscaled time per frame, scaled by timeScale.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal const float frameStep = 1f / 60f;
        internal static double scaled, unscaled, fixedNow, fixedAccum;
        internal static float delta, unscaledDelta, scale = 1f;
        internal static bool inFixed;

        internal static double now { get { return inFixed ? fixedNow : scaled; } }
        internal static float fixedStep { get { return Math.Max(fixedDeltaTime, 0.0001f); } }

        public static float time { get { return (float)now; } }
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : delta; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            unscaledDelta = frameStep;
            unscaled += frameStep;
            delta = frameStep * scale;
            scaled += delta;
        }

        internal static void Reset()
        {
            scaled = unscaled = fixedNow = fixedAccum = 0;
            delta = unscaledDelta = 0;
            scale = 1f;
            inFixed = false;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }
}
