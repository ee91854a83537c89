// Stand-in for PlayMaker (HutongGames.PlayMaker): the PlayMakerFSM component that runs an Fsm of
// states, the FsmStateAction base class of the game's states, FsmEvent, the FSM variable kinds the
// actions use (FsmFloat, FsmInt, FsmBool, FsmVector3, FsmObject, FsmEnum, FsmOwnerDefault) and the
// editor attributes. FSM assets are not in the repo: a test builds the states and transitions in code
// (Fsm.AddState, FsmState.AddTransition), the way the asset would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>Base class of an FSM state's actions. Reset is an editor call and is never made at run
    /// time. Awake runs once, just before the action's first OnEnter.</summary>
    public abstract class FsmStateAction
    {
        internal bool awoken, entered, finished;

        public Fsm Fsm { get; internal set; }
        public GameObject Owner => Fsm.component.gameObject;

        public virtual void Reset() { }
        public virtual void Awake() { }
        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnLateUpdate() { }
        public virtual void OnFixedUpdate() { }
        public virtual void OnExit() { }

        /// <summary>The action is done: it gets no more updates, and when every action of the state
        /// has finished, FINISHED is raised at the end of the state's current pass (OnEnter or a frame's
        /// update); a Finish from a coroutine or callback is seen at the next pass.</summary>
        public void Finish() => finished = true;

        /// <summary>Runs a Unity coroutine on the PlayMakerFSM; it is stopped when the state exits.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = Fsm.component.StartCoroutine(routine);
            if (c != null) Fsm.coroutines.Add(c);
            return c;
        }
    }

    /// <summary>A state machine: states with actions and transitions, one active state.</summary>
    public class Fsm
    {
        internal readonly PlayMakerFSM component;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        readonly List<FsmState> states = new List<FsmState>();
        FsmState active;
        int entries;
        bool exiting;

        internal Fsm(PlayMakerFSM component) { this.component = component; }

        /// <summary>Stub-only: the state entered when the PlayMakerFSM starts (and on each re-enable);
        /// null means the first state added.</summary>
        public string StartState { get; set; }

        /// <summary>Stub-only: the active state's name, null before start or while disabled.</summary>
        public string ActiveStateName => active?.Name;

        /// <summary>Stub-only: adds a state with its actions, in the order they run.</summary>
        public FsmState AddState(string name, params FsmStateAction[] actions)
        {
            var s = new FsmState(name, actions);
            foreach (var a in actions) a.Fsm = this;
            states.Add(s);
            return s;
        }

        /// <summary>Leaves the active state by its transition for the event and enters the target
        /// state at once; an event without a transition there (or null, or raised from OnExit) is
        /// ignored.</summary>
        public void Event(FsmEvent fsmEvent)
        {
            if (fsmEvent == null || active == null || exiting) return;
            var t = active.transitions.FirstOrDefault(x => x.Key == fsmEvent.Name);
            if (t.Key == null) return;
            var target = Find(t.Value);
            Leave();
            Enter(target);
        }

        FsmState Find(string name) =>
            states.FirstOrDefault(s => s.Name == name) ?? throw new ArgumentException("FSM on " + component.name + " has no state " + name);

        internal void Start()
        {
            if (active != null) Leave();
            string name = StartState ?? states.FirstOrDefault()?.Name;
            if (name != null) Enter(Find(name));
        }

        internal void Stop() { if (active != null) Leave(); }

        /// <summary>Instantiate's copy: the same states, transitions and start state, each action a new
        /// one with its serialized fields copied. A variable that several actions share is copied once,
        /// so the copy's actions share the copy's variable; a reference into the copied hierarchy points
        /// at its copy (copyValue).</summary>
        internal void CopyTo(Fsm copy, Dictionary<object, object> map, Func<object, object> copyValue)
        {
            object Copy(object v)
            {
                if (v is NamedVariable nv)
                {
                    if (!map.TryGetValue(nv, out var done)) map[nv] = done = nv.CopyWith(copyValue);
                    return done;
                }
                if (v is Array a && !(v is UnityEngine.Object[]))
                {
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i)), i);
                    return na;
                }
                return copyValue(v);
            }
            copy.StartState = StartState;
            foreach (var s in states)
            {
                var actions = s.actions.Select(a => (FsmStateAction)CopyFields(a, Copy, true)).ToArray();
                copy.AddState(s.Name, actions).transitions.AddRange(s.transitions);
            }
        }

        /// <summary>A new object of the same type with its instance fields (only the serialized ones
        /// when asked: public or [SerializeField]) copied through copyValue.</summary>
        internal static object CopyFields(object src, Func<object, object> copyValue, bool serializedOnly)
        {
            var dst = Activator.CreateInstance(src.GetType(), true);
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (!serializedOnly || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                        f.SetValue(dst, copyValue(f.GetValue(src)));
            return dst;
        }

        void Enter(FsmState state)
        {
            active = state;
            int entry = ++entries;
            foreach (var a in state.actions) a.entered = a.finished = false;
            foreach (var a in state.actions)
            {
                if (!a.awoken) { a.awoken = true; Call(a, x => x.Awake()); }
                a.entered = true;
                Call(a, x => x.OnEnter());
                if (entries != entry) return;
            }
            CheckFinished();
        }

        void Leave()
        {
            var old = active;
            foreach (var c in coroutines) component.StopCoroutine(c);
            coroutines.Clear();
            exiting = true;
            try { foreach (var a in old.actions) if (a.entered) { a.entered = false; Call(a, x => x.OnExit()); } }
            finally { exiting = false; }
            active = null;
        }

        /// <summary>One frame's pass (OnUpdate, OnLateUpdate or OnFixedUpdate) over the active state's
        /// unfinished actions; it stops when an action switches state.</summary>
        internal void Run(Action<FsmStateAction> callback)
        {
            if (active == null) return;
            int entry = entries;
            foreach (var a in active.actions)
            {
                if (a.finished) continue;
                Call(a, callback);
                if (entries != entry) return;
            }
            CheckFinished();
        }

        void CheckFinished()
        {
            if (active != null && active.actions.All(a => a.finished)) Event(FsmEvent.Finished);
        }

        static void Call(FsmStateAction a, Action<FsmStateAction> callback)
        {
            try { callback(a); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>Stub-only: a state of an Fsm, as the FSM asset holds it.</summary>
    public class FsmState
    {
        internal readonly FsmStateAction[] actions;
        internal readonly List<KeyValuePair<string, string>> transitions = new List<KeyValuePair<string, string>>();

        internal FsmState(string name, FsmStateAction[] actions) { Name = name; this.actions = actions; }

        public string Name { get; }

        /// <summary>Stub-only: on this event (matched by name), go to the named state.</summary>
        public FsmState AddTransition(FsmEvent fsmEvent, string toState)
        {
            transitions.Add(new KeyValuePair<string, string>(fsmEvent.Name, toState));
            return this;
        }
    }

    /// <summary>An FSM event. Events with the same name are the same event.</summary>
    public class FsmEvent
    {
        /// <summary>Stub-only: the event of that name.</summary>
        public FsmEvent(string name) { Name = name; }

        /// <summary>Stub-only: the event's name, by which transitions match it.</summary>
        public string Name { get; }

        /// <summary>Stub-only (for tests' FINISHED transitions): the event raised when every action of
        /// the active state has called Finish.</summary>
        public static FsmEvent Finished { get; } = new FsmEvent("FINISHED");

        public override string ToString() => Name;
    }

    /// <summary>The component that runs an Fsm: its start state is entered in Start and again each
    /// time the component is re-enabled (a pooled unit starts over); disabling it leaves the active
    /// state (OnExit). Each frame the active state's unfinished actions get OnFixedUpdate, OnUpdate and
    /// OnLateUpdate from the component's messages of those names. Instantiate gives the copy its own
    /// states, actions, transitions and variables (Fsm.CopyTo).</summary>
    public class PlayMakerFSM : MonoBehaviour
    {
        readonly Fsm fsm;
        bool running;

        public PlayMakerFSM() { fsm = new Fsm(this); }

        /// <summary>Stub-only (for tests): the state machine, which a test fills as the asset would.</summary>
        public Fsm Fsm => fsm;

        /// <summary>Stub-only: the active state's name.</summary>
        public string ActiveStateName => fsm.ActiveStateName;

        void Start() { running = true; fsm.Start(); }
        void OnEnable() { if (running) fsm.Start(); }
        void OnDisable() => fsm.Stop();
        void FixedUpdate() => fsm.Run(a => a.OnFixedUpdate());
        void Update() => fsm.Run(a => a.OnUpdate());
        void LateUpdate() => fsm.Run(a => a.OnLateUpdate());
    }

    // ---- FSM variables. A test gives an action's field an instance; one instance shared by several
    // actions stands for one FSM variable. ----

    /// <summary>The base of the FSM variable kinds.</summary>
    public abstract class NamedVariable
    {
        internal NamedVariable CopyWith(Func<object, object> copyValue) => (NamedVariable)Fsm.CopyFields(this, copyValue, false);
    }

    public class FsmFloat : NamedVariable { public float Value { get; set; } }
    public class FsmInt : NamedVariable { public int Value { get; set; } }
    public class FsmBool : NamedVariable { public bool Value { get; set; } }
    public class FsmVector3 : NamedVariable { public Vector3 Value { get; set; } }
    public class FsmObject : NamedVariable { public UnityEngine.Object Value { get; set; } }

    public class FsmEnum : NamedVariable
    {
        public Enum Value { get; set; }

        /// <summary>A new variable holding the value (not the action's shared one).</summary>
        public static implicit operator FsmEnum(Enum value) => new FsmEnum { Value = value };
    }

    /// <summary>"The owner, or another GameObject" in the editor; the game only declares it.</summary>
    public class FsmOwnerDefault { }

    // ---- editor attributes ----

    public enum ActionCategory { Character, GUI }
    public enum UIHint { Variable }

    public sealed class ActionCategoryAttribute : Attribute
    {
        public ActionCategoryAttribute(string category) { }
        public ActionCategoryAttribute(ActionCategory category) { }
    }

    public sealed class ObjectTypeAttribute : Attribute { public ObjectTypeAttribute(Type objectType) { } }
    public sealed class UIHintAttribute : Attribute { public UIHintAttribute(UIHint hint) { } }
    public sealed class RequiredFieldAttribute : Attribute { }
}

namespace HutongGames.PlayMaker.Actions
{
    // The namespace of PlayMaker's own actions. The game names it in a using (ActivateAttackAction.cs)
    // but uses none of them; this type only makes the namespace exist.
    internal static class NamespaceMarker { }
}
