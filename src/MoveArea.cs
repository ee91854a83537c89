using UnityEngine;

/// <summary>
/// Sits in the chase scene. Holds the rectangle the bikes ride in and the offset between a bike's
/// height and its depth.
/// </summary>
public class MoveArea : MonoBehaviour
{
    public static MoveArea instance;

    public Vector2 min, max;
    public float yOffset;

    private void Awake()
    {
        instance = this;
    }
}
