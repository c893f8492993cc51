// Stand-in for Unity's built-in components and assets (UnityEngine): Camera, Animator, Animation,
// AudioSource, renderers, materials, textures, particles and lights. Not Unity: nothing is drawn
// or heard; each keeps the state that the game's scripts read and write.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A plain orthographic camera that looks along +z; its rotation is not applied.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// New cameras are orthographic here, whereas a Unity camera is perspective by default. The
        /// screen conversions below assume orthographic either way.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        static (int version, Camera camera) mainCamera = (-1, null);
        public static Camera main => World.Cached(ref mainCamera,
            () => World.FindAll(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")));

        float UnitsPerPixel => 2f * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * u, c.y + (p.y - Screen.height / 2f) * u, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            float u = UnitsPerPixel;
            return new Vector3((w.x - c.x) / u + Screen.width / 2f, (w.y - c.y) / u + Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), Vector3.forward);
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string n) => n == name || (name != null && n.EndsWith("." + name));
    }

    /// <summary>
    /// Keeps the parameters set on it. The controller's part is the host's: Play(state) makes a state
    /// current, and its normalizedTime then runs with game time against stateLength.
    /// </summary>
    public class Animator : Behaviour
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "";
        double stateStart;
        /// <summary>Stand-in only: the length in seconds of the state that Play makes current.</summary>
        public float stateLength { get; set; } = 1f;
        public float speed { get; set; } = 1f;

        public void SetTrigger(string name) => parameters[name] = true;
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            state = stateName;
            stateStart = Time.now - normalizedTime * stateLength;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo
        {
            name = state,
            length = stateLength,
            normalizedTime = stateLength > 0f ? (float)((Time.now - stateStart) / stateLength) : 0f
        };

        internal override void OnCopied() => parameters = new Dictionary<string, object>(parameters);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip
        {
            name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f
        };
    }

    /// <summary>Plays nothing; a clip counts as playing for its length, or until Stop when its length is 0.</summary>
    public class AudioSource : Behaviour
    {
        bool playing, paused;
        double started;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        public bool isPlaying => playing && !paused && clip != null && (loop || clip.length <= 0f || Time.realNow - started < clip.length);

        public void Play()
        {
            playing = true; paused = false; started = Time.realNow;
            if (clip != null) StandIn.Host.played.Add((this, clip));
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause() => paused = true;
        /// <summary>
        /// Records the clip but leaves isPlaying as it was and ignores volumeScale. In Unity a
        /// one-shot makes isPlaying true while it sounds.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null) StandIn.Host.played.Add((this, clip));
        }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Returns a new shader for any name, whereas Unity's Shader.Find returns null when no
        /// shader has that name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; set; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture; name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public void SetTextureOffset(string name, Vector2 value) => properties[name + "_ST"] = value;
        public Vector2 GetTextureOffset(string name) => properties.TryGetValue(name + "_ST", out var v) && v is Vector2 o ? o : Vector2.zero;
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        public bool enabled { get; set; } = true;
        public Material material
        {
            // Hands out the shared material itself, whereas Unity's getter gives this renderer its
            // own copy on first use.
            get => mats.Length > 0 ? mats[0] : null;
            set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
        }
        /// <summary>A copy of the array, as in Unity; assign it back to change the materials.</summary>
        public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant;
        public ParticleSystemMinMaxCurve(float constant) { this.constant = constant; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
    }

    /// <summary>Emits nothing; it is playing from Play until Stop.</summary>
    public class ParticleSystem : Component
    {
        float lifetime = 5f;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem s) { system = s; }
            public ParticleSystemMinMaxCurve startLifetime
            {
                get => system.lifetime;
                set => system.lifetime = value.constant;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public Color color { get; set; } = Color.white;
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Interpolates linearly between its keys and holds the end values outside them.</summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        public float Evaluate(float time)
        {
            if (keys.Length == 0) return 0f;
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class AnimationClip : Object
    {
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves = new List<(string, Type, string, AnimationCurve)>();
        public bool legacy { get; set; }
        public float length => curves.Count == 0 ? 0f : curves.Max(c => c.curve.keys.Length == 0 ? 0f : c.curve.keys[c.curve.keys.Length - 1].time);
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((relativePath, type, propertyName, curve));
    }

    /// <summary>Legacy animation: plays a clip's Transform curves (localPosition, localScale) with game time.</summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        AnimationClip current;
        double startedAt;

        public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
        public bool Play(string animation)
        {
            if (!clips.TryGetValue(animation, out current)) return false;
            startedAt = Time.now;
            Sample();
            return true;
        }
        public void Stop() => current = null;
        public bool isPlaying => current != null;

        internal void Sample()
        {
            if (current == null || !live) return;
            float t = (float)(Time.now - startedAt);
            foreach (var (path, type, property, curve) in current.curves)
            {
                Transform target = string.IsNullOrEmpty(path) ? transform : transform.Find(path);
                if (target == null || type != typeof(Transform)) continue;
                string[] parts = property.Split('.');
                int axis = parts[1] == "x" ? 0 : parts[1] == "y" ? 1 : 2;
                float value = curve.Evaluate(t);
                if (parts[0] == "localPosition") { Vector3 v = target.localPosition; v[axis] = value; target.localPosition = v; }
                else if (parts[0] == "localScale") { Vector3 v = target.localScale; v[axis] = value; target.localScale = v; }
            }
            if (t >= current.length) current = null;
        }

        internal override void OnCopied() => clips = new Dictionary<string, AnimationClip>(clips);
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
