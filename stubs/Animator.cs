// Stand-in for Unity's Animator and its controller asset (UnityEngine), written for this project's calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Plays named states from a controller built in code. Each frame, EngineTick consumes the
    /// triggers the controller maps, advances time by the scaled delta and sends the state's timed
    /// events as messages to the object's scripts. A state that doesn't loop then moves to its next
    /// state, or to the entry state. Triggers jump straight into their state, with no blending
    /// between states.
    /// </summary>
    public class RuntimeAnimatorController : Object { }

    /// <summary>
    /// Host data, as Unity's controller asset holds it: the entry state; each state's length, whether it
    /// loops or which state follows when it ends, its animation events; the triggers that lead into states.
    /// </summary>
    public class AnimatorController : RuntimeAnimatorController
    {
        internal class StateData { internal float length; internal bool loop; internal string next; internal (float time, string method)[] events; }
        internal readonly Dictionary<string, StateData> states = new Dictionary<string, StateData>();
        internal readonly Dictionary<string, string> triggers = new Dictionary<string, string>();
        internal readonly string entry;

        public AnimatorController(string entry, float length = 1) { this.entry = entry; State(entry, length, loop: true); }

        public AnimatorController State(string name, float length, bool loop = false, string next = null, params (float time, string method)[] events)
        {
            states[name] = new StateData { length = length, loop = loop, next = next, events = events };
            return this;
        }

        public AnimatorController Trigger(string trigger, string state)
        {
            triggers[trigger] = state;
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state;
        float time;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly HashSet<string> triggers = new HashSet<string>();

        AnimatorController Controller => runtimeAnimatorController as AnimatorController;
        string Current => state ?? Controller?.entry;

        /// <summary>Starts the state at time 0.</summary>
        public void Play(string stateName)
        {
            if (Controller == null || !Controller.states.ContainsKey(stateName)) { Debug.LogWarning("Animator.Play: no state " + stateName); return; }
            state = stateName;
            time = 0;
        }

        public void SetTrigger(string name) => triggers.Add(name);
        /// <summary>
        /// Any parameter name is stored, whereas Unity warns that a parameter the controller
        /// doesn't define does not exist.
        /// </summary>
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;

        /// <summary>
        /// layerIndex is ignored, whereas Unity reports the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = Current != null && Controller.states.TryGetValue(Current, out var s) ? s.length : 1;
            return new AnimatorStateInfo(Current, time / length);
        }

        /// <summary>Advances the state on scaled time, raising its events and following its triggers.</summary>
        internal override void EngineTick()
        {
            if (Controller == null) return;
            foreach (string trigger in triggers.ToArray())
                if (Controller.triggers.TryGetValue(trigger, out string target)) { triggers.Remove(trigger); Play(target); }
            string playing = Current;
            var s = Controller.states[playing];
            float from = time, to = time + Time.deltaTime;
            time = to;
            float end = s.loop ? to : Mathf.Min(to, s.length);
            for (float cycle = s.loop ? (int)(from / s.length) * s.length : 0; cycle < end; cycle += s.length)
                foreach (var (at, method) in s.events)
                {
                    float t = cycle + at;
                    if (t >= from && t < end || (t == s.length && !s.loop && to >= s.length && from < t))
                    {
                        gameObject.SendMessage(method);
                        if (Current != playing || destroyed) return;
                    }
                }
            if (!s.loop && to >= s.length) Play(s.next ?? Controller.entry);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        public bool IsName(string name) => state == name;
    }
}
