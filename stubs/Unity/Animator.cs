// Stand-in for Unity: Animator, StateMachineBehaviour, AnimatorStateInfo, and a plain controller asset
// (AnimatorController: not Unity's editor class) that the host builds in code. Nothing is drawn: the
// animator runs the state machine, its behaviours, timed events and stepped int keys (a clip's frame indexes).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    // States with their behaviours, transitions and timed events. The first state added is the default one.
    public class AnimatorController : RuntimeAnimatorController
    {
        public class State
        {
            public string name;
            public float length = 1;   // seconds of one loop
            public bool loop = true;
            public StateMachineBehaviour[] behaviours;
            public readonly List<(float time, string function)> events = new List<(float, string)>();
            public readonly List<(Type component, string field, float frameTime, int[] values)> keys = new List<(Type, string, float, int[])>();
        }

        // from == null: from any state; from == Entry: taken instead of the default state when the animator
        // starts with its trigger set. A trigger transition consumes its trigger (and may re-enter the
        // current state); a condition transition from any state never re-enters the current one.
        public class Transition
        {
            public string from, to, trigger;
            public Func<Animator, bool> condition;
        }

        public const string Entry = "Entry";
        public string defaultState;
        public readonly List<State> states = new List<State>();
        public readonly List<Transition> transitions = new List<Transition>();

        public State AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            var s = new State { name = name, behaviours = behaviours };
            states.Add(s);
            defaultState ??= name;
            return s;
        }
        public void AddTransition(string from, string to, string trigger) => transitions.Add(new Transition { from = from, to = to, trigger = trigger });
        // e.g. a => a.GetBool("Moving"), a => a.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1
        public void AddTransition(string from, string to, Func<Animator, bool> condition) => transitions.Add(new Transition { from = from, to = to, condition = condition });
        // Calls functionName (SendMessage to the animator's object) when the state has run `time` seconds (each loop).
        public void AddEvent(string stateName, float time, string functionName) => GetState(stateName).events.Add((time, functionName));
        // While the state plays, sets the int `field` of the `component` on the animator's object to values[i]
        // from i * frameTime seconds (in each loop; the last value holds to the loop's end).
        public void AddKeys(string stateName, Type component, string field, float frameTime, params int[] values) => GetState(stateName).keys.Add((component, field, frameTime, values));
        public State GetState(string name) => states.Find(s => s.name == name);
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public float normalizedTime { get; }
        public float length { get; }
        internal AnimatorStateInfo(string name, float normalizedTime, float length) { this.name = name; this.normalizedTime = normalizedTime; this.length = length; }
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // Stepped after Update and before LateUpdate, from the frame after it was created. The first step enters
    // the default state; later steps take one transition (exit old, enter new) or else advance the state's
    // time, fire its events and call OnStateUpdate. Each Animator has its own copies of the behaviours.
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;

        [NonSerialized] readonly int bornFrame = Time.frameCount;
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] readonly Dictionary<AnimatorController.State, StateMachineBehaviour[]> copies = new Dictionary<AnimatorController.State, StateMachineBehaviour[]>();
        [NonSerialized] AnimatorController built;
        [NonSerialized] AnimatorController.State current;
        [NonSerialized] float stateTime;
        [NonSerialized] string play;

        public void SetTrigger(string name) => triggers.Add(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetInteger(string name, int value) => ints[name] = value;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void Play(string stateName, int layer = -1) => play = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(current);

        AnimatorStateInfo Info(AnimatorController.State s) => s == null ? default : new AnimatorStateInfo(s.name, stateTime / s.length, s.length);

        StateMachineBehaviour[] Behaviours(AnimatorController.State s)
        {
            if (!copies.TryGetValue(s, out var list))
                copies[s] = list = (s.behaviours ?? new StateMachineBehaviour[0]).Where(b => b != null).Select(b => Instantiate(b)).ToArray();
            return list;
        }

        void Call(AnimatorController.State s, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            foreach (var b in Behaviours(s))
                try { call(b, Info(s)); } catch (Exception e) { Debug.LogException(e); }
        }

        void Switch(string stateName)
        {
            var next = built.GetState(stateName);
            if (next == null) { Debug.LogError($"Animator on {name}: no state '{stateName}'"); return; }
            if (current != null) Call(current, (b, info) => b.OnStateExit(this, info, 0));
            current = next;
            stateTime = 0;
            Call(current, (b, info) => b.OnStateEnter(this, info, 0));
            Keys();
        }

        void Keys()
        {
            float t = current.loop && current.length > 0 ? stateTime % current.length : stateTime;
            foreach (var (component, field, frameTime, values) in current.keys)
                component.GetField(field).SetValue(GetComponent(component), values[Math.Min((int)(t / frameTime), values.Length - 1)]);
        }

        internal void Step(float dt)
        {
            if (Time.frameCount <= bornFrame) return;
            var controller = runtimeAnimatorController as AnimatorController;
            if (controller != built) { built = controller; current = null; copies.Clear(); }
            if (built == null) return;
            if (current == null || play != null)
            {
                var entry = current == null ? built.transitions.Find(t => t.from == AnimatorController.Entry && triggers.Remove(t.trigger)) : null;
                var target = play ?? entry?.to ?? built.defaultState;
                play = null;
                Switch(target);
                return;
            }
            foreach (var t in built.transitions.Where(t => t.from == null).Concat(built.transitions.Where(t => t.from == current.name)).ToArray())
            {
                if (t.trigger != null ? !triggers.Remove(t.trigger) : t.from == null && t.to == current.name || !t.condition(this)) continue;
                Switch(t.to);
                return;
            }
            float before = stateTime;
            stateTime += dt * speed;
            Keys();
            foreach (var (time, function) in current.events.ToArray())
                if (Crossed(before, stateTime, time, current)) gameObject.SendMessage(function);
            Call(current, (b, info) => b.OnStateUpdate(this, info, 0));
        }

        // Did [before, now) pass `time` (in any loop, for a looping state)?
        static bool Crossed(float before, float now, float time, AnimatorController.State s)
        {
            if (!s.loop || s.length <= 0) return before <= time && time < now;
            double k = Math.Ceiling((before - time) / s.length);
            return time + k * s.length < now;
        }
    }
}
