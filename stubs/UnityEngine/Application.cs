// Stand-in for the game engine's Application and Debug; not the engine itself.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Set by the start program from its build.</summary>
        public static string version { get; internal set; } = "1.0";

        public static string persistentDataPath { get; internal set; } = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH"))
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data")
            : Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");

        /// <summary>
        /// Always false in this stub, whereas Unity reports true when the game runs inside the
        /// editor.
        /// </summary>
        public static bool isEditor => false;

        public static int targetFrameRate { get; set; } = -1;

        public static event Action quitting;

        /// <summary>
        /// This stub only logs the address. Unity opens it with the system's default handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        internal static void RaiseQuitting()
        {
            quitting?.Invoke();
        }
    }

    /// <summary>Writes to standard output.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message ?? "Null");
        }

        internal static void LogException(Exception e)
        {
            string where = e.StackTrace?.Split('\n')[0].Trim();
            Console.WriteLine(e.GetType().Name + ": " + e.Message + (where == null ? "" : " (" + where + ")"));
        }
    }
}
