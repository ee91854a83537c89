/*
 * Moves its transform and sets z from y minus MoveArea.instance.yOffset, so depth follows height.
 * Every method reads MoveArea.instance, so that object must exist first.
 */
using UnityEngine;

public class MotorController : MonoBehaviour
{
    Transform tr;

    // Use this for initialization
    void Awake()
    {
        tr = transform;
    }

    private void Start()
    {
        InitializePos();
    }

    public void InitializePos()
    {
        Vector3 pos = tr.position;
        pos.z = pos.y - MoveArea.instance.yOffset;
        tr.position = pos;
    }

    public void Move(Vector2 direction, float speed = 1f)
    {
        // The per-frame step: direction (1,0) at speed 10 with a deltaTime of 0.02 moves 0.2
        // units.
        Vector3 dir = (Vector3)direction * speed * Time.deltaTime;
        dir += tr.position;
        dir.x = Mathf.Clamp(dir.x, MoveArea.instance.min.x, MoveArea.instance.max.x);
        dir.y = Mathf.Clamp(dir.y, MoveArea.instance.min.y, MoveArea.instance.max.y);
        // z follows the clamped y, as in InitializePos.
        dir.z = dir.y - MoveArea.instance.yOffset;
        tr.position = dir;
    }

    /// <summary>
    /// Unlike Move, this does not clamp to MoveArea; it steps toward the target at speed units per
    /// second.
    /// </summary>
    public void MoveToTarget(Vector2 target, float speed = 1f)
    {
        Vector3 dir = target;
        dir.z = target.y - MoveArea.instance.yOffset;
        tr.position = Vector3.MoveTowards(transform.position, dir, Time.deltaTime * speed);
    }
}
