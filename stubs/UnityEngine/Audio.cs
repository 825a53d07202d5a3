// Stand-in for the Unity engine: audio clips, sources and the listener; nothing is heard, what is played is recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; the host sets it.</summary>
        public float length { get; set; }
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
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
