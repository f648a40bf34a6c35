// Stand-in for the Unity engine: Object.Instantiate's deep copy and the serialized-field rules it shares with the prefab loader (part of stubs/UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const int MaxDepth = 10;
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_CopyFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcRoot = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcRoot is null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject clone;
            Engine.s_Hold++;
            try
            {
                clone = CloneTree(srcRoot, null, map, pairs);
                clone.name = srcRoot.name + "(Clone)";
                Transform st = srcRoot.m_Transform, ct = clone.m_Transform;
                if (place)
                {
                    ct.position = position;
                    ct.rotation = rotation;
                }
                else if (!(st.m_Parent is null))
                {
                    ct.position = st.position;
                    ct.rotation = st.rotation;
                }
                foreach (KeyValuePair<Component, Component> p in pairs)
                    CopyComponent(p.Key, p.Value, map);
            }
            finally
            {
                Engine.s_Hold--;
            }
            if (clone.activeInHierarchy) Engine.ActivateTree(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name);
            if (src.m_Transform is RectTransform) dst.m_Transform.ConvertToRect();
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.hideFlags = src.hideFlags;
            Transform s = src.m_Transform, d = dst.m_Transform;
            if (!(parent is null))
            {
                d.Detach();
                d.m_Parent = parent;
                parent.m_Children.Add(d);
            }
            d.m_LocalPosition = s.m_LocalPosition;
            d.m_LocalRotation = s.m_LocalRotation;
            d.m_LocalScale = s.m_LocalScale;
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.m_AnchorMin = sr.m_AnchorMin;
                dr.m_AnchorMax = sr.m_AnchorMax;
                dr.m_AnchoredPosition = sr.m_AnchoredPosition;
                dr.m_SizeDelta = sr.m_SizeDelta;
                dr.m_Pivot = sr.m_Pivot;
            }
            map[src] = dst;
            map[s] = d;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component n = (Component)CreateInstance(c.GetType());
                dst.AttachComponent(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform child in s.m_Children.ToArray())
                CloneTree(child.m_GameObject, d, map, pairs);
            return dst;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb && dst is Behaviour db) db.m_Enabled = sb.m_Enabled;
            dst.hideFlags = src.hideFlags;
            foreach (FieldInfo f in CopyFields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, map, 0));
        }

        static Object CloneAsset(Object original)
        {
            var o = (Object)CreateInstance(original.GetType());
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = o };
            foreach (FieldInfo f in CopyFields(original.GetType()))
                f.SetValue(o, Copy(f.GetValue(original), f.FieldType, map, 0));
            o.name = original.name + "(Clone)";
            o.hideFlags = original.hideFlags;
            return o;
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            if (t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                try { return Activator.CreateInstance(t, true); }
                catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsEngineType(Type t) => t.Assembly == s_EngineAssembly;

        // Types declared by this core part: their state is copied explicitly, never by reflection.
        static bool IsCoreBase(Type t) =>
            t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
            || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);

        // Fields Unity would serialize: public or [SerializeField], not static/const/readonly, not [NonSerialized].
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (s_SerializedFields.TryGetValue(type, out FieldInfo[] r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) list.Add(f);
            r = list.ToArray();
            s_SerializedFields[type] = r;
            return r;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField")) return false;
            return IsSerializableType(f.FieldType, 0);
        }

        /// <summary>
        /// Any attribute whose type is named SerializeField or SerializeFieldAttribute counts here,
        /// whatever its namespace; Unity honours only UnityEngine.SerializeField.
        /// </summary>
        static bool HasAttribute(MemberInfo m, string name)
        {
            foreach (CustomAttributeData a in m.CustomAttributes)
                if (a.AttributeType.Name == name || a.AttributeType.Name == name + "Attribute") return true;
            return false;
        }

        static bool IsSerializableType(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsPointer || t.IsByRef) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && depth == 0 && IsSerializableType(t.GetElementType(), 1);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return depth == 0 && IsSerializableType(t.GetGenericArguments()[0], 1);
            if (t.IsGenericTypeDefinition || t.ContainsGenericParameters) return false;
            if (IsEngineType(t)) return !t.IsAbstract;
            return IsUserSerializable(t) && !t.IsAbstract && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        // A [Serializable] type of the game or a plug-in (Unity does not serialize the .NET library's own types).
        static bool IsUserSerializable(Type t)
        {
            if (!t.IsDefined(typeof(SerializableAttribute), false) || t == typeof(object)) return false;
            string asm = t.Assembly.GetName().Name;
            return t.Assembly != typeof(object).Assembly && !asm.StartsWith("System", StringComparison.Ordinal)
                && !asm.StartsWith("Microsoft", StringComparison.Ordinal) && asm != "netstandard" && asm != "mscorlib";
        }

        // Fields Instantiate copies: the serialized ones of game types; every copyable field of engine stand-in types.
        static FieldInfo[] CopyFields(Type type)
        {
            if (s_CopyFields.TryGetValue(type, out FieldInfo[] r)) return r;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !IsCoreBase(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsStatic || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (IsEngineType(t) ? IsEngineCopyable(f.FieldType) : IsSerialized(f)) list.Add(f);
                }
            r = list.ToArray();
            s_CopyFields[type] = r;
            return r;
        }

        static bool IsEngineCopyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer) return false;
            if (t.IsArray) return IsEngineCopyable(t.GetElementType());
            if (t.IsGenericType)
            {
                Type g = t.GetGenericTypeDefinition();
                if (g == typeof(List<>) || g == typeof(Dictionary<,>))
                    foreach (Type a in t.GetGenericArguments())
                        if (!IsEngineCopyable(a)) return false;
                if (g == typeof(List<>) || g == typeof(Dictionary<,>)) return true;
            }
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
            return IsEngineType(t) || IsUserSerializable(t);
        }

        // Deep copy: Object references are remapped into the clone when they point inside the original.
        static object Copy(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (v is Delegate) return null;
            if (depth > MaxDepth) return v;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                Type et = t.GetElementType();
                Array n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                    n.SetValue(Copy(a.GetValue(i), et, map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var src = (IList)v;
                var n = (IList)Activator.CreateInstance(t, src.Count);
                foreach (object e in src)
                    n.Add(Copy(e, et, map, depth + 1));
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] ga = t.GetGenericArguments();
                var n = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)v)
                    n[Copy(e.Key, ga[0], map, depth + 1)] = Copy(e.Value, ga[1], map, depth + 1);
                return n;
            }
            if (t.IsValueType)
            {
                if (IsEngineType(t) && t.Namespace == "UnityEngine") return v; // plain math values
                object box = RuntimeHelpers.GetObjectValue(v);
                foreach (FieldInfo f in CopyFields(t))
                    f.SetValue(box, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
                return box;
            }
            if (IsEngineType(t) || IsUserSerializable(t))
            {
                if (t.IsAbstract || t.IsGenericTypeDefinition) return v;
                object n = CreateInstance(t);
                foreach (FieldInfo f in CopyFields(t))
                    f.SetValue(n, Copy(f.GetValue(v), f.FieldType, map, depth + 1));
                return n;
            }
            return v;
        }

        // Unity's deserialization never leaves serialized strings, arrays, lists or [Serializable] objects null.
        internal static void FillNulls(object target, int depth)
        {
            if (target == null || depth > 6) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                Type t = f.FieldType;
                if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum) continue;
                object v = f.GetValue(target);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsValueType) continue;
                    else if (t.IsAbstract) continue;
                    else v = CreateInstance(t);
                    f.SetValue(target, v);
                }
                if (!t.IsArray && !t.IsValueType && t != typeof(string) && !(v is IList))
                    FillNulls(v, depth + 1);
            }
        }
    }
}
