/*
 * Holds a transform and facing direction set in the inspector for a boss position, returned by its
 * two getters.
 */
using UnityEngine;

public class BossPositionTransform : MonoBehaviour
{
    [SerializeField] private Transform positionTransform;
    [SerializeField] private bool isFacingRight; 

    public Transform GetPositionTransform()
    {
        return positionTransform;
    }

    public bool IsFacingRight()
    {
        return isFacingRight;
    }
}
