// Stand-in for the Unity engine (UnityEngine): renderers, materials, particles, audio, sprites, curves and events,
// written for this project. Nothing is drawn; played sounds are printed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Material() { }
        public Material(Material source) { name = source.name; mainTextureOffset = source.mainTextureOffset; }
    }

    public class Renderer : Behaviour
    {
        [SerializeField] Material sharedMaterialValue;
        bool ownMaterial;
        public int sortingOrder;

        public Material sharedMaterial { get { return sharedMaterialValue; } set { sharedMaterialValue = value; } }

        // Reading it gives the renderer its own copy, as Unity does.
        public Material material
        {
            get
            {
                if (!ownMaterial && sharedMaterialValue != null) sharedMaterialValue = new Material(sharedMaterialValue);
                ownMaterial = true;
                return sharedMaterialValue;
            }
            set { sharedMaterialValue = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    // Steps its time while active; Simulate steps it by hand.
    public class ParticleSystem : MonoBehaviour
    {
        public float duration = 1f;
        public float time;

        void Update() { time += Time.deltaTime; }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            if (restart) time = 0;
            time += t;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // A WAV file's length from its header; a file without one lasts 0 seconds.
        internal static AudioClip FromFile(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            var clip = new AudioClip { name = Path.GetFileNameWithoutExtension(path) };
            if (b.Length >= 44 && BitConverter.ToInt32(b, 28) > 0) clip.length = BitConverter.ToInt32(b, 40) / (float)BitConverter.ToInt32(b, 28);
            return clip;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        /// <summary>
        /// Here only Play sets this and only Stop clears it, so it stays true after a clip has run
        /// out. Unity's turns false once a non-looping clip ends.
        /// </summary>
        public bool isPlaying { get; private set; }

        void Print(AudioClip played, float scale)
        {
            Console.WriteLine("[sound] " + played.name + " volume " + (mute ? 0 : volume * scale * AudioListener.volume));
        }

        public void Play() { isPlaying = true; Print(clip, 1); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1); }
        public void PlayOneShot(AudioClip oneShot, float volumeScale) { Print(oneShot, volumeScale); }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // Linear between keys, clamped outside them.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}
