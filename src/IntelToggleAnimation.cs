/*
 * Drives the IsCollected animator bool from a sibling pickable's isCollected value.
 */
using UnityEngine;
using UniRx;

public class IntelToggleAnimation : MonoBehaviour
{
    private Animator intelAnimator;
    private BasePickable intelPickable;

    private void Awake()
    {
        intelPickable = GetComponent<BasePickable>();
        intelAnimator = GetComponentInChildren<Animator>();
    }

    private void Start()
    {
        // UniRx reactive properties emit their current value on subscribe, so the animator syncs
        // at once.
        intelPickable.isCollected.Subscribe(OnCollectedChanged);
    }

    private void OnCollectedChanged(bool value)
    {
        intelAnimator.SetBool("IsCollected", value);
    }
}
