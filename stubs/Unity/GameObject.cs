// Stand-in for UnityEngine.GameObject: components, activation, tags and the static finds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool assetRoot;
        internal bool keptOnLoad;
        private string objectName;

        /// <summary>
        /// This stub accepts any string as a tag, and the tag finds only compare strings. Unity
        /// throws when a tag that is not defined in the project's tags is set or searched for.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            objectName = name;
            Attach(new Transform());
            Engine.Register(this);
        }

        public override string name { get => objectName; set => objectName = value; }

        public Transform transform { get; internal set; }

        // Prefabs are kept out of the scene, children added later included.
        internal bool isAsset => assetRoot || (transform.parent != null && transform.parent.gameObject.isAsset);

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.Refresh(this);
        }

        public bool CompareTag(string t) => tag == t;

        internal void Attach(Component c)
        {
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform == null) components.Add(t);
                else components[0] = t;
                transform = t;
            }
            else components.Add(c);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            }
            if (type == typeof(RectTransform)) return transform is RectTransform r ? r : transform.ReplaceWithRect();
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Engine.Refresh(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)components.FirstOrDefault(c => c is T);

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => InChildren<T>(includeInactive).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        private IEnumerable<T> InChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (T c in components.OfType<T>()) yield return c;
            foreach (Transform child in transform.children.ToList())
            {
                foreach (T c in child.gameObject.InChildren<T>(includeInactive)) yield return c;
            }
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null);

        /// <summary>
        /// A message that no behaviour handles is ignored without a word here. With its default
        /// option, Unity logs an error saying the message has no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(mb, methodName, value);
            }
        }

        /// <summary>
        /// Only the object's own name matches here. Unity also accepts a path of names joined by
        /// slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.SceneObjects().FirstOrDefault(g => g.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.SceneObjects().Where(g => g.tag == tag).ToArray();
    }
}
