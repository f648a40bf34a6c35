// Stand-in for the Unity engine: the prefab file loader behind Resources.Load (part of stubs/UnityEngine).
//
// A prefab is a plain UTF-8 text file <Resources>/<path>.prefab:
//   # comment
//   Cav_Login: Canvas, LoginView                    the first object line is the prefab root
//   Cav_Login/Panel (inactive): Image               "(inactive)": the object starts with activeSelf = false
//   Cav_Login/Panel/BtnLogin: Button, SingleUIResponse
//     Text.text = Log in                            indented lines set members of a component (Type.member = value)
//     LoginView.btnLogin = @Panel/BtnLogin          an object reference: path relative to the root ("@" alone = the root);
//                                                   the member's type picks GameObject, Transform or the component there
//     SomeComp.count = 3                            numbers, true/false, enum names, text ("quoted" keeps spaces; \n)
//     SomeComp.offset = (1,2,3)                     vectors, colours (r,g,b[,a]), rects: the numbers of a constructor
//     SomeComp.items = [@A, @B]                     arrays and List<T>
//     SomeComp.prefab = res:2D/ItemPrefab           an asset loaded with Resources.Load
//     SomeComp.target = null                        stays null (and is not auto-wired)
//     GameObject.tag = Player                       "GameObject" names the object itself; Transform/RectTransform work too
// Type.a.b = v sets a member inside a [Serializable] field; Type.a.2.b = v inside the third item of an array a. Component types are found by simple or full name in every
// loaded assembly (the game's included). The component of a field line is looked up on the object above it, then on
// its children, then on its parents. Objects under a RectTransform, or with uGUI/Canvas components, get a RectTransform.
// Auto-wiring, after the listed values: every serialized field (public or [SerializeField], not [NonSerialized], not
// static) of a game component that holds a UnityEngine.Object type and is still null gets a new child object named
// after the field carrying that type (GameObject: a plain child; Transform: the child's transform; an asset type such as
// Sprite: a blank asset named after the field; abstract types and interfaces are skipped). Components created that way
// are wired the same way, to a depth of 2. Serialized strings, arrays, lists and [Serializable] objects left null
// become empty, as Unity's deserialization leaves them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabLoader
    {
        const int WireDepth = 2;
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>(StringComparer.Ordinal);
        static bool s_LoadedReferences;

        sealed class Context
        {
            internal string File;
            internal GameObject Root;
            internal string RootName;
            internal readonly Dictionary<string, GameObject> ByPath = new Dictionary<string, GameObject>(StringComparer.Ordinal);
            internal readonly List<GameObject> Order = new List<GameObject>();
            internal readonly HashSet<(object, string)> Explicit = new HashSet<(object, string)>();
        }

        internal static GameObject Load(string file, Action<GameObject> register)
        {
            string[] lines = System.IO.File.ReadAllLines(file, Encoding.UTF8);
            var ctx = new Context { File = file };
            var fields = new List<(GameObject obj, string text, int line)>();
            Engine.s_AssetDepth++;
            try
            {
                GameObject current = null;
                for (int i = 0; i < lines.Length; i++)
                {
                    string raw = lines[i];
                    string trimmed = raw.Trim();
                    if (trimmed.Length == 0 || trimmed[0] == '#') continue;
                    if (char.IsWhiteSpace(raw[0]))
                    {
                        if (current is null) Error(ctx, i, "field line before any object");
                        else fields.Add((current, trimmed, i));
                        continue;
                    }
                    current = ObjectLine(ctx, trimmed, i, register);
                }
                if (ctx.Root is null) throw new FormatException(file + ": no objects");
                foreach (var f in fields)
                    FieldLine(ctx, f.obj, f.text, f.line);
                foreach (GameObject go in ctx.Order.ToArray())
                    foreach (Component c in go.m_Components.ToArray())
                        Wire(ctx, c, 0);
                return ctx.Root;
            }
            finally
            {
                Engine.s_AssetDepth--;
            }
        }

        static void Error(Context ctx, int line, string message) =>
            Debug.LogError(ctx.File + ":" + (line + 1) + ": " + message);

        static GameObject ObjectLine(Context ctx, string text, int line, Action<GameObject> register)
        {
            int colon = text.IndexOf(':');
            string path = (colon >= 0 ? text.Substring(0, colon) : text).Trim();
            string comps = colon >= 0 ? text.Substring(colon + 1) : "";
            bool inactive = false;
            if (path.EndsWith("(inactive)", StringComparison.Ordinal))
            {
                inactive = true;
                path = path.Substring(0, path.Length - "(inactive)".Length).TrimEnd();
            }
            GameObject go;
            if (ctx.Root is null)
            {
                go = new GameObject(path);
                ctx.Root = go;
                ctx.RootName = path;
                ctx.ByPath[""] = go;
                ctx.Order.Add(go);
                register(go);
            }
            else
            {
                string rel = path == ctx.RootName ? "" : path.StartsWith(ctx.RootName + "/", StringComparison.Ordinal) ? path.Substring(ctx.RootName.Length + 1) : path;
                go = GetOrCreate(ctx, rel);
            }
            if (inactive) go.m_ActiveSelf = false;
            foreach (string part in comps.Split(','))
            {
                string name = part.Trim();
                if (name.Length == 0) continue;
                Type t = ResolveType(name);
                if (t == null || !typeof(Component).IsAssignableFrom(t))
                {
                    Error(ctx, line, "unknown component type '" + name + "'");
                    continue;
                }
                try { go.AddComponent(t); }
                catch (Exception e) { Error(ctx, line, "cannot add " + name + ": " + e.Message); }
            }
            return go;
        }

        static GameObject GetOrCreate(Context ctx, string rel)
        {
            if (ctx.ByPath.TryGetValue(rel, out GameObject go)) return go;
            int slash = rel.LastIndexOf('/');
            GameObject parent = slash < 0 ? ctx.Root : GetOrCreate(ctx, rel.Substring(0, slash));
            go = NewChild(parent, slash < 0 ? rel : rel.Substring(slash + 1));
            ctx.ByPath[rel] = go;
            ctx.Order.Add(go);
            return go;
        }

        static GameObject NewChild(GameObject parent, string name)
        {
            var go = new GameObject(name);
            if (parent.m_Transform is RectTransform) go.m_Transform.ConvertToRect();
            go.m_Transform.SetParent(parent.m_Transform, false);
            return go;
        }

        // ---- field lines ----

        static void FieldLine(Context ctx, GameObject go, string text, int line)
        {
            int eq = text.IndexOf('=');
            if (eq < 0)
            {
                Error(ctx, line, "expected 'Type.member = value'");
                return;
            }
            string[] parts = text.Substring(0, eq).Trim().Split('.');
            string value = text.Substring(eq + 1).Trim();
            for (int k = 1; k < parts.Length; k++)
            {
                object target = FindTarget(go, string.Join(".", parts, 0, k));
                if (target == null) continue;
                try
                {
                    SetPath(ctx, target, parts, k, value);
                    ctx.Explicit.Add((target, parts[k]));
                }
                catch (Exception e)
                {
                    Error(ctx, line, e.Message);
                }
                return;
            }
            Error(ctx, line, "no component for '" + text.Substring(0, eq).Trim() + "' on '" + go.name + "', its children or its parents");
        }

        static object FindTarget(GameObject go, string typeName)
        {
            if (typeName == "GameObject" || typeName == "UnityEngine.GameObject") return go;
            foreach (Component c in go.m_Components)
                if (TypeMatches(c.GetType(), typeName)) return c;
            foreach (Component c in go.EnumerateChildren(true))
                if (TypeMatches(c.GetType(), typeName)) return c;
            for (Transform p = go.m_Transform.m_Parent; !(p is null); p = p.m_Parent)
                foreach (Component c in p.m_GameObject.m_Components)
                    if (TypeMatches(c.GetType(), typeName)) return c;
            return null;
        }

        static bool TypeMatches(Type type, string name)
        {
            for (Type t = type; t != null; t = t.BaseType)
                if (t.Name == name || t.FullName == name || (t.FullName != null && t.FullName.Replace('+', '.') == name)) return true;
            foreach (Type i in type.GetInterfaces())
                if (i.Name == name || i.FullName == name) return true;
            return false;
        }

        // Sets parts[i..] on target (a boxed struct is updated in place and written back by the caller).
        static void SetPath(Context ctx, object target, string[] parts, int i, string value)
        {
            MemberInfo m = FindMember(target.GetType(), parts[i]);
            if (m == null) throw new MissingMemberException(target.GetType().Name + " has no field or property '" + parts[i] + "'");
            Type mt = m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
            object v;
            if (i == parts.Length - 1) v = Parse(ctx, value, mt);
            else if (mt.IsArray && int.TryParse(parts[i + 1], out int n))
            {
                // Type.array.N.member = v: the N-th item of an array of [Serializable] objects, the array grown to hold it.
                var a = (Array)Get(m, target);
                if (a == null || a.Length <= n)
                {
                    Array b = Array.CreateInstance(mt.GetElementType(), n + 1);
                    if (a != null) Array.Copy(a, b, a.Length);
                    a = b;
                }
                object item = a.GetValue(n) ?? Cloner.CreateInstance(mt.GetElementType());
                if (i + 2 < parts.Length) SetPath(ctx, item, parts, i + 2, value);
                else item = Parse(ctx, value, mt.GetElementType());
                a.SetValue(item, n);
                v = a;
            }
            else
            {
                v = Get(m, target) ?? Cloner.CreateInstance(mt);
                SetPath(ctx, v, parts, i + 1, value);
            }
            if (m is FieldInfo fi) fi.SetValue(target, v);
            else ((PropertyInfo)m).SetValue(target, v);
        }

        static object Get(MemberInfo m, object target) =>
            m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).CanRead ? ((PropertyInfo)m).GetValue(target) : null;

        static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, flags);
                if (f != null && !f.IsLiteral) return f;
                PropertyInfo p = t.GetProperty(name, flags);
                if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        // ---- values ----

        static object Parse(Context ctx, string s, Type type)
        {
            s = s.Trim();
            if (s == "null") return type.IsValueType ? Activator.CreateInstance(type) : null;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object)) return Unquote(s);
            if (type == typeof(bool)) return s == "1" || bool.Parse(s);
            if (type.IsEnum) return Enum.Parse(type, s.Replace('|', ','), true);
            if (type == typeof(char)) return Unquote(s)[0];
            if (type.IsPrimitive || type == typeof(decimal))
                return Convert.ChangeType(double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            if (type.IsArray)
            {
                List<string> items = SplitList(s);
                Array a = Array.CreateInstance(type.GetElementType(), items.Count);
                for (int i = 0; i < items.Count; i++)
                    a.SetValue(Parse(ctx, items[i], type.GetElementType()), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (string item in SplitList(s))
                    list.Add(Parse(ctx, item, et));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface) return Reference(ctx, s, type);
            if (s.StartsWith("(", StringComparison.Ordinal) && s.EndsWith(")", StringComparison.Ordinal)) return Construct(s, type);
            throw new FormatException("cannot read '" + s + "' as " + type.Name);
        }

        static string Unquote(string s)
        {
            if (s.Length < 2 || s[0] != '"' || s[s.Length - 1] != '"') return s;
            var sb = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length - 1)
                {
                    char n = s[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        // "[a, b]" or a single item; commas inside (), [] or quotes do not split.
        static List<string> SplitList(string s)
        {
            var items = new List<string>();
            if (s.StartsWith("[", StringComparison.Ordinal) && s.EndsWith("]", StringComparison.Ordinal)) s = s.Substring(1, s.Length - 2);
            else if (s.Length > 0)
            {
                items.Add(s);
                return items;
            }
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i == s.Length || (s[i] == ',' && depth == 0 && !quoted))
                {
                    string item = s.Substring(start, i - start).Trim();
                    if (item.Length > 0 || i < s.Length) items.Add(item);
                    start = i + 1;
                    continue;
                }
                char c = s[i];
                if (c == '"') quoted = !quoted;
                else if (!quoted && (c == '(' || c == '[')) depth++;
                else if (!quoted && (c == ')' || c == ']')) depth--;
            }
            return items;
        }

        // "(1,2,3)": the constructor of the type taking that many numbers (three numbers make a Quaternion from Euler angles).
        static object Construct(string s, Type type)
        {
            string[] parts = s.Substring(1, s.Length - 2).Split(',');
            var nums = new double[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                nums[i] = double.Parse(parts[i].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
            if (type == typeof(Quaternion) && nums.Length == 3) return Quaternion.Euler((float)nums[0], (float)nums[1], (float)nums[2]);
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                ParameterInfo[] ps = c.GetParameters();
                if (ps.Length != nums.Length) continue;
                bool numeric = true;
                foreach (ParameterInfo p in ps)
                    numeric &= p.ParameterType.IsPrimitive && p.ParameterType != typeof(bool) && p.ParameterType != typeof(char);
                if (!numeric) continue;
                var args = new object[nums.Length];
                for (int i = 0; i < nums.Length; i++)
                    args[i] = Convert.ChangeType(nums[i], ps[i].ParameterType, CultureInfo.InvariantCulture);
                return c.Invoke(args);
            }
            throw new FormatException("no constructor of " + type.Name + " takes " + nums.Length + " numbers");
        }

        static object Reference(Context ctx, string s, Type type)
        {
            if (s.StartsWith("res:", StringComparison.Ordinal))
            {
                string path = s.Substring(4).Trim();
                Object o = Resources.Load(path, type.IsInterface ? typeof(GameObject) : type);
                if (o is null) throw new FileNotFoundException("no resource '" + path + "' of type " + type.Name);
                return type.IsInterface && o is GameObject g ? (object)g.GetComponent(type) : o;
            }
            if (!s.StartsWith("@", StringComparison.Ordinal)) throw new FormatException("expected @path, res:path or null, got '" + s + "'");
            string p = s.Substring(1).Trim();
            GameObject go = Resolve(ctx, p);
            if (go is null) throw new ArgumentException("no object '" + p + "' in the prefab");
            object r = type == typeof(GameObject) || type == typeof(Object) ? go
                : typeof(Transform).IsAssignableFrom(type) ? (type.IsInstanceOfType(go.m_Transform) ? go.m_Transform : null)
                : (object)go.GetComponent(type);
            if (r == null) throw new ArgumentException("object '" + p + "' has no " + type.Name);
            return r;
        }

        static GameObject Resolve(Context ctx, string p)
        {
            if (p.Length == 0 || p == "." || p == ctx.RootName) return ctx.Root;
            Transform t = ctx.Root.m_Transform.Find(p);
            if (t is null && p.StartsWith(ctx.RootName + "/", StringComparison.Ordinal))
                t = ctx.Root.m_Transform.Find(p.Substring(ctx.RootName.Length + 1));
            return t?.m_GameObject;
        }

        // ---- auto-wiring ----

        static void Wire(Context ctx, Component c, int depth)
        {
            if (c is Transform) return;
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                Type ft = f.FieldType;
                // In Unity, a serialized object reference that is left unassigned in a prefab
                // loads as null. This stub instead gives each such field of a game component a new
                // child object, a component on a new child, or a blank asset, so code that tests
                // these fields for null after loading sees a value here where Unity would give
                // null.
                if (!typeof(Object).IsAssignableFrom(ft) || ctx.Explicit.Contains((c, f.Name)) || f.GetValue(c) != null) continue;
                if (ft.IsAbstract || ft == typeof(Object) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour)) continue;
                object value;
                if (ft == typeof(GameObject)) value = NewChild(c.m_GameObject, f.Name);
                else if (typeof(Transform).IsAssignableFrom(ft))
                {
                    GameObject child = NewChild(c.m_GameObject, f.Name);
                    if (ft == typeof(RectTransform) && !(child.m_Transform is RectTransform)) child.m_Transform.ConvertToRect();
                    value = child.m_Transform;
                }
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    GameObject child = NewChild(c.m_GameObject, f.Name);
                    try { value = child.AddComponent(ft); }
                    catch (Exception e)
                    {
                        Debug.LogError(ctx.File + ": cannot add " + ft.Name + " for " + c.GetType().Name + "." + f.Name + ": " + e.Message);
                        continue;
                    }
                    if (depth < WireDepth)
                        foreach (Component cc in child.m_Components.ToArray())
                            Wire(ctx, cc, depth + 1);
                    else
                        foreach (Component cc in child.m_Components.ToArray())
                            FillNulls(cc);
                }
                else
                {
                    // Unity never creates an asset for an unassigned field; here the field gets a
                    // fresh instance of its own type, named after the field.
                    var asset = (Object)Cloner.CreateInstance(ft);
                    asset.name = f.Name;
                    value = asset;
                }
                f.SetValue(c, value);
            }
            FillNulls(c);
        }

        static void FillNulls(Component c)
        {
            if (c is Transform || c.GetType().Assembly == typeof(Object).Assembly) return;
            Cloner.FillNulls(c, 0);
        }

        // ---- type names ----

        internal static Type ResolveType(string name)
        {
            if (s_Types.TryGetValue(name, out Type t)) return t;
            t = Search(name);
            if (t == null && !s_LoadedReferences)
            {
                s_LoadedReferences = true;
                Assembly entry = Assembly.GetEntryAssembly();
                if (entry != null)
                    foreach (AssemblyName an in entry.GetReferencedAssemblies())
                        try { Assembly.Load(an); } catch (Exception) { }
                t = Search(name);
            }
            if (t != null) s_Types[name] = t;
            return t;
        }

        static Dictionary<string, List<Type>> s_Index;
        static int s_IndexedAssemblies;

        // By simple or full name; the engine's own types first, then Component types, then anything else.
        static Type Search(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (s_Index == null || all.Length != s_IndexedAssemblies)
            {
                s_Index = new Dictionary<string, List<Type>>(StringComparer.Ordinal);
                s_IndexedAssemblies = all.Length;
                var ordered = new List<Assembly> { typeof(Object).Assembly };
                foreach (Assembly a in all)
                    if (a != typeof(Object).Assembly) ordered.Add(a);
                foreach (Assembly a in ordered)
                {
                    if (a.IsDynamic) continue;
                    string an = a.GetName().Name;
                    if (an.StartsWith("System", StringComparison.Ordinal) || an.StartsWith("Microsoft", StringComparison.Ordinal) || an == "mscorlib" || an == "netstandard") continue;
                    Type[] types;
                    try { types = a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { types = e.Types; }
                    foreach (Type x in types)
                    {
                        if (x == null || x.FullName == null) continue;
                        foreach (string key in new[] { x.Name, x.FullName, x.FullName.Replace('+', '.') })
                        {
                            if (!s_Index.TryGetValue(key, out List<Type> list)) s_Index[key] = list = new List<Type>();
                            if (!list.Contains(x)) list.Add(x);
                        }
                    }
                }
            }
            if (!s_Index.TryGetValue(name, out List<Type> found)) return null;
            foreach (Type x in found)
                if (x.FullName == name || x.FullName.Replace('+', '.') == name) return x;
            foreach (Type x in found)
                if (typeof(Component).IsAssignableFrom(x)) return x;
            return found[0];
        }
    }
}
