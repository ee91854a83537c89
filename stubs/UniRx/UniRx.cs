// Stand-in for UniRx: ReactiveProperty and its Int/Bool kinds, Unit, Disposable, the Observable
// operators the game calls (handed on to System.Reactive, on a scheduler that moves with the frame
// step's scaled time) and MainThreadDispatcher's micro coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default => default;
        public bool Equals(Unit other) => true;
        public override string ToString() => "()";
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = System.Reactive.Disposables.Disposable.Empty;
        public static IDisposable Create(Action dispose) => System.Reactive.Disposables.Disposable.Create(dispose);
    }

    public static class Scheduler
    {
        static HistoricalScheduler frame;

        /// <summary>The main thread's time: it advances with each frame's scaled delta time.</summary>
        public static IScheduler MainThread => Frame;

        static HistoricalScheduler Frame
        {
            get
            {
                if (frame != null) return frame;
                Engine.OnReset(() => frame = null);
                Engine.OnFrame(10, () => frame?.AdvanceBy(TimeSpan.FromSeconds(Time.deltaTime)));
                return frame = new HistoricalScheduler(DateTimeOffset.UnixEpoch);
            }
        }
    }

    public static class Observable
    {
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) => Rx.Create(subscribe);

        public static IObservable<TResult> SelectMany<TSource, TCollection, TResult>(this IObservable<TSource> source,
            Func<TSource, IObservable<TCollection>> collectionSelector, Func<TSource, TCollection, TResult> resultSelector) =>
            Rx.SelectMany(source, collectionSelector, resultSelector);

        public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, Scheduler.MainThread);
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted) =>
            System.ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
    }

    /// <summary>Gives its value at once on Subscribe, then each new value that differs from the last.</summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        [SerializeField] T value;
        [NonSerialized] List<IObserver<T>> observers;

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T v)
        {
            value = v;
            if (observers == null) return;
            foreach (var o in observers.ToArray()) o.OnNext(v);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            (observers ??= new List<IObserver<T>>()).Add(observer);
            observer.OnNext(value);
            return Disposable.Create(() => observers?.Remove(observer));
        }

        public override string ToString() => value?.ToString() ?? "null";
    }

    [Serializable] public class IntReactiveProperty : ReactiveProperty<int> { public IntReactiveProperty() { } public IntReactiveProperty(int v) : base(v) { } }
    [Serializable] public class BoolReactiveProperty : ReactiveProperty<bool> { public BoolReactiveProperty() { } public BoolReactiveProperty(bool v) : base(v) { } }

    public static class MainThreadDispatcher
    {
        static readonly List<IEnumerator> micro = new List<IEnumerator>();
        static bool hooked;

        /// <summary>Runs the routine one step now and one step each frame until it ends (it may
        /// yield only null).</summary>
        public static void StartUpdateMicroCoroutine(IEnumerator routine)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnReset(micro.Clear);
                Engine.OnFrame(11, () =>
                {
                    foreach (var r in micro.ToArray())
                        if (!r.MoveNext()) micro.Remove(r);
                });
            }
            if (routine.MoveNext()) micro.Add(routine);
        }
    }
}

namespace UniRx.Triggers
{
    using System.Reactive.Subjects;

    public class ObservableStateMachineTrigger : StateMachineBehaviour
    {
        public class OnStateInfo
        {
            public Animator Animator { get; private set; }
            public AnimatorStateInfo StateInfo { get; private set; }
            public int LayerIndex { get; private set; }
            public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { Animator = animator; StateInfo = stateInfo; LayerIndex = layerIndex; }
        }

        Subject<OnStateInfo> onStateEnter;

        public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) =>
            onStateEnter?.OnNext(new OnStateInfo(animator, stateInfo, layerIndex));

        public IObservable<OnStateInfo> OnStateEnterAsObservable() => onStateEnter ??= new Subject<OnStateInfo>();
    }
}
