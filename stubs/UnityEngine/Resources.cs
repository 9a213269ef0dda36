// Plain stand-in for the Unity engine: Resources.Load and the loader of views (the stand-in's prefabs).
//
// Resources.Load("a/b") finds <resources root>/a/b.<any extension> (Unity's rule). The root is
// Player.Reset's resourcesRoot (default <app folder>/Resources).
//   - "*.prefab" is a view (form below) and loads as a GameObject asset: not in the scene, no Awake;
//     loaded once and cached (loading twice gives the same asset); Instantiate puts a clone in the scene.
//     Load<SomeComponent>(path) gives that component of the view's root.
//   - A ScriptableObject subclass requested by type: the file holds `field=value` lines (values as in
//     views below; a string field also takes an unquoted value; '#' starts a comment line) set on an
//     instance made with ScriptableObject.CreateInstance.
//   - Anything else loads as a TextAsset (text, bytes, name = file name without extension).
//   - Sprite / Texture / Texture2D requested and no file: a blank placeholder carrying the name.
//   - Otherwise no file: null.
//
// View form (one object a line, two spaces a level, the first line is the root):
//
//   # comment lines start with '#'; a '#' after a space outside quotes and brackets ends the line too
//   PanelName : RectTransform(size=[720,1280])
//     child : Image(sprite="bg") Button
//     hidden ! : Text(text="hello")
//       grandchild : Animator(clips="victory:1.5 0.8=AddDoubleHitScore; defeated:1.2 1.2=PopupDefeatedResult")
//     Scroll View : ScrollRect(content="Scroll View/Viewport/Content")
//       Viewport
//         Content
//
//   `name [!] [: Component Component(member=value, ...) ...]`. Names may hold spaces; " : " separates.
//   '!' after the name: the object starts inactive.
//   Components resolve by simple type name (or full name) over all loaded assemblies, game types first.
//   Every object already has a RectTransform; listing `RectTransform(...)` only sets its values.
//   Members: a field (any visibility, through base classes) first, else a settable property.
//   RectTransform also takes `size` (= sizeDelta) and `pos` (= anchoredPosition).
//   Values: numbers; true / false; null; enum names; "strings" (with \" \\ \n escapes);
//   [x,y] / [x,y,z] / [x,y,z,w] for Vector2/3/4, Quaternion (Euler angles), Rect (x,y,w,h), and for
//   arrays / List<T> (elements in the same forms); colours #RRGGBB or #RRGGBBAA (Color).
//   A string given to a Sprite / Texture member: a blank placeholder carrying that name.
//   A string given to a GameObject / Component member: the view's object at that path below the root
//   ("" = the root), the component of that type on it.
//   An unknown component or member, or a value that does not convert, throws naming the file and line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
        internal static void ClearCache() => sCache.Clear();
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            type = type ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            string file = FindFile(path, type);
            string key = (file ?? path) + "|" + (typeof(ScriptableObject).IsAssignableFrom(type) ? type.FullName : "");
            if (!sCache.TryGetValue(key, out var asset) || Object.IsNull(asset))
            {
                asset = LoadFile(file, path, type);
                if (asset != null) sCache[key] = asset;
            }
            if (asset == null) return null;
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        static string FindFile(string path, Type type)
        {
            string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name && !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).ToList();
            if (files.Count == 0) return null;
            bool wantsView = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object);
            var view = files.FirstOrDefault(f => f.EndsWith(".prefab"));
            if (wantsView && view != null) return view;
            return files.FirstOrDefault(f => !f.EndsWith(".prefab")) ?? files[0];
        }

        static Object LoadFile(string file, string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (file == null)
            {
                if (type == typeof(Sprite)) return Sprite.Placeholder(name);
                if (type == typeof(Texture) || type == typeof(Texture2D)) return Texture2D.Placeholder(name);
                return null;
            }
            if (file.EndsWith(".prefab")) return ViewLoader.Load(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && type != typeof(ScriptableObject))
                return ViewLoader.LoadSettings(file, type);
            if (type == typeof(Sprite)) return Sprite.Placeholder(name);
            if (type == typeof(Texture) || type == typeof(Texture2D)) return Texture2D.Placeholder(name);
            return new TextAsset(File.ReadAllBytes(file), name);
        }
    }

    internal static class ViewLoader
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static Dictionary<string, Type> sTypes;

        sealed class ViewError : Exception { public ViewError(string m) : base(m) { } }

        internal static GameObject Load(string file)
        {
            var lines = File.ReadAllLines(file, Encoding.UTF8);
            var stack = new List<GameObject>();
            GameObject root = null;
            var refs = new List<Action<GameObject>>();   // object references, resolved after all objects exist
            for (int i = 0; i < lines.Length; i++)
            {
                string where = file + ":" + (i + 1);
                try
                {
                    string line = StripComment(lines[i]).TrimEnd();
                    if (line.Trim().Length == 0) continue;
                    int spaces = line.Length - line.TrimStart(' ').Length;
                    if (line.TrimStart(' ').StartsWith("\t")) throw new ViewError("tabs are not allowed for indentation");
                    if (spaces % 2 != 0) throw new ViewError("indentation must be two spaces a level");
                    int level = spaces / 2;
                    if (root != null && level == 0) throw new ViewError("a view has one root (the first line)");
                    if (level > stack.Count) throw new ViewError("indented more than one level below the line above");
                    string body = line.Trim(), comps = "";
                    int sep = body.IndexOf(" : ", StringComparison.Ordinal);
                    if (sep >= 0) { comps = body.Substring(sep + 3); body = body.Substring(0, sep); }
                    else if (body.EndsWith(" :")) body = body.Substring(0, body.Length - 2);
                    body = body.Trim();
                    bool inactive = body.EndsWith("!");
                    if (inactive) body = body.Substring(0, body.Length - 1).TrimEnd();
                    if (body.Length == 0) throw new ViewError("missing object name");
                    var go = new GameObject(body, true);
                    go.mAssetPath = file;
                    if (inactive) go.mActiveSelf = false;
                    if (level == 0) root = go;
                    else
                    {
                        var parent = stack[level - 1].transform;
                        go.transform.mParent = parent;
                        parent.mChildren.Add(go.transform);
                    }
                    if (stack.Count > level) stack.RemoveRange(level, stack.Count - level);
                    stack.Add(go);
                    AddComponents(go, comps, where, refs);
                }
                catch (ViewError e) { throw new FormatException(where + ": " + e.Message); }
            }
            if (root == null) throw new FormatException(file + ": empty view");
            foreach (var r in refs) r(root);
            return root;
        }

        internal static ScriptableObject LoadSettings(string file, Type type)
        {
            var so = ScriptableObject.CreateInstance(type);
            so.name = Path.GetFileNameWithoutExtension(file);
            var lines = File.ReadAllLines(file, Encoding.UTF8);
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                try
                {
                    if (eq <= 0) throw new ViewError("expected field=value");
                    SetMember(so, line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim(), null, null);
                }
                catch (ViewError e) { throw new FormatException(file + ":" + (i + 1) + ": " + e.Message); }
            }
            return so;
        }

        static string StripComment(string line)
        {
            if (line.TrimStart().StartsWith("#")) return "";
            int hash = Scan(line, 0, (i, depth) => line[i] == '#' && depth == 0 && i > 0 && char.IsWhiteSpace(line[i - 1]));
            return hash < 0 ? line : line.Substring(0, hash);
        }

        static void AddComponents(GameObject go, string text, string where, List<Action<GameObject>> refs)
        {
            int p = 0;
            while (true)
            {
                while (p < text.Length && char.IsWhiteSpace(text[p])) p++;
                if (p >= text.Length) break;
                int start = p;
                while (p < text.Length && (char.IsLetterOrDigit(text[p]) || text[p] == '_' || text[p] == '.')) p++;
                if (p == start) throw new ViewError("unexpected '" + text[p] + "' in the component list");
                string typeName = text.Substring(start, p - start);
                var type = ResolveType(typeName);
                if (type == null) throw new ViewError("unknown component '" + typeName + "'");
                var comp = go.AddComponent(type);
                if (p < text.Length && text[p] == '(')
                {
                    int close = FindClose(text, p);
                    if (close < 0) throw new ViewError("missing ')' after " + typeName + "(");
                    foreach (var arg in SplitTop(text.Substring(p + 1, close - p - 1), ','))
                    {
                        if (arg.Trim().Length == 0) continue;
                        int eq = arg.IndexOf('=');
                        if (eq <= 0) throw new ViewError(typeName + ": expected member=value, got '" + arg.Trim() + "'");
                        SetMember(comp, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim(), refs, typeName);
                    }
                    p = close + 1;
                }
            }
        }

        // Walks s from `from`, passing over quoted strings (with their \ escapes): gives each other character's
        // index and the bracket depth after it ('(' and '[' open, ')' and ']' close) to stop; returns the first
        // index stop accepts, or -1.
        static int Scan(string s, int from, Func<int, int, bool> stop)
        {
            bool quote = false; int depth = 0;
            for (int i = from; i < s.Length; i++)
            {
                char c = s[i];
                if (quote) { if (c == '\\') i++; else if (c == '"') quote = false; continue; }
                if (c == '"') quote = true;
                else if (c == '(' || c == '[') depth++;
                else if (c == ')' || c == ']') depth--;
                if (stop(i, depth)) return i;
            }
            return -1;
        }

        static int FindClose(string s, int open)
        {
            return Scan(s, open, (i, depth) => depth == 0 && (s[i] == ')' || s[i] == ']'));
        }

        static List<string> SplitTop(string s, char sep)
        {
            var parts = new List<string>();
            int start = 0;
            Scan(s, 0, (i, depth) =>
            {
                if (s[i] == sep && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
                return false;
            });
            parts.Add(s.Substring(start));
            return parts;
        }

        static Type ResolveType(string name)
        {
            if (sTypes == null || !sTypes.ContainsKey(name)) BuildTypes();   // assemblies loaded since may hold it
            return sTypes.TryGetValue(name, out var found) ? found : null;
        }

        static void BuildTypes()
        {
            sTypes = new Dictionary<string, Type>();
            var stubs = typeof(Component).Assembly;
            LoadReferencedAssemblies();
            // game (and other) assemblies first, then the stand-ins
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == stubs ? 1 : 0))
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types)
                {
                    if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericTypeDefinition) continue;
                    if (!sTypes.ContainsKey(t.Name)) sTypes[t.Name] = t;
                    if (t.FullName != null && !sTypes.ContainsKey(t.FullName)) sTypes[t.FullName] = t;
                }
            }
        }

        // The game assembly may not be loaded yet when a host only touched the stand-ins: load what the
        // loaded assemblies reference (framework assemblies aside).
        static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (todo.Count > 0)
            {
                var asm = todo.Dequeue();
                if (IsFramework(asm.GetName().Name)) continue;
                foreach (var r in asm.GetReferencedAssemblies())
                {
                    if (IsFramework(r.Name) || !seen.Add(r.Name)) continue;
                    try { todo.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
            }
        }
        static bool IsFramework(string n) => n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard";

        static void SetMember(object target, string member, string raw, List<Action<GameObject>> refs, string compName)
        {
            if (target is RectTransform)
            {
                if (member == "size") member = "sizeDelta";
                else if (member == "pos") member = "anchoredPosition";
            }
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var f = t.GetField(member, Members);
                if (f != null && !f.IsLiteral && !f.IsStatic)
                {
                    Assign(f.FieldType, raw, v => f.SetValue(target, v), refs);
                    return;
                }
            }
            for (var t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                var p = t.GetProperty(member, Members);
                if (p != null && p.GetIndexParameters().Length == 0 && p.SetMethod != null)
                {
                    Assign(p.PropertyType, raw, v => p.SetValue(target, v), refs);
                    return;
                }
            }
            throw new ViewError((compName ?? target.GetType().Name) + " has no field or settable property '" + member + "'");
        }

        static void Assign(Type type, string raw, Action<object> set, List<Action<GameObject>> refs)
        {
            if ((typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)) && raw.StartsWith("\"") && refs != null)
            {
                string path = Unquote(raw);
                refs.Add(root =>
                {
                    var t = path.Length == 0 ? root.transform : root.transform.Find(path);
                    if (t == null) throw new FormatException("view " + root.mAssetPath + ": no object at path '" + path + "'");
                    object v = type == typeof(GameObject) ? (object)t.gameObject : t.gameObject.GetComponent(type);
                    if (v == null) throw new FormatException("view " + root.mAssetPath + ": '" + path + "' has no " + type.Name);
                    set(v);
                });
                return;
            }
            set(Convert(raw, type));
        }

        static string Unquote(string raw)
        {
            raw = raw.Trim();
            if (raw.Length < 2 || raw[0] != '"' || raw[raw.Length - 1] != '"') throw new ViewError("bad string " + raw);
            var sb = new StringBuilder();
            for (int i = 1; i < raw.Length - 1; i++)
            {
                char c = raw[i];
                if (c == '\\' && i + 1 < raw.Length - 1)
                {
                    char n = raw[++i];
                    sb.Append(n == 'n' ? '\n' : n == 't' ? '\t' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static float[] Numbers(string raw)
        {
            var inner = raw.Trim();
            if (!inner.StartsWith("[") || !inner.EndsWith("]")) throw new ViewError("expected [x,y,...], got " + raw);
            return SplitTop(inner.Substring(1, inner.Length - 2), ',').Select(s => float.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray();
        }

        internal static object Convert(string raw, Type type)
        {
            raw = raw.Trim();
            try
            {
                if (raw == "null" && !type.IsValueType) return null;
                var u = Nullable.GetUnderlyingType(type);
                if (u != null) type = u;
                bool quoted = raw.StartsWith("\"");
                if (type == typeof(string)) return quoted ? Unquote(raw) : raw;
                if (type == typeof(Sprite)) return Sprite.Placeholder(quoted ? Unquote(raw) : raw);
                if (type == typeof(Texture) || type == typeof(Texture2D)) return Texture2D.Placeholder(quoted ? Unquote(raw) : raw);
                if (type == typeof(bool)) return bool.Parse(raw);
                if (type.IsEnum)
                {
                    if (int.TryParse(raw, out int n)) return Enum.ToObject(type, n);
                    return Enum.Parse(type, string.Join(",", raw.Split('|').Select(s => s.Trim())));
                }
                if (type.IsPrimitive || type == typeof(decimal)) return System.Convert.ChangeType(double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
                if (type == typeof(Color))
                {
                    Color c;
                    if (raw.StartsWith("#"))
                    {
                        string h = raw.Substring(1);
                        if (h.Length != 6 && h.Length != 8) throw new ViewError("colour must be #RRGGBB or #RRGGBBAA: " + raw);
                        byte B(int i) => byte.Parse(h.Substring(i, 2), NumberStyles.HexNumber);
                        c = new Color(B(0) / 255f, B(2) / 255f, B(4) / 255f, h.Length == 8 ? B(6) / 255f : 1f);
                    }
                    else { var f = Numbers(raw); c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
                    return c;
                }
                if (type == typeof(Vector2)) { var f = Numbers(raw); return new Vector2(f[0], f[1]); }
                if (type == typeof(Vector3)) { var f = Numbers(raw); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
                if (type == typeof(Quaternion)) { var f = Numbers(raw); return Quaternion.Euler(f[0], f[1], f.Length > 2 ? f[2] : 0); }
                if (type == typeof(Rect)) { var f = Numbers(raw); return new Rect(f[0], f[1], f[2], f[3]); }
                if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    if (!raw.StartsWith("[") || !raw.EndsWith("]")) throw new ViewError("expected [a, b, ...] for " + type.Name);
                    var inner = raw.Substring(1, raw.Length - 2);
                    var items = inner.Trim().Length == 0 ? new List<string>() : SplitTop(inner, ',');
                    var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                    foreach (var it in items) list.Add(Convert(it, elem));
                    if (!type.IsArray) return list;
                    var arr = Array.CreateInstance(elem, list.Count);
                    list.CopyTo(arr, 0);
                    return arr;
                }
                if (quoted && typeof(Object).IsAssignableFrom(type))
                {
                    // other asset kinds (e.g. a sound): a blank one carrying the name when it can be made
                    try
                    {
                        var o = (Object)Activator.CreateInstance(type, true);
                        o.name = Unquote(raw);
                        return o;
                    }
                    catch (MissingMethodException) { }
                }
                if (quoted && type == typeof(object)) return Unquote(raw);
            }
            catch (ViewError) { throw; }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                throw new ViewError("cannot read " + raw + " as " + type.Name + " (" + e.Message + ")");
            }
            throw new ViewError("cannot set a " + type.Name + " from " + raw);
        }
    }
}
