// Stand-in for UnityEngine's built-in components (camera, renderers, animator, audio, particles, 2D and 3D
// physics, canvas): they keep what is set on them; Engine.cs does the contacts and raycasts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        float? aspectField;
        public float aspect { get { return aspectField ?? (float)Screen.width / Screen.height; } set { aspectField = value; } }

        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.Live())
                {
                    if (!g.activeInHierarchy || g.tag != "MainCamera") continue;
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            // The camera is taken as orthographic and unrotated, with its aspect from the screen
            // unless set; Unity also applies the camera's rotation and, for a perspective camera,
            // its projection.
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0)), Vector3.forward); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material material = new Material();
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Vector3 s = transform.lossyScale, size = sprite.bounds.size;
                return new Bounds(transform.position + Vector3.Scale(s, sprite.bounds.center),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)));
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { float v; floats.TryGetValue(property, out v); return v; }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
        /// <summary>
        /// Any non-empty bytes count as a loaded image here; Unity decodes PNG or JPG data and
        /// gives false when the data cannot be decoded.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    /// <summary>Art is not here: a sprite is a blank placeholder of a given size in world units.</summary>
    public class Sprite : Object
    {
        public Rect rect;
        public float pixelsPerUnit = 100f;
        public Texture2D texture;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            // The pivot is dropped, so the bounds stay centred on the object; in Unity the pivot
            // moves the sprite, and its bounds, around the object's position.
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
    }

    public class Font : Object { }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Animator : Behaviour
    {
        string state = "";
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed = 1f;
        /// <summary>
        /// The state changes at once here; in Unity a state asked for by Play takes effect at the
        /// animator's next update.
        /// </summary>
        public void Play(string stateName) { state = stateName; }
        public void Stop() { }
        public void Rebind() { parameters.Clear(); state = ""; }
        /// <summary>
        /// The layer is ignored and one state serves every layer here, while Unity keeps a state
        /// for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(state); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name || (state != null && state.EndsWith("." + name)); }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Playback never ends here: isPlaying stays true until Stop even when loop is off, whereas
        /// Unity clears it once a clip that does not loop has finished.
        /// </summary>
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public float startRotation;
        public bool isPlaying { get; private set; }
        public int emitted { get; private set; }
        public void Play() { isPlaying = true; }
        public void Emit(int count) { emitted += count; }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public bool sleeping { get; private set; }
        public void Sleep() { sleeping = true; }
        public void WakeUp() { sleeping = false; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = new Vector2(1, 1); }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Collider2D collider;
        public Collider2D otherCollider;
    }

    public class Collision2D
    {
        public GameObject gameObject { get { return collider.gameObject; } }
        public Collider2D collider;
        public Collider2D otherCollider;
        public ContactPoint2D[] contacts;
    }

    public static class Physics2D
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        public static void IgnoreCollision(Collider2D a, Collider2D b) { IgnoreCollision(a, b, true); }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }


    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object whose box, in x and y, holds the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            bool found = false;
            foreach (GameObject g in Engine.Live().Where(g => g.activeInHierarchy))
            {
                foreach (Collider c in g.GetComponents<Collider>())
                {
                    if (!c.enabled) continue;
                    Vector3 centre = c.transform.position, half = c.transform.lossyScale / 2;
                    if (c is BoxCollider)
                    {
                        var b = (BoxCollider)c;
                        centre = c.transform.TransformPoint(b.center);
                        half = Vector3.Scale(b.size, c.transform.lossyScale) / 2;
                    }
                    Vector3 at = ray.origin + ray.direction * (centre.z - ray.origin.z);
                    if (Mathf.Abs(at.x - centre.x) > Mathf.Abs(half.x) || Mathf.Abs(at.y - centre.y) > Mathf.Abs(half.y)) continue;
                    float distance = centre.z - ray.origin.z;
                    if (found && distance >= hit.distance) continue;
                    found = true;
                    hit = new RaycastHit { collider = c, point = at, distance = distance };
                }
            }
            return found;
        }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
        public Camera worldCamera;
    }
}
