/*
 * Passes 2D trigger entries on this collider to the assigned pickable's Trigger method.
 */
using UnityEngine;

public class PickableTrigger : MonoBehaviour
{
    [SerializeField] private BasePickable basePickable;

    private void OnTriggerEnter2D(Collider2D other)
    {
        basePickable.Trigger(other);
    }
}
