// Stand-in for the Unity engine's built-in components: Camera, Renderer/SpriteRenderer/MeshRenderer,
// MeshFilter, colliders and Physics2D, AudioSource/AudioListener, Animator, Animation,
// ParticleSystem and SortingLayer. Headless: they keep their values and play over the simulated clock.

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }
        public float orthographicSize { get; } = 1f;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        // The enabled camera tagged "MainCamera", else (headless stand-in) the first enabled camera.
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (Camera c in Engine.FindAll(typeof(Camera)))
                {
                    if (!c.enabled) continue;
                    if (c.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        // Orthographic: the screen's height spans 2 * orthographicSize world units around the camera.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            var local = new Vector3((p.x - pixelWidth * 0.5f) * unit, (p.y - pixelHeight * 0.5f) * unit, p.z);
            return transform.TransformPoint(local);
        }
    }

    public class Renderer : Component
    {
        Material m_material;
        int m_sortingLayer;
        public Material material { get { return m_material ?? (m_material = new Material { name = "Default-Material" }); } set { m_material = value; } }
        public string sortingLayerName { get { return SortingLayer.IDToName(m_sortingLayer); } set { m_sortingLayer = SortingLayer.NameToID(value); } }
        public int sortingOrder { get; set; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; }
        internal virtual bool Contains(Vector2 worldPoint) { return false; }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; } = Vector2.one;
        internal override bool Contains(Vector2 worldPoint)
        {
            Vector2 local = transform.InverseTransformPoint(worldPoint);
            local -= offset;
            return System.Math.Abs(local.x) <= size.x * 0.5f && System.Math.Abs(local.y) <= size.y * 0.5f;
        }
    }

    public static class Physics2D
    {
        // The last enabled 2D collider (in hierarchy order) of an active object that holds the point.
        public static Collider2D OverlapPoint(Vector2 point)
        {
            var all = Engine.FindAll(typeof(Collider2D));
            for (int i = all.Count - 1; i >= 0; i--)
            {
                var c = (Collider2D)all[i];
                if (c.enabled && c.Contains(point)) return c;
            }
            return null;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        float m_endTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop;
        // Playing from Play() until the clip's length has passed in game time (for ever when looping).
        public bool isPlaying { get { return m_endTime >= 0f && (loop || Time.time < m_endTime) && isActiveAndEnabled; } }
        public void Play() { m_endTime = Time.time + (clip != null ? clip.length / System.Math.Max(0.01f, System.Math.Abs(pitch)) : 0f); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { m_endTime = -1f; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
        public static float volume { get; set; } = 1f;
    }

    public struct AnimatorStateInfo
    {
        internal string m_name;
        internal float m_normalizedTime;
        public float normalizedTime { get { return m_normalizedTime; } }
        public bool IsName(string name) { return m_name == name || (m_name != null && m_name.EndsWith("." + name)); }
    }

    // States have no clips headless: each one plays for StateLength seconds of game time.
    public sealed class Animator : Behaviour
    {
        internal const float StateLength = 0.5f;
        string m_state = "";
        float m_start;

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_state = stateName;
            m_start = Time.time - (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * StateLength;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { m_name = m_state, m_normalizedTime = (Time.time - m_start) / StateLength };
        }
    }

    // Legacy Animation: a clip plays for Animator.StateLength seconds of game time.
    public sealed class Animation : Behaviour
    {
        float m_end = -1f;
        public bool isPlaying { get { return m_end >= 0f && Time.time < m_end; } }
        public bool Play() { m_end = Time.time + Animator.StateLength; return true; }
        public bool Play(string animation) { return Play(); }
    }

    // Plays for `duration` seconds of game time after Play.
    public sealed class ParticleSystem : Component
    {
        float m_end = -1f;
        public float duration { get; } = 1f;
        public bool loop { get; }
        public bool isPlaying { get { return m_end >= 0f && (loop || Time.time < m_end); } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_end = Time.time + duration; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_end = -1f; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return isPlaying; }
    }

    // The project's sorting layers are not in the code; this stand-in knows the names that src
    // uses, bottom to top: Default, Dialog, Popup. Their ids equal their values; unknown names give 0.
    public struct SortingLayer
    {
        static readonly string[] s_names = { "Default", "Dialog", "Popup" };
        int m_id;

        public string name { get { return IDToName(m_id); } }

        public static SortingLayer[] layers
        {
            get
            {
                var a = new SortingLayer[s_names.Length];
                for (int i = 0; i < a.Length; i++) a[i].m_id = i;
                return a;
            }
        }
        public static int NameToID(string name) { int i = System.Array.IndexOf(s_names, name); return i < 0 ? 0 : i; }
        public static string IDToName(int id) { return id >= 0 && id < s_names.Length ? s_names[id] : "<unknown layer>"; }
        public static int GetLayerValueFromName(string name) { return NameToID(name); }
        public static int GetLayerValueFromID(int id) { return id >= 0 && id < s_names.Length ? id : 0; }
    }
}
