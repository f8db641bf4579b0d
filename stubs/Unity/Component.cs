// Stand-in for Unity: Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] GameObject m_GameObject;
        public GameObject gameObject { get => m_GameObject; internal set => m_GameObject = value; }
        public Transform transform => m_GameObject.transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
        internal override string GetName() => m_GameObject == null ? base.GetName() : m_GameObject.name;
        internal override void SetName(string value) { if (m_GameObject == null) base.SetName(value); else m_GameObject.name = value; }
        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => m_GameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        // For a MonoBehaviour, turning it on or off calls OnEnable/OnDisable when its object is active.
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; if (this is MonoBehaviour mb) StandIn.Sync(mb); }
        }
        public bool isActiveAndEnabled => m_Enabled && gameObject != null && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, enabledCalled, started;

        // Runs the routine at once up to its first yield; the engine resumes it in later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // A null routine just returns null in this stub, unlike Unity, where StartCoroutine
            // throws a NullReferenceException.
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            StandIn.coroutines.Add(c);
            StandIn.Advance(c);
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }

        // Calls the named method (private too) after time seconds of scaled time.
        public void Invoke(string methodName, float time)
        {
            if (StandIn.Method(GetType(), methodName, false) == null)
                Debug.LogError($"Trying to Invoke method: {GetType().Name}.{methodName} couldn't be called.");
            else StandIn.invokes.Add(new StandIn.Invocation { owner = this, method = methodName, time = Time.time + time, frame = Time.frameCount });
        }

        // Drops every pending Invoke of this behaviour.
        public void CancelInvoke() => StandIn.invokes.RemoveAll(i => i.owner == this);
    }
}
