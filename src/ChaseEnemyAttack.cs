/*
 * A pooled attack marker that wanders around random points near the player for a set time. When
 * the time runs out, it damages the player if a forward ray from it hits any collider within 20
 * units, then returns to the pool. Setup must run first: it binds the target, sets the duration
 * and places the marker at its first random point.
 */
using UnityEngine;
using Solvorio.Gameplay;

public class ChaseEnemyAttack : MonoBehaviour
{
    [SerializeField]
    float _speed = 5f;
    [SerializeField]
    Transform target;
    [SerializeField]
    Vector2 area, padding;

    float curDuration;
    [SerializeField]
    AttackInfo attack;
    [SerializeField]
    Vector3 targetPos;
    [SerializeField]
    bool isHit;

    public void Setup(Transform player, float duration = 5f)
    {
        // A target that is already set, either serialized or from an earlier use of this pooled
        // marker, is kept.
        if (target == null)
        {
            target = player;
        }
        curDuration = duration;
        UpdateTargetPos();
        transform.position = targetPos;
    }
    void Update()
    {
        if (ChaseEvent.CurrentState() != ChaseGameState.Play) return;
        if (curDuration >= 0f)
        {
            // Within 0.25 units of its point the marker picks a new one; otherwise it moves toward
            // the point at _speed units per second.
            if (Vector2.Distance(transform.position, targetPos) <= 0.25f)
            {
                UpdateTargetPos();
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * _speed);
            }
            curDuration -= Time.deltaTime;
        }
        else
        {
            // The ray runs along +z from the marker's z of -5. Any collider within 20 units
            // counts, and the damage goes through the player's damage setter.
            if (Physics.Raycast(transform.position, Vector3.forward, 20f))
            {
                target.GetComponent<MotorPlayerController>().damage = attack.damageInfo.damage;
            }
            ObjectPool.Recycle(this);
        }
    }

    /// <summary>
    /// The new point is a random offset within plus or minus area around the target, plus padding.
    /// With area (2,1), padding (0,0.5) and the target at (3,0), x falls in [1,5] and y in
    /// [-0.5,1.5]; z is fixed at -5.
    /// </summary>
    void UpdateTargetPos()
    {
        targetPos.x = Random.Range(-area.x, area.x);
        targetPos.y = Random.Range(-area.y, area.y);
        targetPos += target.position;
        targetPos.x += padding.x;
        targetPos.y += padding.y;
        targetPos.z = -5f;
    }
}
