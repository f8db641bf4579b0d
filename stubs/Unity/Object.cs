// Stand-in for Unity: UnityEngine.Object (fake null, Instantiate, Destroy, Find), ScriptableObject, Resources.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] readonly int id = ++lastId;
        [NonSerialized] internal bool destroyed;
        string m_Name = "";

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;
        public int GetInstanceID() => id;
        public override int GetHashCode() => id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => $"{name} ({GetType().FullName})";

        // Fake null: a destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object x, Object y)
        {
            bool xn = x is null || x.destroyed, yn = y is null || y.destroyed;
            return xn || yn ? xn && yn : ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;

        // Destroy happens at the end of the frame (or t seconds later); OnDisable/OnDestroy are called then.
        public static void Destroy(Object obj, float t = 0) { if (!(obj is null)) StandIn.QueueDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, true, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
            => (T)Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Cloner.Clone(original, parent, true, position, rotation);

        // Live objects of active GameObjects (and ScriptableObjects); prefabs are never found.
        public static T FindObjectOfType<T>() where T : Object => StandIn.Find<T>(false).FirstOrDefault();
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => StandIn.Find<T>(includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => StandIn.Find<T>(false).ToArray();
    }

    public class ScriptableObject : Object
    {
        public ScriptableObject() => StandIn.Register(this);
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    // Assets "in a Resources folder" are the ones the host registers with StandIn.AddResource(path, assets).
    public static class Resources
    {
        internal static readonly System.Collections.Generic.List<(string path, Object asset)> assets = new System.Collections.Generic.List<(string, Object)>();

        // Everything live, inactive objects included (prefabs are not).
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => StandIn.Find<T>(true).ToArray();
        // The assets at path, or in the folder path and below, in the order they were added.
        public static T[] LoadAll<T>(string path) where T : Object
            => assets.Where(a => a.path == path || a.path.StartsWith(path.TrimEnd('/') + "/")).Select(a => a.asset).OfType<T>().ToArray();
        public static T Load<T>(string path) where T : Object => assets.Where(a => a.path == path).Select(a => a.asset).OfType<T>().FirstOrDefault();
    }
}
