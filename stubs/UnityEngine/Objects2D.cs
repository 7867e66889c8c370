// Stand-in for the Unity engine: 2D physics triggers (box colliders), renderers and sprites,
// the Animator (parameters and host-attached animation events) and audio (clips that last their length).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width { get; set; } public int height { get; set; } }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; internal set; }
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0));
        /// <summary>
        /// The pivot and pixelsPerUnit arguments are ignored, so bounds always use 100 pixels per
        /// unit and are centred on the origin, while Unity sizes a sprite by the given
        /// pixelsPerUnit and offsets it by the pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { rect = rect, name = texture.name };

    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool visible;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        // OnBecameVisible / OnBecameInvisible: a renderer is visible while its bounds meet the main camera's view.
        internal static void CheckVisibility()
        {
            // Only the main camera's orthographic view counts here; Unity also counts every other
            // rendering camera, including the Scene view in the Editor.
            var cam = Camera.main;
            if (cam == null) return;
            float h = cam.orthographicSize, w = h * cam.aspect;
            var view = new Rect(cam.transform.position.x - w, cam.transform.position.y - h, 2 * w, 2 * h);
            foreach (var g in EngineHost.LiveObjects().Where(g => g.activeInHierarchy).ToList())
                foreach (var r in g.components.OfType<Renderer>().ToList())
                {
                    var b = r.bounds;
                    bool now = r.m_Enabled && view.Overlaps(new Rect(b.min.x, b.min.y, Math.Max(b.size.x, 1e-4f), Math.Max(b.size.y, 1e-4f)));
                    if (now == r.visible) continue;
                    r.visible = now;
                    foreach (var m in g.components.OfType<MonoBehaviour>().ToList()) EngineHost.Message(m, now ? "OnBecameVisible" : "OnBecameInvisible", null);
                }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public override Bounds bounds
        {
            get
            {
                var s = m_Sprite == null ? Vector3.zero : m_Sprite.bounds.size;
                var ls = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x * ls.x), Math.Abs(s.y * ls.y), 0));
            }
        }
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1, 1);
        public Vector2 size { get => m_Size; set => m_Size = value; }
        public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.position, new Vector3(Math.Abs(m_Size.x * s.x), Math.Abs(m_Size.y * s.y), 0)); } }
    }

    /// <summary>Trigger contacts between box colliders, tested each frame before Update.</summary>
    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        internal static void Clear() => contacts.Clear();

        internal static void Simulate()
        {
            var live = EngineHost.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    // No Rigidbody2D is needed here, unlike Unity, which sends trigger messages
                    // only when at least one of the two objects has one; this stub also never
                    // sends OnTriggerStay2D.
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (Overlap(a.bounds, b.bounds)) now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
                }
            foreach (var p in contacts.Where(p => !now.Contains(p)).ToList())
            {
                contacts.Remove(p);
                Send(p.Item1, p.Item2, "OnTriggerExit2D");
            }
            foreach (var p in now)
            {
                bool entered = contacts.Add(p);
                if (entered) Send(p.Item1, p.Item2, "OnTriggerEnter2D");
            }
        }

        static bool Overlap(Bounds a, Bounds b) => a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        static void Send(Collider2D a, Collider2D b, string message)
        {
            if (!a.destroyed) foreach (var m in a.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineHost.Message(m, message, b);
            if (!b.destroyed) foreach (var m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) EngineHost.Message(m, message, a);
        }
    }

    /// <summary>Keeps its parameters; the host attaches the clips' events with EngineHost.OnAnimation.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetTrigger(string name) { parameters[name] = true; EngineHost.AnimationStarted(this, name); }
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was) EngineHost.AnimationStarted(this, name);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;

        internal override void EngineEnable() => EngineHost.AnimationStarted(this, null);
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    /// <summary>Plays nothing; a playing source prints the clip's name and is playing for the clip's length (real time).</summary>
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_PlayOnAwake = true;
        float endsAt = -1;
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying => endsAt >= 0 && Live && Time.unscaledTime < endsAt - 1e-5f;

        bool Live => enabled && gameObject.activeInHierarchy;

        public void Play()
        {
            // A missing clip or an inactive source just returns here, whereas Unity logs a warning
            // when a disabled source is asked to play.
            if (m_Clip == null || !Live) return;
            endsAt = Time.unscaledTime + m_Clip.length;
            Debug.Log($"Audio: {m_Clip.name}");
        }
        public void PlayOneShot(AudioClip c, float volumeScale = 1)
        {
            if (c != null && Live) Debug.Log($"Audio: {c.name}");
        }
        public void Stop() => endsAt = -1;

        internal override void EngineEnable() { if (m_PlayOnAwake) Play(); }
        internal override void EngineDisable() => endsAt = -1;
    }

}

namespace UnityEngine.Audio
{
    /// <summary>Keeps its exposed parameters.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        /// <summary>
        /// Any name is accepted and true is always returned, and GetFloat fails until a value is
        /// set, unlike Unity, which returns false for parameters the mixer does not expose and
        /// reads the mixer's current value of exposed ones.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }
}
