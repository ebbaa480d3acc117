// Stand-in for the Unity engine (plain, called members only): camera, physics state, rendering, sound, animation, particles, input, application, debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        public static Camera main => FindCameras().FirstOrDefault(c => c.CompareTag("MainCamera"));
        static IEnumerable<Camera> FindCameras() => Object.FindObjectsOfType<Camera>().Where(c => c.enabled);

        float Aspect => (float)Screen.width / Screen.height;
        float HalfHeight(float depth) => orthographic ? orthographicSize : depth * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = HalfHeight(v.z);
            return new Vector3((v.x / (h * Aspect) + 1) / 2 * Screen.width, (v.y / h + 1) / 2 * Screen.height, v.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float h = HalfHeight(s.z);
            var v = new Vector3((s.x / Screen.width * 2 - 1) * h * Aspect, (s.y / Screen.height * 2 - 1) * h, s.z);
            return transform.position + transform.rotation * v;
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            if (orthographic) return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(s.x, s.y, 1)) - transform.position);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 in this stub, unlike Unity, where width and height give the actual
        /// screen or window size in pixels.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    // ---- rendering: state only ----
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Material source) { name = source.name; props = new Dictionary<string, object>(source.props); }
        /// <summary>
        /// The shader is ignored here, unlike Unity, which builds the material from it.
        /// </summary>
        public Material(Shader shader) { }
        internal Material() { }
        public Color color { get => props.TryGetValue("_Color", out var v) ? (Color)v : Color.white; set => SetColor("_Color", value); }
        public void SetFloat(string name, float value) => props[name] = value;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void SetColor(string name, Color value) => props[name] = value;
    }

    public sealed class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name, even for a name that does not exist, unlike
        /// Unity, which returns null when no shader is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height) { }
    }
    public sealed class Sprite : Object
    {
        /// <summary>
        /// Ignores the texture, rect and pivot and returns an empty sprite, unlike Unity, which
        /// builds the sprite from them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }
    public sealed class Gradient { }

    public class Renderer : Behaviour
    {
        Material shared;
        bool own;
        // Like Unity, the first read makes this renderer's own copy of the shared material.
        public Material material
        {
            get { if (!own && shared != null) { shared = new Material(shared) { name = shared.name + " (Instance)" }; own = true; } return shared; }
            set { shared = value; own = true; }
        }
        internal override void Cloned() => own = false;
    }
    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        public Gradient colorGradient;
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public sealed class Projector : Behaviour
    {
        public float orthographicSize = 10f;
    }

    // ---- sound: state only; what is played goes to Host.Played ----
    public sealed class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name };
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        float vol = 1;
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }
        public float pitch = 1, time;
        public bool loop, playOnAwake = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing plays and time never advances, so isPlaying stays true until Pause or Stop; in
        /// Unity it turns false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; time = 0; if (clip != null) Host.Played.Add(clip); }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        /// <summary>
        /// volumeScale is ignored; the clip is only recorded in Host.Played.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Host.Played.Add(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => PlayClipAtPoint(clip, position, 1);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { if (clip != null) Host.Played.Add(clip); }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    // ---- animation and particles: state only ----
    public sealed class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        /// <summary>
        /// Only records the trigger's name; no state machine reacts to it, unlike Unity.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // ---- physics: state only, no simulation ----
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1 }
    public enum RigidbodyConstraints { None = 0, FreezeRotation = 112 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        // One physics step's worth of the force, as Unity applies it.
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
            }
        }
        // Pushes away from the centre, weaker with distance, none beyond the radius; the centre is lowered by upwardsModifier.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            var pos = transform.position;
            var d = pos - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = Vector3.Distance(pos, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            AddForce(d.normalized * (explosionForce * falloff));
        }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;
        // The axis-aligned box around the collider's eight corners in world space.
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    // A contact, made by the host for OnCollisionEnter/Exit.
    public class Collision
    {
        public Collision(Collider collider) { this.collider = collider; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        // Against the world bounds of the active, enabled box colliders; the nearest wins.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            float best = float.PositiveInfinity;
            foreach (var c in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!c.enabled) continue;
                var b = c.bounds;
                float tmin = 0, tmax = maxDistance;
                bool hit = true;
                for (int i = 0; i < 3 && hit; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
                    if (Math.Abs(d) < 1e-8f) { hit = o >= lo && o <= hi; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    hit = tmin <= tmax;
                }
                if (hit && tmin < best) { best = tmin; hitInfo = new RaycastHit { collider = c }; }
            }
            return hitInfo.collider != null;
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // Built-in layers keep their numbers; any other name gets the next free layer from 8 on.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            // An unknown name becomes a new layer here, unlike Unity, which returns -1 for a layer
            // name the project does not define.
            if (i < 0) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }
    }

    // ---- input, driven by Host.Press / Host.Release ----
    public static class Input
    {
        internal static bool held;
        internal static int downFrame = -1, upFrame = -1;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only button 0 is ever reported as held, pressed or released, unlike Unity, which also
        /// reports the other mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && downFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && upFrame == Time.frameCount;
        internal static void Reset() { held = false; downFrame = upFrame = -1; mousePosition = Vector3.zero; }
    }

    // ---- application ----
    public enum SystemLanguage { Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hebrew, Hungarian, Indonesian, Italian, Japanese, Korean, Norwegian, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown }
    public enum RuntimePlatform { WindowsPlayer, Android }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        // From the current UI culture: its language's English name, when the enum has it.
        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                if (c.TwoLetterISOLanguageName == "es") return SystemLanguage.Spanish;
                // The invariant culture (no locale set, e.g. LANG=C) is English-based.
                if (c.TwoLetterISOLanguageName == "en" || c.Equals(CultureInfo.InvariantCulture)) return SystemLanguage.English;
                var lang = (c.IsNeutralCulture ? c : c.Parent).EnglishName;
                return Enum.TryParse(lang, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
        public static void OpenURL(string url) => Host.OpenedURLs.Add(url);
        /// <summary>
        /// Only sets Host.QuitRequested, and nothing shuts down, unlike Unity, where a built player
        /// quits.
        /// </summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Write(message == null ? "Null" : message.ToString());
        /// <summary>
        /// Written like any other Log line, with no error severity, unlike Unity, which logs it as
        /// an error.
        /// </summary>
        public static void LogError(object message) => Log(message);
        public static void LogException(Exception exception) => Engine.LogException(exception);
    }
}
