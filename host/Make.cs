/*
 * Builders that every scene-building step goes through, plus two passes that run once everything
 * exists. Add, Asset and Track record what they make in one shared list. Defaults replaces null
 * serialized fields on each recorded object with empty strings, empty collections and new class
 * instances. Validate then calls each recorded MonoBehaviour's OnValidate. Reset must run before a
 * new build, or the last build's objects and sprites stay in the list and cache; Scene runs
 * Defaults before Validate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    /// <summary>
    /// Small builders for the scene: objects, components, sprites, colliders, texts, assets. Everything made
    /// here is remembered so that Defaults can give it what Unity's deserialiser gives a loaded object, and
    /// Validate what the editor's OnValidate baked into it.
    /// </summary>
    public static class Make
    {
        /// <summary>
        /// Everything that Add, Asset and Track create, in creation order. A component passed to
        /// Add twice is recorded twice.
        /// </summary>
        static readonly List<object> made = new List<object>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        public static void Reset() { made.Clear(); sprites.Clear(); }

        /// <summary>
        /// The parent is attached with worldPositionStays false, and then position is set in world
        /// space. The object therefore ends up at position whatever the parent's own placement.
        /// </summary>
        public static GameObject Go(string name, Vector3 position, Transform parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.position = position;
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Offsets are from the parent's world position: with the parent at (52, 0), x -1 and y -1
        /// give (51, -1).
        /// </summary>
        public static GameObject Child(Component parent, string name, float x = 0, float y = 0, bool active = true)
            => Go(name, parent.transform.position + new Vector3(x, y), parent.transform, active);

        public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
            => Child(parent.transform, name, x, y, active);

        /// <summary>
        /// Returns the component already on the object if there is one, so calling Clickable and
        /// then Add&lt;SpriteRenderer&gt; on the same object yields one renderer. Either way the
        /// component is recorded for Defaults and Validate.
        /// </summary>
        public static T Add<T>(GameObject go) where T : Component
        {
            var c = go.GetComponent<T>() ?? go.AddComponent<T>();
            made.Add(c);
            return c;
        }

        public static T Add<T>(Component c) where T : Component => Add<T>(c.gameObject);

        /// <summary>Remembers the components of an object cloned during the load (Instantiate), for Defaults.</summary>
        public static GameObject Track(GameObject go)
        {
            // The true argument includes inactive children, so the clone's hidden parts are
            // recorded as well.
            made.AddRange(go.GetComponentsInChildren<Component>(true));
            return go;
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var a = ScriptableObject.CreateInstance<T>();
            a.name = name;
            made.Add(a);
            return a;
        }

        public static Sprite Sprite(string name, float w = 0.5f, float h = 0.5f)
        {
            // The size is part of the key, so Sprite("Log") and Sprite("Log", 0.3f, 0.3f) are two
            // different sprites. Asking again with the same three values returns the cached
            // sprite.
            string key = name + "|" + w + "|" + h;
            if (!sprites.TryGetValue(key, out var s)) sprites[key] = s = UnityEngine.Sprite.Create(name, w, h);
            return s;
        }

        /// <summary>
        /// Names are name + index: Sprites("Heart", 5) gives Heart0 to Heart4.
        /// </summary>
        public static Sprite[] Sprites(string name, int count) { var a = new Sprite[count]; for (int i = 0; i < count; i++) a[i] = Sprite(name + i); return a; }

        public static AudioClip[] Clips(string name, float seconds = 1f) => new[] { AudioClip.Create(name, seconds) };

        /// <summary>A SpriteRenderer (sorting layer by name) and a box collider of the same size, so the mouse finds it.</summary>
        public static SpriteRenderer Clickable(GameObject go, float w, float h, string layer = "Default", int order = 0)
        {
            var sr = Renderer(go, w, h, layer, order);
            Box(go, w, h);
            return sr;
        }

        /// <summary>
        /// The sprite is named after the game object, so renderers on objects with the same name
        /// and size share one sprite.
        /// </summary>
        public static SpriteRenderer Renderer(GameObject go, float w = 0.5f, float h = 0.5f, string layer = "Default", int order = 0)
        {
            var sr = Add<SpriteRenderer>(go);
            sr.sprite = Sprite(go.name, w, h);
            sr.sortingLayerName = layer;
            sr.sortingOrder = order;
            return sr;
        }

        public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger = false)
        {
            var box = Add<BoxCollider2D>(go);
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
            return box;
        }

        public static TextMeshPro Text(GameObject parent, string name, float x = 0, float y = 0, string text = "")
        {
            var t = Add<TextMeshPro>(Child(parent, name, x, y));
            t.text = text;
            return t;
        }

        public static TextMesh TextMesh(GameObject parent, string name, float x = 0, float y = 0)
            => Add<TextMesh>(Child(parent, name, x, y));

        /// <summary>
        /// Every field assignment by name in the builders goes through this method.
        /// </summary>
        public static void Set(object target, string field, object value) => StandIn.Set(target, field, value);

        // ---- what Unity's deserialiser does: serialized strings, arrays, lists and [Serializable] classes are never null ----

        public static void Defaults()
        {
            // Iterates over a copy of the list.
            foreach (var o in made.ToArray()) Fill(o, 0);
        }

        static readonly Assembly game = typeof(GameManager).Assembly;

        /// <summary>
        /// Walks the object's own type and its base types only while they belong to the game's
        /// assembly, so fields declared on MonoBehaviour, ScriptableObject and other engine types
        /// are left alone. It touches only fields that are not readonly, not [NonSerialized], and
        /// either public or [SerializeField].
        /// </summary>
        static void Fill(object target, int depth)
        {
            // Recursion stops above depth 6, so nesting deeper than seven levels, or a cycle of
            // classes, is cut off there.
            if (target == null || depth > 6) return;
            for (var t = target.GetType(); t != null && t.Assembly == game; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var value = f.GetValue(target);
                    if (value == null) f.SetValue(target, value = New(f.FieldType));
                    // Collections that are themselves Unity objects are skipped. Inside a list or
                    // array, only non-null elements of game [Serializable] classes are filled, and
                    // null elements stay null.
                    if (value is IList list && !(value is Object)) { foreach (var e in list) if (e != null && IsSerializableClass(e.GetType())) Fill(e, depth + 1); }
                    else if (value != null && IsSerializableClass(value.GetType())) Fill(value, depth + 1);
                }
        }

        /// <summary>
        /// Returns "" for strings; an empty one-dimensional array or a new List&lt;T&gt; when the
        /// element type passes Serializable; and a new instance, built through a parameterless
        /// constructor that may be non-public, of a game [Serializable] class or a serializable
        /// non-abstract engine class that is not a Unity object. Anything else, such as an object
        /// reference, an interface or a dictionary, gets null and stays null.
        /// </summary>
        static object New(Type type)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray && type.GetArrayRank() == 1 && Serializable(type.GetElementType())) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Serializable(type.GetGenericArguments()[0])) return Activator.CreateInstance(type);
            if ((IsSerializableClass(type) || type.IsClass && type.Assembly == typeof(Object).Assembly && type.IsSerializable && !typeof(Object).IsAssignableFrom(type) && !type.IsAbstract)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(type, true);
            return null;
        }

        // What Unity can keep in a serialized array or list.
        static bool Serializable(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || t.IsValueType && t.Assembly == typeof(Object).Assembly || (t.IsValueType || t.IsClass) && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly;

        /// <summary>
        /// A game class that is stored inline when serialized: it is marked [Serializable], and it
        /// is neither a Unity object nor a delegate.
        /// </summary>
        static bool IsSerializableClass(Type type)
            => type.IsClass && type.Assembly == game && !typeof(Object).IsAssignableFrom(type) && !typeof(Delegate).IsAssignableFrom(type)
               && type.IsSerializable;

        // ---- what the editor did before the scene was saved: each component's OnValidate ran once ----

        public static void Validate()
        {
            // Only MonoBehaviours are visited. OnValidate is found whether it is public or
            // private, and objects without one are skipped by the null-conditional call.
            foreach (var o in made.ToArray())
                if (o is MonoBehaviour) o.GetType().GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, null);
        }
    }
}
