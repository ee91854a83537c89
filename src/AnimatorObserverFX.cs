/*
 * Spawns a pooled copy of AnimatorFX at this object's position each time the animator enters a
 * state watched by its ObservableStateMachineTrigger. Awake creates the pool and finds the
 * animator, and Start subscribes after that.
 */
using UniRx;
using UnityEngine;

public class AnimatorObserverFX : MonoBehaviour {

    [SerializeField] private Animator objAnimator;
	private UniRx.Triggers.ObservableStateMachineTrigger animatorObservables;
    [SerializeField] private Transform AnimatorFX;

    private void Awake() {
		ObjectPool.CreatePool<Transform>(AnimatorFX);
        if (objAnimator == null) {
            objAnimator = GetComponent<Animator>();
        }
    }

    private void Start() {
        // GetBehaviour finds the trigger on the animator's states, so it relies on the animator
        // that Awake resolved.
        animatorObservables = objAnimator.GetBehaviour<UniRx.Triggers.ObservableStateMachineTrigger>();
        animatorObservables.OnStateEnterAsObservable()
            .Subscribe(x => {
                SpawnFX();
            });
    }

    private void SpawnFX() {
		ObjectPool.Spawn<Transform>(AnimatorFX,transform.position, Quaternion.identity);
    }
}
