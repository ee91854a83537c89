using UnityEngine;

/// <summary>
/// Boss 1's chase range and the point it holds a grabbed unit at.
/// </summary>
public class Boss1Behaviour : MonoBehaviour, IBossChase, IBossGrab
{
    [SerializeField] private float chaseMinimalDistance;
    [SerializeField] private float chaseHeight;
    [SerializeField] private Transform grabTransform;

    public float GetChaseMinimalDistance()
    {
        return chaseMinimalDistance;
    }

    public float GetChaseHeight()
    {
        return chaseHeight;
    }

    public Transform GetGrabTransform()
    {
        return grabTransform;
    }
}
