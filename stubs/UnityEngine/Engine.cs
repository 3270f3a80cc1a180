// Stand-in for the Unity player loop (internal): messages by name, coroutines, invokes, destruction,
// Instantiate's copy, scene loads and 2D contacts. The host drives it through Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly List<Action> frameHooks = new List<Action>();
        internal static readonly List<Action> clearHooks = new List<Action>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<Exception> exceptions = new List<Exception>();
        internal static int building;
        internal static int activeScene;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due, rate;
        }

        internal static IEnumerable<GameObject> Live()
        {
            return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.asset).ToList();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList();
        }

        internal static MethodInfo Find(Type type, string name)
        {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            }
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name; as in Unity, an exception is logged and the frame goes on.</summary>
        internal static bool Call(MonoBehaviour b, string name, params object[] args)
        {
            MethodInfo m = Find(b.GetType(), name);
            if (m == null) return false;
            int n = m.GetParameters().Length;
            try { m.Invoke(b, n == 0 ? null : args.Take(n).ToArray()); }
            catch (TargetInvocationException e) { Report(e.InnerException, b, name); }
            return true;
        }

        internal static void Report(Exception e, Object where, string what)
        {
            exceptions.Add(e);
            Console.Error.WriteLine("Exception in " + where.GetType().Name + "." + what + " (" + where.name + "): " + e);
        }

        internal static void Send(GameObject g, string name, object[] args, bool required)
        {
            bool any = false;
            foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>()) any |= Call(b, name, args ?? new object[0]);
            // A missing receiver is only logged here; Unity prints an error for a required message
            // that no component picks up.
            if (!any && required) Debug.Log("SendMessage " + name + " has no receiver!");
        }

        // Awake, then OnEnable, as the component's object is or becomes active.
        internal static void Added(Component c)
        {
            var b = c as MonoBehaviour;
            if (b == null || building > 0 || !c.gameObject.activeInHierarchy) return;
            Wake(b);
        }

        static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
        }

        internal static void ActivationChanged(GameObject g, bool before)
        {
            if (building > 0 || g.activeInHierarchy == before) return;
            Propagate(g.transform, !before, true);
        }

        static void Propagate(Transform t, bool on, bool top)
        {
            if (!top && !t.gameObject.activeSelf) return;
            foreach (MonoBehaviour b in t.gameObject.GetComponents<MonoBehaviour>())
            {
                if (on && t.gameObject.activeInHierarchy) Wake(b);
                else if (!on && b.awoken)
                {
                    StopAll(b);
                    if (b.enabled) Call(b, "OnDisable");
                }
            }
            foreach (Transform c in t.children.ToList()) Propagate(c, on, false);
        }

        internal static void EnabledChanged(Behaviour c)
        {
            var b = c as MonoBehaviour;
            if (b == null || !b.awoken || !b.gameObject.activeInHierarchy) return;
            Call(b, b.enabled ? "OnEnable" : "OnDisable");
        }

        /// <summary>Wakes, in creation order, every active behaviour built while Awake was held back.</summary>
        internal static void WakeAll()
        {
            foreach (MonoBehaviour b in Behaviours()) if (!b.awoken && b.gameObject.activeInHierarchy) Wake(b);
        }

        internal static void Destroy(Object o, float delay)
        {
            if (o != null) doomed.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            var g = o as GameObject;
            if (g != null)
            {
                foreach (Transform c in g.transform.children.ToList()) DestroyNow(c.gameObject);
                g.destroyed = true;
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
                objects.Remove(g);
                return;
            }
            var b = o as MonoBehaviour;
            if (b != null)
            {
                if (b.awoken && b.isActiveAndEnabled) Call(b, "OnDisable");
                if (b.awoken) Call(b, "OnDestroy");
                invokes.RemoveAll(i => i.owner == b);
                StopAll(b);
            }
            o.destroyed = true;
            var comp = o as Component;
            if (comp != null && !(comp is Transform) && !comp.gameObject.destroyed) comp.gameObject.components.Remove(comp);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, name = name, resumedFrame = Time.frameCount };
            c.stack.Push(routine);
            // On an inactive object this quietly gives a coroutine already marked done; Unity logs
            // an error and starts nothing.
            if (!owner.gameObject.activeInHierarchy) { c.done = true; return c; }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void StopAll(MonoBehaviour b)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == b).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == owner && (name == null || c.name == name))) c.stopped = true;
        }

        static void Advance(Coroutine c)
        {
            c.wait = null;
            while (!c.stopped)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Report(e, c.owner, c.name ?? "coroutine"); more = false; c.stack.Clear(); }
                if (!more)
                {
                    if (c.stack.Count > 0) c.stack.Pop();
                    if (c.stack.Count == 0) break;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                var seconds = y as WaitForSeconds;
                c.wait = seconds != null ? new Deadline { time = Time.time + seconds.seconds } : y;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.stopped || c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (!endOfFrame && c.resumedFrame == Time.frameCount) continue;
                object w = c.wait;
                // A WaitForFixedUpdate, like any other yielded value that is not handled above,
                // resumes after the next Update here; Unity resumes a WaitForFixedUpdate after its
                // next physics step.
                bool ready = endOfFrame ? w is WaitForEndOfFrame
                    : w is Deadline ? Time.time >= ((Deadline)w).time - 1e-5f
                    : w is Coroutine ? ((Coroutine)w).done
                    : !(w is WaitForEndOfFrame);
                if (!ready) continue;
                c.resumedFrame = Time.frameCount;
                Advance(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay, float rate)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + delay, rate = rate });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.OrderBy(i => i.due).ToList())
            {
                if (!invokes.Contains(i) || i.due > Time.time + 1e-5f) continue;
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (i.rate >= 0) i.due += Math.Max(i.rate, 1e-4f); else invokes.Remove(i);
                Call(i.owner, i.method);
            }
        }

        internal static void Frame(float dt)
        {
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            // FixedUpdate runs exactly once per frame here, before Start, even on a behaviour's
            // first frame; Unity calls Start first and runs FixedUpdate on its own fixed timestep,
            // zero or more times a frame.
            foreach (MonoBehaviour b in Behaviours()) if (Alive(b)) Call(b, "FixedUpdate");
            Contacts();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!Alive(b) || b.started) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Behaviours()) if (Alive(b) && b.started) Call(b, "Update");
            RunInvokes();
            StepCoroutines(false);
            foreach (Action hook in frameHooks.ToList()) hook();
            foreach (MonoBehaviour b in Behaviours()) if (Alive(b) && b.started) Call(b, "LateUpdate");
            foreach (MonoBehaviour b in Behaviours()) if (Alive(b) && b.started) Call(b, "OnGUI");
            StepCoroutines(true);
            foreach (var d in doomed.ToList())
            {
                // Objects that are due go at the very end of the frame, after the end-of-frame
                // coroutines have run; Unity destroys them before rendering, so a
                // WaitForEndOfFrame coroutine there no longer finds them.
                if (d.Value > Time.time + 1e-5f) continue;
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
            Input.Clear();
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

        // Each new overlap of two enabled 2D colliders, one of them with a Rigidbody2D, sends
        // OnTriggerEnter2D (either is a trigger) or OnCollisionEnter2D to both objects.
        static void Contacts()
        {
            var colliders = Live().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.gameObject == b.gameObject || Physics2D.ignored.Contains((a, b))) continue;
                    // A kinematic Rigidbody2D still gets contacts here with another kinematic body
                    // or with a collider that has no body; in Unity it gets no collision messages
                    // from these unless full kinematic contacts are on.
                    if (a.attachedRigidbody == null && b.attachedRigidbody == null) continue;
                    Vector2 point;
                    if (!Overlap(a, b, out point)) continue;
                    now.Add((a, b));
                    // Only new overlaps send anything: no Stay or Exit messages are sent here,
                    // unlike Unity, which also sends OnTriggerStay2D, OnTriggerExit2D,
                    // OnCollisionStay2D and OnCollisionExit2D.
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter2D", new object[] { b }, false);
                        Send(b.gameObject, "OnTriggerEnter2D", new object[] { a }, false);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter2D", new object[] { Hit(b, a, point) }, false);
                        Send(b.gameObject, "OnCollisionEnter2D", new object[] { Hit(a, b, point) }, false);
                    }
                }
            }
            touching = now;
        }

        static Collision2D Hit(Collider2D other, Collider2D self, Vector2 point)
        {
            return new Collision2D
            {
                collider = other, otherCollider = self,
                contacts = new[] { new ContactPoint2D { point = point, collider = other, otherCollider = self } }
            };
        }

        static Vector2 Centre(Collider2D c) { return c.transform.TransformPoint(c.offset); }

        static Vector2 Half(Collider2D c)
        {
            Vector3 s = c.transform.lossyScale;
            var box = c as BoxCollider2D;
            if (box != null) return new Vector2(Mathf.Abs(box.size.x * s.x) / 2, Mathf.Abs(box.size.y * s.y) / 2);
            float r = c is CircleCollider2D ? ((CircleCollider2D)c).radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) : 0.5f;
            return new Vector2(r, r);
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 point)
        {
            Vector2 ca = Centre(a), cb = Centre(b), ha = Half(a), hb = Half(b);
            point = new Vector2((ca.x + cb.x) / 2, (ca.y + cb.y) / 2);
            bool ra = a is CircleCollider2D, rb = b is CircleCollider2D;
            if (ra && rb) return (ca - cb).magnitude <= ha.x + hb.x;
            if (ra || rb)
            {
                Vector2 c = ra ? ca : cb, bc = ra ? cb : ca, bh = ra ? hb : ha;
                float r = ra ? ha.x : hb.x;
                var near = new Vector2(Mathf.Clamp(c.x, bc.x - bh.x, bc.x + bh.x), Mathf.Clamp(c.y, bc.y - bh.y, bc.y + bh.y));
                point = near;
                return (near - c).magnitude <= r;
            }
            // Boxes are treated as unrotated here, in this test and in the circle test above;
            // Unity turns a BoxCollider2D with its transform's rotation.
            return Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }

        internal static void LoadScene(int index)
        {
            foreach (GameObject g in Live().Where(g => g.transform.parent == null && !g.keep)) DestroyNow(g);
            activeScene = index;
            Action build;
            if (scenes.TryGetValue(index, out build)) Build(build);
            SceneManagement.SceneManager.Loaded(index);
            foreach (MonoBehaviour b in Behaviours()) if (!b.destroyed) Call(b, "OnLevelWasLoaded", index);
        }

        internal static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) WakeAll();
        }

        internal static void Clear()
        {
            foreach (GameObject g in objects.ToList()) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            objects.Clear(); invokes.Clear(); coroutines.Clear(); doomed.Clear(); touching.Clear(); Physics2D.ignored.Clear();
            scenes.Clear(); exceptions.Clear();
            activeScene = 0;
            Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
            Screen.width = 1280; Screen.height = 720;
            Application.quitRequested = false;
            Input.Clear();
            SceneManagement.SceneManager.ClearHandlers();
            foreach (Action hook in clearHooks) hook();
        }

        // Instantiate: copies the object, its children and its components' serialized fields,
        // re-pointing references inside the copied hierarchy to the copies.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component ? ((Component)original).gameObject : original as GameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>();
            building++;
            GameObject root;
            try
            {
                root = CloneTree(source, null, map);
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                    CopyFields(pair.Key, pair.Value, map);
            }
            finally { building--; }
            root.name = source.name + "(Clone)";
            root.asset = false;
            if (position.HasValue) root.transform.position = position.Value;
            if (rotation.HasValue) root.transform.rotation = rotation.Value;
            if (building == 0 && root.activeInHierarchy) Propagate(root.transform, true, true);
            return original is Component ? (Object)map[original] : root;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfField = source.activeSelf, asset = false };
            map[source] = g;
            if (source.transform is RectTransform) g.transform.MakeRect();
            map[source.transform] = g.transform;
            Transform t = g.transform, st = source.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform) CopyFields(st, t, map);
            if (parent != null) t.SetParent(parent, false);
            foreach (Component c in source.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToList()) CloneTree(child.gameObject, t, map);
            return g;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            Type d = f.DeclaringType;
            if (d == typeof(Component) || d == typeof(MonoBehaviour) || d == typeof(Transform)) return false;
            if (d.Namespace == "UnityEngine" || d.Namespace == "UnityEngine.UI") return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            object mapped;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v.GetType().IsValueType) return v;
            if (map.TryGetValue(v, out mapped)) return mapped;
            var array = v as Array;
            if (array != null)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.GetLongLength(0));
                if (array.Rank == 1) for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v) list.Add(CopyValue(item, map));
                return list;
            }
            // A field of a class not marked Serializable becomes null in the copy here; Unity does
            // not serialize such a field, so the copy keeps whatever its constructor or
            // initializer set.
            if (!v.GetType().IsSerializable) return null;
            // As Unity's serializer, a class without a parameterless constructor is made without one.
            object result = v.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(v.GetType(), true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(v.GetType());
            map[v] = result;
            CopyFields(v, result, map);
            return result;
        }
    }

    public class YieldInstruction { }

    internal sealed class Deadline { internal float time; }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal bool stopped, done;
        internal int resumedFrame = -1;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
}
