/*
 * Places the boss beside the player at ground height on entry, at a random distance between
 * minOffset and maxOffset on a random side, then turns it to face the player.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using HutongGames.PlayMaker;
using MovementEffects;

namespace Solvorio.Gameplay
{
    [ActionCategory("Boss")]
    public class BossEmerge : CharacterFsmStateAction
    {
        Transform targetTransform;

        float height;

        public float minOffset;
        public float maxOffset;

        public override void Awake()
        {
            base.Awake();
            targetTransform = Player.Instance.transform;
            // Ground height is read only once here, so every emerge uses the same y.
            height = unit.GetComponent<Boss2Behaviour>().GetGroundTransform().GetPositionTransform().position.y;
        }

        public override void OnEnter()
        {
            Timing.RunCoroutine(Emerge());
        }

        IEnumerator<float> Emerge()
        {
            bool isRight = Random.Range(0, 2) == 0;
            float minPosition = isRight ? minOffset : -maxOffset;
            float maxPosition = isRight ? maxOffset : -minOffset;

            float offset = Random.Range(minPosition, maxPosition);

            Vector2 direction = isRight ? Vector2.right : Vector2.left;
            // The side and offset are rerolled once per frame while a ray from the player toward
            // the chosen spot, tested against layer 15 only, hits something within the offset
            // distance; the boss does not move until a clear side is found.
            while(Physics2D.Raycast(targetTransform.position, direction, Mathf.Abs(offset), 1 << 15).collider != null)
            {
                isRight = Random.Range(0, 2) == 0;
                minPosition = isRight ? minOffset : -maxOffset;
                maxPosition = isRight ? maxOffset : -minOffset;
                
                offset = Random.Range(minPosition, maxPosition);
                direction = isRight ? Vector2.right : Vector2.left;
                yield return Timing.DeltaTime;
            }

            var targetPosition = targetTransform.position + new Vector3(offset, 0, 0);
            
            targetPosition.y = height;

            unit.transform.position = targetPosition;
            // A boss to the left of the player faces right, and one at the same x faces left.
            SetFacing(unit.transform.position.x - targetTransform.position.x < 0);
        }

        protected void SetFacing(bool isRight)
        {
            animation.SetFacing(isRight);
            unit.hitboxContainer.FlipX = isRight;
            unit.attackInfoHolder.FlipX = isRight;
        }
    }
}
