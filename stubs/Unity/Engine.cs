// Stand-in for the Unity engine's player loop: object registry, messages, coroutines, cloning,
// deferred destruction and scene loading. The host drives it through UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string pendingScene;
        internal static string activeScene;
        internal static int building;
        internal static event Action Updating;
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static void Register(GameObject go) => all.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => all.Where(g => !g.isAsset && g.activeInHierarchy).ToList();

        // Finds a method by name on the runtime type or its bases, most derived first, public or not.
        // paramCount -1 takes any method of that name with at most one parameter.
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            if (methods.TryGetValue((type, name, paramCount), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && (paramCount < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == paramCount));
                if (found != null) break;
            }
            methods[(type, name, paramCount)] = found;
            return found;
        }

        internal static void Send(MonoBehaviour mb, string name, object value = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, -1);
            if (m == null) return;
            try
            {
                m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object.
        internal static void Refresh(Component c)
        {
            if (!(c is MonoBehaviour mb) || building > 0 || c.gameObject.isAsset) return;
            GameObject go = c.gameObject;
            if (go.activeInHierarchy && !mb.awoken && !mb.destroyed)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool shouldLive = mb.awoken && mb.enabledSelf && go.activeInHierarchy && !mb.destroyed && go.components.Contains(mb);
            if (shouldLive && !mb.live)
            {
                mb.live = true;
                Send(mb, "OnEnable");
            }
            else if (!shouldLive && mb.live)
            {
                mb.live = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void Refresh(GameObject go)
        {
            foreach (Component c in go.components.ToList()) Refresh(c);
            foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
        }

        internal static void Build(Action builder)
        {
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            if (building == 0)
            {
                foreach (GameObject go in all.Where(g => g.transform.parent == null).ToList()) Refresh(go);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            coroutines.Remove(co);
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                // As in Unity: logged, and the coroutine ends; the frame goes on.
                Debug.LogException(e);
                return;
            }
            if (!more) return;
            // Only WaitForSeconds sets a delay. Any other yielded value, a Coroutine or an
            // AsyncOperation included, resumes the routine on the next frame, because lastFrame
            // stops it from stepping again this frame. Unity instead waits until a yielded
            // coroutine or operation has finished.
            co.resumeTime = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : Time.time;
            coroutines.Add(co);
        }

        private static IEnumerable<MonoBehaviour> Live()
            => SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.live).ToList();

        internal static void Frame(float dt)
        {
            float scaled = dt * Time.timeScale;
            Time.time += scaled;
            Time.deltaTime = scaled;
            foreach (MonoBehaviour mb in Live().Where(m => !m.started))
            {
                if (!mb.live) continue;
                mb.started = true;
                Send(mb, "Start");
            }
            Time.deltaTime = Time.fixedDeltaTime;
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
            }
            Time.deltaTime = scaled;
            Updating?.Invoke();
            Call("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (co.lastFrame != Time.frameCount && Time.time >= co.resumeTime - 1e-5f) Step(co);
            }
            Call("LateUpdate");
            foreach (Object o in pendingDestroy.ToList()) DestroyNow(o);
            pendingDestroy.Clear();
            if (pendingScene != null) LoadNow();
            Time.frameCount++;
        }

        private static void Call(string message)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.live && mb.started) Send(mb, message);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            pendingDestroy.Remove(o);
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                all.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour mb)
                {
                    Refresh(mb);
                    if (mb.awoken) Send(mb, "OnDestroy");
                    coroutines.RemoveAll(co => co.owner == mb);
                }
            }
            else o.destroyed = true;
        }

        internal static void LoadNow()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in all.Where(g => !g.isAsset && !g.keptOnLoad && g.transform.parent == null).ToList()) DestroyNow(go);
            activeScene = scene;
            Build(scenes[scene]);
        }

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        // Clones original's hierarchy; beforeAwake runs on the new root before its Awake/OnEnable.
        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation, Action<GameObject> beforeAwake)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                // Objects other than GameObjects and components come back as new instances that
                // keep their default field values and get only the name set. Unity copies their
                // serialized fields into the clone.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation.Value;
                }
                beforeAwake?.Invoke(clone);
            }
            finally
            {
                building--;
            }
            Refresh(clone);
            return map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            map[source] = go;
            foreach (Component c in source.components)
            {
                if (c is Transform t)
                {
                    Transform nt = t is RectTransform ? go.transform.ReplaceWithRect() : go.transform;
                    nt.localPosition = t.localPosition;
                    nt.localRotation = t.localRotation;
                    nt.localScale = t.localScale;
                    map[t] = nt;
                    continue;
                }
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabledSelf = b.enabledSelf;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (Serializable(f.FieldType)) f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static bool Serializable(Type type)
        {
            // Any value type counts here, custom structs without [Serializable] included, so the
            // clone gets their values. Unity copies a custom struct only when it is marked
            // [Serializable].
            if (type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsDefined(typeof(SerializableAttribute), false)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0]);
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return o != null && map.TryGetValue(o, out Object mapped) ? mapped : value;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // A value of a [Serializable] class, whether in a field or inside a copied list or
            // array, comes back as the same instance, so the original and the clone share that
            // object. Unity serializes such a value, so each clone gets its own copy.
            return value;
        }
    }
}
