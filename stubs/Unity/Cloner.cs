// Stand-in for Unity: what Instantiate does. A GameObject is cloned with its children and components; every
// instance field of every component is copied (public and private, base classes too), except [NonSerialized]
// and delegate fields, which keep the clone's own initial values. References to GameObjects/Components inside
// the cloned hierarchy point at the clones; other Unity objects are kept. Arrays, lists, dictionaries, structs
// and [Serializable] plain classes are copied, not shared; other plain objects are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    sealed class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainStructs = new Dictionary<Type, bool>();
        readonly Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var cloner = new Cloner();
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                cloner.CopyFields(original, copy, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var pairs = new List<(Component from, Component to)>();
            GameObject root = cloner.Tree(source, pairs);
            foreach (var (from, to) in pairs) cloner.CopyFields(from, to, true);
            root.name = source.name + "(Clone)";
            Transform t = root.transform, st = source.transform;
            t.SetParentRaw(parent);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            else if (parent == null || worldSpace) { t.position = st.position; t.rotation = st.rotation; }
            if (StandIn.Live(root) && root.activeInHierarchy) StandIn.Activate(root);
            return (Object)cloner.map[original];
        }

        GameObject Tree(GameObject source, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            go.active = source.active;
            map[source] = go;
            map[source.transform] = go.transform;
            Transform st = source.transform, t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.children) Tree(child.gameObject, pairs).transform.SetParentRaw(t);
            return go;
        }

        void CopyFields(object from, object to, bool skipDelegates)
        {
            for (var type = from.GetType(); type != null && type != typeof(object); type = type.BaseType)
                foreach (var f in FieldsOf(type))
                    if (!(skipDelegates && typeof(Delegate).IsAssignableFrom(f.FieldType)))
                        f.SetValue(to, Copy(f.GetValue(from)));
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            if (!fieldCache.TryGetValue(type, out var fields))
                fieldCache[type] = fields = Array.FindAll(type.GetFields(Fields), f => !f.IsNotSerialized);
            return fields;
        }

        object Copy(object value)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal || value is Delegate || value is Type) return value;
            if (type.IsValueType)
            {
                if (!IsPlainStruct(type)) CopyFields(value, value, false); // value is a fresh box
                return value;
            }
            if (map.TryGetValue(value, out var done)) return done;
            if (value is Array array && array.Rank == 1)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                map[value] = copy;
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
                return copy;
            }
            if (type.IsGenericType && value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                map[value] = copy;
                foreach (var e in list) copy.Add(Copy(e));
                return copy;
            }
            if (type.IsGenericType && value is IDictionary dict)
            {
                var copy = (IDictionary)Activator.CreateInstance(type);
                map[value] = copy;
                // Dictionaries are deep-copied in this stub, whereas Unity does not serialize
                // them, so its clone keeps whatever its own initializer gives.
                foreach (DictionaryEntry e in dict) copy[Copy(e.Key)] = Copy(e.Value);
                return copy;
            }
            if ((type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly)
            {
                var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                var copy = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
                map[value] = copy;
                CopyFields(value, copy, ctor != null);
                return copy;
            }
            // Here the clone shares the original's object, whereas Unity does not serialize fields
            // whose type lacks [Serializable], so its clone keeps its own initial value.
            return value;
        }

        // A struct whose fields are all numbers, enums, strings or such structs is copied by value already.
        static bool IsPlainStruct(Type type)
        {
            if (plainStructs.TryGetValue(type, out var plain)) return plain;
            plainStructs[type] = true; // guards recursion
            plain = true;
            for (var t = type; t != null && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                {
                    var ft = f.FieldType;
                    if (!(ft.IsPrimitive || ft.IsEnum || ft == typeof(string) || ft == typeof(decimal) || ft.IsValueType && IsPlainStruct(ft))) plain = false;
                }
            return plainStructs[type] = plain;
        }
    }
}
