// Stand-in for Unity's plain data components: camera, audio, particles, renderers, UI graphics (UnityEngine, .UI, .Audio), written for this project's calls.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Data-only versions of the camera, audio, particle, renderer, mixer and UI graphic
    /// components. They keep the fields and timers the project's scripts read, without drawing or
    /// playing sound.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1, pitch = 1;
        bool playing;
        float startedAt;

        public void Play()
        {
            playing = clip != null;
            startedAt = Time.realtimeSinceStartup;
        }
        public void Stop() => playing = false;
        /// <summary>True until the clip's length has run in real time; always while looping.</summary>
        public bool isPlaying => playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length);
    }

    public class Shader : Object { }

    public class ParticleSystem : Component
    {
        public float time;
        bool playing;
        internal List<Burst> bursts = new List<Burst>();

        /// <summary>
        /// No particles are emitted; only the play flag and time are kept.
        /// </summary>
        public void Play() { playing = true; time = 0; }
        public void Stop() => playing = false;
        public bool isPlaying => playing;
        public EmissionModule emission => new EmissionModule(this);
        internal override void EngineTick() { if (playing) time += Time.deltaTime; }

        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public int burstCount => system.bursts.Count;
            public void SetBurst(int index, Burst burst)
            {
                while (system.bursts.Count <= index) system.bursts.Add(new Burst());
                system.bursts[index] = burst;
            }
            public Burst GetBurst(int index) => system.bursts[index];
        }

        public struct Burst
        {
            public float time;
            public MinMaxCurve count;
        }

        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        internal override bool Enabled => enabled;
    }

    public class SpriteRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public float startWidth = 1, endWidth = 1;
        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }
        public void SetPositions(Vector3[] points) { for (int i = 0; i < points.Length && i < positions.Length; i++) positions[i] = points[i]; }
        public void SetPosition(int index, Vector3 point) => positions[index] = point;
        public Vector3 GetPosition(int index) => positions[index];
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Every name is accepted with true here, whereas Unity returns false for a parameter the
        /// mixer doesn't expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => transform as RectTransform ?? (RectTransform)Engine.ReplaceTransform(gameObject, new RectTransform());
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1;
        /// <summary>Kept within 0..1.</summary>
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Selectable : UIBehaviour { }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        float current;
        /// <summary>Kept within minValue..maxValue.</summary>
        public float value { get => current; set => current = Mathf.Clamp(value, minValue, maxValue); }
    }
}
