// Stand-in for the Unity engine: audio clips, sources and the listener; nothing is heard, what is played is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public sealed class AudioSource : Behaviour
    {
        /// <summary>Every clip played by any source since the last Engine.Reset, in order.</summary>
        public static readonly List<AudioClip> Played = new List<AudioClip>();

        static AudioSource()
        {
            Engine.Resetting += Played.Clear;
        }

        float startTime;
        bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }

        /// <summary>True from Play until the clip has run out (or Stop); a looping clip plays on.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            startTime = Time.time;
            Played.Add(clip);
        }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) Played.Add(clip);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null) Played.Add(clip);
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
