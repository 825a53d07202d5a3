// Stand-in for the Unity engine: Application (version, product name, recorded OpenURL, Quit).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isMobilePlatform => false;
        public static string version { get; set; } = "1.0.0";
        public static string productName { get; set; } = "Game";

        /// <summary>The URLs passed to OpenURL, in order.</summary>
        public static List<string> OpenedUrls { get; } = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }

        /// <summary>Sends OnApplicationQuit to the active behaviours and ends the loop (Engine.IsRunning false).</summary>
        public static void Quit()
        {
            if (!Engine.IsRunning) return;
            Engine.Broadcast("OnApplicationQuit", false);
            Engine.IsRunning = false;
        }

    }
}
