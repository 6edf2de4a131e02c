// Stand-in for Unity's clock, input, console, application and scene manager: a plain replacement written from the scripts' calls. Not Unity.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
    }

    // Unity's player writes its log apart from the screen: here, to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        private static string dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath
        {
            get => Directory.CreateDirectory(dataPath).FullName;
            internal set => dataPath = value;
        }

        // Ends play; the process that hosts it goes on.
        public static bool isPlaying { get; internal set; } = true;
        public static void Quit() => isPlaying = false;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active;
        internal static int? pending;

        public static Scene GetActiveScene() => active;

        // Takes effect at the next frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
