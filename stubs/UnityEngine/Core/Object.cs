// Stand-in for the Unity engine: UnityEngine.Object and HideFlags (part of stubs/UnityEngine, core object model).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61,
    }

    public class Object
    {
        static int s_nextId;
        readonly int m_InstanceID = ++s_nextId;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name
        {
            // Reading the name of a destroyed object still returns the stored name here, where
            // Unity throws a MissingReferenceException.
            get => this is Component c && !(c.m_GameObject is null) ? c.m_GameObject.m_Name : m_Name;
            set
            {
                if (this is Component c && !(c.m_GameObject is null)) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => m_InstanceID;

        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        internal static bool IsAlive(Object o) => !(o is null) && !o.m_Destroyed;

        public static implicit operator bool(Object exists) => IsAlive(exists);

        // Unity: a destroyed object compares equal to null (and to any other destroyed object).
        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return xAlive == yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, false, default, default);

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, false, default, default);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, true, position, rotation);

        public static void Destroy(Object obj) => Engine.QueueDestroy(obj, 0f);

        public static void Destroy(Object obj, float t) => Engine.QueueDestroy(obj, t);

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            // Any live GameObject gets the flag here, root or child. Unity acts only on root
            // GameObjects, or on components of root GameObjects, and logs a warning for the rest.
            if (IsAlive(go)) go.m_DontDestroyOnLoad = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.EnumerateSceneObjects(type, false))
                return o;
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object[] FindObjectsOfType(Type type) => new List<Object>(Engine.EnumerateSceneObjects(type, false)).ToArray();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (Object o in Engine.EnumerateSceneObjects(typeof(T), false))
                list.Add((T)o);
            return list.ToArray();
        }
    }
}
