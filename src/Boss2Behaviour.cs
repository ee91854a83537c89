using UnityEngine;

/// <summary>
/// Boss 2's preset spots and the ground point it emerges at.
/// </summary>
public class Boss2Behaviour : MonoBehaviour, IBossPosition2
{
    [SerializeField] private BossPositionTransform[] positionTransforms;
    [SerializeField] private BossPositionTransform groundTransform;

    public BossPositionTransform[] GetPositionTransform()
    {
        return positionTransforms;
    }

    public BossPositionTransform GetGroundTransform()
    {
        return groundTransform;
    }
}
