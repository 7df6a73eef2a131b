// Stand-in for UnityEngine's Time (plain, in-process): game time advanced by EngineLoop, 1/60 s of unscaled time per
// frame, scaled by timeScale; fixed steps of fixedDeltaTime (0.02) catch up with it. Inside FixedUpdate, deltaTime and
// time give the fixed step's values, as in Unity. Real time is the unscaled frame time, so runs are repeatable.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedTime, s_LevelLoad;
        internal static float s_Delta, s_UnscaledDelta;
        internal static bool s_InFixed;
        internal static int s_Frame, s_FixedSteps;
        static float s_TimeScale = 1f;

        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
        public static float timeSinceLevelLoad { get { return (float)((s_InFixed ? s_FixedTime : s_Time) - s_LevelLoad); } }
        public static int frameCount { get { return s_Frame; } }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = Math.Max(0f, Math.Min(100f, value)); }
        }

        internal static void BeginFrame(float unscaledDt)
        {
            s_Frame++;
            s_UnscaledDelta = unscaledDt;
            s_Unscaled += unscaledDt;
            s_Delta = unscaledDt * s_TimeScale;
            s_Time += s_Delta;
        }

        // Starts the next fixed step if one is due; EndFixed closes it.
        internal static bool BeginFixed()
        {
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1e-9) return false;
            s_FixedTime += fixedDeltaTime;
            s_FixedSteps++;
            s_InFixed = true;
            return true;
        }

        internal static void EndFixed() { s_InFixed = false; }

        internal static void Reset()
        {
            s_Time = s_Unscaled = s_FixedTime = s_LevelLoad = 0;
            s_Delta = s_UnscaledDelta = 0f;
            s_InFixed = false;
            s_Frame = s_FixedSteps = 0;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
