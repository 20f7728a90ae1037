// Stand-in for Unity's application services: paths, screenshot, screen, time, log.
using System;
using System.Diagnostics;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string persistentDataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "PersistentData"); }
        }

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        /// <summary>No renderer: writes a blank PNG of the screen's size.</summary>
        public static void CaptureScreenshot(string filename)
        {
            // Unity writes the file after the frame renders, but here it is written at once.
            File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed here, whereas Unity gives the current window's size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float timeScale = 1;

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }
}
