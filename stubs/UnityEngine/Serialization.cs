// Part of the stand-in for Unity's serializer (outside code no registry serves): which fields are serialized, cloning for
// Instantiate, and reading the JSON prefab and asset format that stands in for Unity's asset files.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly HashSet<Type> s_BaseTypes = new HashSet<Type> {
            typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (!s_Fields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != null && !s_BaseTypes.Contains(t); t = t.BaseType)
                    list.AddRange(Fields(t));
                s_Fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        private static IEnumerable<FieldInfo> Fields(Type t)
        {
            return t.GetFields(Declared).Where(f => !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized &&
                (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType));
        }

        private static bool IsUnityStruct(Type t)
        {
            // Only these four Unity structs count as serializable here, unlike Unity, whose
            // serializer also handles other built-in structs such as Vector2, Vector4 and Rect.
            return t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion) || t == typeof(Bounds);
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        private static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || IsUnityStruct(t) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray || IsList(t))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                return (!t.IsArray || t.GetArrayRank() == 1) && !e.IsArray && !IsList(e) && IsSerializable(e);
            }
            return !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Like Unity's serializer: the parameterless constructor when there is one, else no constructor at all.</summary>
        private static object New(Type t)
        {
            return t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        private static void AfterDeserialize(object o)
        {
            if (o is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                copy.name = so.name + "(Clone)";
                CopyFields(so, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
                AfterDeserialize(copy);
                return copy;
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Any other Object, one that is neither a GameObject, a Component nor a
            // ScriptableObject, is handed back itself and not copied, unlike Unity's Instantiate,
            // which returns a new copy of it, such as a material.
            if (source == null) return original;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            foreach (var c in map.Values.OfType<Component>()) AfterDeserialize(c);
            root.name = source.name + "(Clone)";
            foreach (var go in Engine.Walk(root)) go.m_IsAsset = false;
            Engine.Roots.Add(root);
            Engine.Sync(root);
            return (Object)map[original];
        }

        private static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, true) { m_ActiveSelf = src.m_ActiveSelf };
            map[src] = dst;
            map[src.transform] = dst.transform;
            // The source's local position, rotation and scale become the values of the clone's
            // root, which has no parent. For a source under a parent this differs from Unity,
            // which places the clone at the source's world position.
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                dst.m_Components.Add(copy);
                map[c] = copy;
            }
            if (parent != null) { dst.transform.m_Parent = parent; parent.m_Children.Add(dst.transform); }
            foreach (Transform child in src.transform) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        private static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map));
        }

        private static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null stays null here, even in a field of a [Serializable] class type, unlike
            // Unity's serializer, which fills such a field with a new instance.
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (t.IsPrimitive || t.IsEnum || v is string || IsUnityStruct(t)) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) copy.Add(CopyValue(e, map));
                return copy;
            }
            object inst = New(t);
            CopyFields(v, inst, map);
            AfterDeserialize(inst);
            return inst;
        }

        // ---- JSON assets ----

        private sealed class Context { public GameObject root; }

        internal static Type FindType(string name)
        {
            if (s_Types.TryGetValue(name, out var type)) return type;
            type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            if (type == null) throw new InvalidOperationException("Unknown type '" + name + "' in an asset.");
            return s_Types[name] = type;
        }

        internal static Object Read(string json, string fileName)
        {
            using (var doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement e = doc.RootElement;
                if (e.TryGetProperty("type", out var typeName) && !e.TryGetProperty("components", out _))
                {
                    var so = ReadScriptableObject(e, FindType(typeName.GetString()), new Context());
                    so.name = e.TryGetProperty("name", out var n) ? n.GetString() : fileName;
                    return so;
                }
                var ctx = new Context();
                var pending = new List<(Component, JsonElement)>();
                ctx.root = Build(e, null, fileName, pending);
                foreach (var (c, j) in pending) Fill(c, j, ctx);
                foreach (var (c, _) in pending) AfterDeserialize(c);
                return ctx.root;
            }
        }

        private static GameObject Build(JsonElement e, Transform parent, string defaultName, List<(Component, JsonElement)> pending)
        {
            var go = new GameObject(e.TryGetProperty("name", out var n) ? n.GetString() : defaultName, true);
            if (e.TryGetProperty("active", out var active)) go.m_ActiveSelf = active.GetBoolean();
            if (parent != null) { go.transform.m_Parent = parent; parent.m_Children.Add(go.transform); }
            if (e.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                {
                    Type type = FindType(c.GetProperty("type").GetString());
                    Component comp = type == typeof(Transform) ? go.transform : (Component)Activator.CreateInstance(type, true);
                    if (comp != go.transform) { comp.m_GameObject = go; go.m_Components.Add(comp); }
                    pending.Add((comp, c));
                }
            if (e.TryGetProperty("children", out var children))
                foreach (var c in children.EnumerateArray()) Build(c, go.transform, "GameObject", pending);
            return go;
        }

        private static ScriptableObject ReadScriptableObject(JsonElement e, Type type, Context ctx)
        {
            var so = ScriptableObject.CreateInstance(type);
            Fill(so, e, ctx);
            AfterDeserialize(so);
            return so;
        }

        /// <summary>Sets each member named in the JSON: a serialized field, else a public settable property (e.g. a widget's text).</summary>
        private static void Fill(object target, JsonElement e, Context ctx)
        {
            Type type = target.GetType();
            foreach (var p in e.EnumerateObject())
            {
                var f = SerializedFields(type).FirstOrDefault(x => x.Name == p.Name);
                if (f == null && p.Name == "type") continue;
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, ctx)); continue; }
                var prop = type.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop != null && prop.CanWrite) prop.SetValue(target, Convert(p.Value, prop.PropertyType, ctx));
                else Debug.LogWarning("Asset field '" + p.Name + "' is not a serialized field of " + type.Name + ".");
            }
        }

        private static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }

        private static object Convert(JsonElement j, Type t, Context ctx)
        {
            if (j.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return j.ValueKind == JsonValueKind.String ? j.GetString() : j.GetRawText();
            if (t == typeof(bool)) return j.GetBoolean();
            if (t.IsEnum) return j.ValueKind == JsonValueKind.String ? Enum.Parse(t, j.GetString(), true) : Enum.ToObject(t, j.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(j.GetDouble(), t, CultureInfo.InvariantCulture);
            if (t == typeof(Color)) { var a = Floats(j); return new Color(a[0], a[1], a[2], a.Length > 3 ? a[3] : 1f); }
            if (t == typeof(Vector3)) { var a = Floats(j); return new Vector3(a[0], a[1], a.Length > 2 ? a[2] : 0f); }
            if (t == typeof(Quaternion)) { var a = Floats(j); return new Quaternion(a[0], a[1], a[2], a[3]); }
            if (t.IsArray)
            {
                var items = j.EnumerateArray().Select(x => Convert(x, t.GetElementType(), ctx)).ToArray();
                var array = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var x in j.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], ctx));
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (j.ValueKind == JsonValueKind.Object)
                    return ReadScriptableObject(j, j.TryGetProperty("type", out var tn) ? FindType(tn.GetString()) : t, ctx);
                string s = j.GetString();
                if (s.StartsWith("@")) return Resources.LoadReference(s.Substring(1), t);
                Transform at = s.Length == 0 ? ctx.root.transform : ctx.root.transform.Find(s);
                if (at == null) throw new InvalidOperationException("No object at path '" + s + "' in prefab '" + ctx.root.name + "'.");
                return t == typeof(GameObject) ? (object)at.gameObject : at.gameObject.GetComponent(t);
            }
            object inst = New(t);
            Fill(inst, j, ctx);
            AfterDeserialize(inst);
            return inst;
        }
    }
}
