// Stand-in for the Unity engine: GameObject (part of stubs/UnityEngine, core object model).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;              // part of a prefab loaded by Resources: never in the scene, gets no messages
        internal bool m_DontDestroyOnLoad;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_IsAsset = Engine.s_AssetDepth > 0;
            AttachComponent(new Transform());
            if (!m_IsAsset) Engine.AddRoot(this);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;

        /// <summary>
        /// Any string is stored as the tag here, and null becomes "Untagged". Unity throws a
        /// UnityException when the tag is not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy => !m_IsAsset && !m_Destroyed && ActiveChain;

        // activeSelf of this object and all its parents (used for assets too, as Unity's GetComponentsInChildren does).
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = m_Transform; !(t is null); t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now) Engine.ActivateTree(this);
                else Engine.DeactivateTree(this);
            }
        }

        public bool CompareTag(string tag) => m_Tag == tag;

        public Renderer renderer => GetComponent<Renderer>();

        // Sampling an animation pose needs animation curves, which the stand-in does not simulate.
        public void SampleAnimation(AnimationClip clip, float time) { }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed || componentType == null) return null;
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (typeof(RectTransform).IsAssignableFrom(componentType) && !(m_Transform is RectTransform))
                    m_Transform.ConvertToRect();
                return componentType.IsInstanceOfType(m_Transform) ? m_Transform : null;
            }
            foreach (Type req in Engine.RequiredComponents(componentType))
                if (GetComponent(req) == null) AddComponent(req);
            if (Engine.NeedsRectTransform(componentType) && !(m_Transform is RectTransform))
                m_Transform.ConvertToRect();
            if (componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name);
                return null;
            }
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (System.Reflection.TargetInvocationException e) { throw e.InnerException ?? e; }
            AttachComponent(c);
            Engine.ComponentAdded(c);
            return c;
        }

        internal void AttachComponent(Component c)
        {
            c.m_GameObject = this;
            if (c is Transform t)
            {
                m_Transform = t;
                m_Components.Insert(0, t);
            }
            else
            {
                m_Components.Add(c);
                if (!m_IsAsset) Engine.RegisterComponent(c);
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            GetComponents(list);
            return list.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in m_Components)
                if (c is T t) results.Add(t);
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (Component c in EnumerateChildren(includeInactive))
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (Component c in EnumerateChildren(includeInactive))
                if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            results.Clear();
            foreach (Component c in EnumerateChildren(false))
                if (c is T t) results.Add(t);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform p = m_Transform; !(p is null); p = p.m_Parent)
            {
                if (!p.m_GameObject.ActiveChain) continue;
                foreach (Component c in p.m_GameObject.m_Components)
                    if (c is T t) return t;
            }
            return default;
        }

        // Depth-first over this object and its descendants; inactive subtrees are skipped unless includeInactive.
        internal IEnumerable<Component> EnumerateChildren(bool includeInactive)
        {
            if (!includeInactive && !ActiveChain) yield break;
            var stack = new Stack<Transform>();
            stack.Push(m_Transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                GameObject go = t.m_GameObject;
                if (!includeInactive && !go.m_ActiveSelf) continue;
                foreach (Component c in go.m_Components.ToArray())
                    yield return c;
                for (int i = t.m_Children.Count - 1; i >= 0; i--)
                    stack.Push(t.m_Children[i]);
            }
        }

        public static GameObject Find(string name) => Engine.FindActive(name);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.EnumerateSceneGameObjects(false))
                if (go.m_Tag == tag) return go;
            return null;
        }

        public void SendMessage(string methodName) => Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false, options);
    }
}
