// Stand-in for the QuickPool pooling library: spawns copies, despawns by deactivating, records one-shot sounds.
using System.Collections.Generic;
using UnityEngine;

namespace QuickPool
{
    public static class PoolsManager
    {
        /// <summary>Stand-in record: the sounds played (clip, position).</summary>
        public static readonly List<KeyValuePair<AudioClip, Vector3>> PlayedSounds = new List<KeyValuePair<AudioClip, Vector3>>();

        static PoolsManager() { Engine.Resetting += () => PlayedSounds.Clear(); }

        public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot, Transform parent = null)
        {
            GameObject go = Object.Instantiate(prefab, pos, rot);
            if (parent != null)
                go.transform.SetParent(parent);
            go.SetActive(true);
            return go;
        }

        public static void Despawn(GameObject target)
        {
            target.SetActive(false);
        }

        /// <summary>Plays the clip once at pos (the stand-in only records it).</summary>
        public static void PlaySound(AudioClip clip, Vector3 pos, Transform parent = null, float volume = -1f)
        {
            PlayedSounds.Add(new KeyValuePair<AudioClip, Vector3>(clip, pos));
        }
    }
}
