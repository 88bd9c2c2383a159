// Stand-in for the Unity engine: camera, rendering, audio, animation, particles, physics and immediate GUI (they hold the values given).
using System.Collections.Generic;

namespace UnityEngine
{
    // An orthographic camera looking down +z from its transform; the viewport is the whole screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public int cullingMask = -1;
        public float nearClipPlane = 0.3f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.SceneObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = new Vector3((position.x - 0.5f) * 2f * orthographicSize * aspect, (position.y - 0.5f) * 2f * orthographicSize, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, transform.rotation * Vector3.forward);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public int sortingLayerID;
        private Material m_material;

        public Material material
        {
            get { if (m_material == null) m_material = new Material((Shader)null); return m_material; }
            set { m_material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
    }

    // No particles are simulated: a system is never alive.
    public class ParticleSystem : Component
    {
        public bool IsAlive() { return false; }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        private string m_state;

        public void SetBool(string name, bool value) { m_params[name] = value; }
        public bool GetBool(string name) { object v; return m_params.TryGetValue(name, out v) && v is bool && (bool)v; }
        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { object v; return m_params.TryGetValue(name, out v) && v is int ? (int)v : 0; }
        /// <summary>
        /// A trigger is stored as a bool that stays true until set again, unlike Unity, where a
        /// trigger resets once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) { m_params[name] = true; }
        /// <summary>
        /// Only records the state name: no state machine runs and nothing is animated, unlike
        /// Unity, which switches the animator to that state.
        /// </summary>
        public void Play(string stateName) { m_state = stateName; }
    }

    public class AudioClip : Object
    {
    }

    // No sound device: after Play the source counts as playing its clip; a one-shot ends at once.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            // Rotation is ignored and the size is only scaled, so a rotated box gets the bounds of
            // an unrotated one, unlike Unity, whose world bounds enclose the rotated box.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    // No physics scene: rays hit nothing.
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public enum TextAnchor { UpperLeft = 0, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIText : Behaviour
    {
        private Material m_material;

        public Material material
        {
            get { if (m_material == null) m_material = new Material((Shader)null); return m_material; }
            set { m_material = value; }
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    // Immediate-mode GUI: nothing is drawn; the skin and colour hold their values.
    public static class GUI
    {
        private static GUISkin s_skin;
        public static GUISkin skin { get { if (s_skin == null) s_skin = new GUISkin(); return s_skin; } set { s_skin = value; } }
        public static Color color = Color.white;

        public static void Label(Rect position, string text) { }
    }
}
