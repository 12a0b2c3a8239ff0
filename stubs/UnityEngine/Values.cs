// Stand-in for Unity's engine: value types and static services (Vector3, Color, Mathf, Time, Application, Screen, Debug).
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Clamp01(float v) => Math.Clamp(v, 0f, 1f);
    }

    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// Here time moves only when Host.Frame adds deltaTime, whereas Unity's tracks real frame
        /// time. realtimeSinceStartup does follow the wall clock.
        /// </summary>
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android }

    public static class Application
    {
        public static string version { get; set; } = "1.0";
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');
        /// <summary>
        /// This is one fixed folder under the system temp path, created on first use and shared by
        /// every run. Unity uses a separate location for each app.
        /// </summary>
        public static string persistentDataPath { get; set; } = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity-persistent")).FullName;
        public static bool runInBackground { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; } = -2;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger logger = new Logger();
        public static void Log(object message) { if (logger.logEnabled) Console.WriteLine(message); }
        public static void LogError(object message) { if (logger.logEnabled) Console.Error.WriteLine(message); }
    }
}
