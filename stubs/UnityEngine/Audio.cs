// Stand-in for the Unity engine (UnityEngine): audio clips, sources and the listener; they keep what plays, at what volume and for how long, and make no sound.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip() { }
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public int channels { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
        {
            AudioClip c = new AudioClip { samples = lengthSamples, channels = channels, frequency = frequency };
            c.name = name;
            return c;
        }
    }

    public class AudioSource : Behaviour
    {
        readonly List<KeyValuePair<AudioClip, float>> mOneShots = new List<KeyValuePair<AudioClip, float>>();
        bool mPlaying;
        public AudioClip clip { get; set; }
        float mVolume = 1f;
        public float volume { get { return mVolume; } set { mVolume = value; } }
        float mPitch = 1f;
        public float pitch { get { return mPitch; } set { mPitch = value; } }
        public bool loop { get; set; }
        public float time { get; set; }
        // True while the clip or a one-shot sounds.
        public bool isPlaying { get { return mPlaying || mOneShots.Count > 0; } }
        public void Play() { if (clip == null) return; time = 0f; mPlaying = true; }
        public void Stop() { mPlaying = false; time = 0f; mOneShots.Clear(); }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        // A one-shot sounds for its clip's length, beside the main clip.
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) mOneShots.Add(new KeyValuePair<AudioClip, float>(clip, 0f)); }
        // Plays the clip on a new object at the position, destroyed once the clip has sounded.
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }

        void Update()
        {
            float dt = Time.deltaTime * Math.Abs(pitch);
            if (mPlaying)
            {
                time += dt;
                if (clip == null) mPlaying = false;
                else if (time >= clip.length)
                {
                    if (loop && clip.length > 0f) time %= clip.length;
                    else { mPlaying = false; time = 0f; }
                }
            }
            for (int i = 0; i < mOneShots.Count; i++)
            {
                float t = mOneShots[i].Value + dt;
                if (t >= mOneShots[i].Key.length) mOneShots.RemoveAt(i--);
                else mOneShots[i] = new KeyValuePair<AudioClip, float>(mOneShots[i].Key, t);
            }
        }
    }

    public class AudioListener : Behaviour { }
}
