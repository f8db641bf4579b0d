// Stand-in for Unity: audio keeps its state (playing, volume, mixer floats); nothing is heard.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    // A blank placeholder clip: a name and a length.
    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency > 0 ? (float)samples / frequency : 0;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };

        // Stand-in factory: a clip of the given length in seconds.
        public static AudioClip Create(string name, float lengthSeconds) => Create(name, (int)(lengthSeconds * 1000), 1, 1000, false);
    }

    // Plays for clip.length seconds of game time (Time.time) unless looping; checked when asked.
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1, m_Pitch = 1;
        [SerializeField] bool m_Loop, m_Mute;
        [System.NonSerialized] bool playing, paused;
        [System.NonSerialized] float startedAt, pausedAt;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool isPlaying => playing && !paused && m_Clip != null && (m_Loop || Time.time - startedAt < m_Clip.length);

        public float time
        {
            get { if (!playing || m_Clip == null) return 0; float t = (paused ? pausedAt : Time.time) - startedAt; return m_Loop && m_Clip.length > 0 ? t % m_Clip.length : Mathf.Min(t, m_Clip.length); }
            set { if (playing) startedAt = (paused ? pausedAt : Time.time) - value; }
        }

        public void Play()
        {
            if (m_Clip == null) return;
            playing = true; paused = false; startedAt = Time.time;
        }

        public void Stop() { playing = false; paused = false; }

        public void Pause() { if (isPlaying) { paused = true; pausedAt = Time.time; } }

        public void UnPause() { if (paused) { paused = false; startedAt += Time.time - pausedAt; } }

        // One-shots do not change clip or isPlaying.
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}

namespace UnityEngine.Audio
{
    // Exposed parameters as a dictionary of floats.
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
