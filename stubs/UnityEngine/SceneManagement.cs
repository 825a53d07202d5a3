// Stand-in for the Unity engine: SceneManager loading scenes that the host registers as builder actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static (int index, LoadSceneMode mode)? pending;
        static bool loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Host: names a scene (its build index is the order of registration) and the action that builds its objects.</summary>
        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.name == name);
            if (i >= 0) scenes[i] = (name, build);
            else scenes.Add((name, build));
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(scenes.FindIndex(s => s.name == sceneName), mode, sceneName);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(sceneBuildIndex, mode, sceneBuildIndex.ToString());

        /// <summary>Called from a frame or while a scene is being built, the load happens at the end of the (next) frame; called by the host between frames, at once.</summary>
        static void LoadScene(int index, LoadSceneMode mode, string label)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = (index, mode);
            if (!Engine.inStep && !loading) LoadPending();
        }

        internal static void LoadPending()
        {
            if (pending == null) return;
            var (index, mode) = pending.Value;
            pending = null;
            if (mode == LoadSceneMode.Single)
                foreach (GameObject go in Engine.objects.ToArray())
                    if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) Engine.DestroyGameObject(go);
            loading = true;
            try { scenes[index].build(); } finally { loading = false; }
            Engine.Broadcast("OnLevelWasLoaded", false, index);
            sceneLoaded?.Invoke(new Scene { name = scenes[index].name, buildIndex = index }, mode);
        }

        internal static void Reset()
        {
            pending = null;
            loading = false;
            sceneLoaded = null;
        }
    }
}
