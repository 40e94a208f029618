// Stand-in for the Unity engine: Mathf and Random (seeded, so runs repeat).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = 3.14159274f;
        public const float Rad2Deg = 57.29578f;
        public const float Deg2Rad = 0.0174532924f;

        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int v) { return Math.Abs(v); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 0, and reseeded with 0 by Reset, so runs that make the same calls get the
        /// same numbers, unlike Unity, which seeds its generator differently on each start.
        /// </summary>
        static System.Random s_rand = new System.Random(0);

        internal static void Reset() { s_rand = new System.Random(0); }

        public static float value { get { return (float)s_rand.NextDouble(); } }

        // the float version may return max, the int version never does (as Unity's)
        public static float Range(float min, float max) { return min + (float)s_rand.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : s_rand.Next(min, max); }
    }
}
