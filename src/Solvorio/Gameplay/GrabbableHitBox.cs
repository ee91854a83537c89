/*
 * Lets a unit be picked up by a GrabberHitbox. Grabbing zeroes gravity, marks the unit's health as
 * grabbed with the grabber's instance ID and raises onGrabbedE, then a coroutine reparents and
 * positions the unit after the delay. Releasing clears the health flag at once and waits one
 * frame. It then restores gravity, unparents, resets scale and raises onReleasedE.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

namespace Solvorio.Gameplay
{
	public class GrabbableHitBox : MonoBehaviour
	{
		public Unit unit;
		public bool isGrabbable;
		public bool isGrabbed;
        public Vector3 grabbedPosition;

		private IEnemyShield enemyShield;
		/// <summary>
		/// Read from the shield in Start and only ever cleared by Update, so a shield raised later
		/// does not block grabbing.
		/// </summary>
		private bool isShieldOn;

		public event GrabbedDelegate onGrabbedE;
		public delegate void GrabbedDelegate(GrabberHitbox grabber);

		public event ReleasedDelegate onReleasedE;
		public delegate void ReleasedDelegate();

		private void Start()
		{
            enemyShield = unit.GetComponent<IEnemyShield>();
			if (enemyShield != null)
			{
				isShieldOn = enemyShield.IsShield();
			}
		}

		private void Update()
		{
			if (isShieldOn)
			{
				if (!IsShield())
				{
					isShieldOn = false;
				}
			}
		}

		public bool IsGrabbable()
		{
			return unit.movement.IsGrounded && isGrabbable && !isShieldOn;
		}

		private bool IsShield()
		{
			return enemyShield != null && enemyShield.IsShield();
		}

		IEnumerator<float> Grab(GrabberHitbox grabber, Transform targetParent, bool isFacing, float delay)
		{
			yield return Timing.WaitForSeconds(delay);

            // The unit may be destroyed while the delay runs.
            if (unit == null)
            {
                yield break;
            }
            
			unit.transform.parent = targetParent;

            var targetPosition = this.grabbedPosition;
			if (isFacing)
			{
                // Mirrors the offset to the grabber's side: a grabbedPosition.x of 1.5 becomes
                // -1.5 when the grabber faces left.
                targetPosition.x *= grabber.unit.characterAnim.isFacingRight ? 1 : -1;
			}
            unit.transform.localPosition = targetPosition;
		}

		public void Grabbed(GrabberHitbox grabber, Transform targetParent, bool isFacing = false, float delay = 0)
		{
			unit.movement.SetGravity(0);
			unit.health.isGrabbed = true;
			unit.health.grabberInt = grabber.unit.transform.GetInstanceID();
			isGrabbed = true;
			if (onGrabbedE != null)
			{
				onGrabbedE(grabber);
			}
			Timing.RunCoroutine(Grab(grabber, targetParent, isFacing, delay));
		}

		public void Grabbed(GrabberHitbox grabber, bool isFacing)
		{
            Grabbed(grabber, grabber.unit.transform, isFacing, 0);
		}

		public void Released()
		{
			Timing.RunCoroutine(Release());
		}

		IEnumerator<float> Release()
		{
			unit.health.isGrabbed = false;
			// Gravity and parent change one frame after the health flag clears.
			yield return Timing.DeltaTime;
			unit.movement.SetGravity(-300f);
			unit.transform.parent = null;
            unit.transform.localScale = Vector3.one;
			isGrabbed = false;
			if (onReleasedE != null)
			{
				onReleasedE();
			}
		}

		public void FlipFace()
		{
			unit.characterAnim.SetFacing(!unit.characterAnim.isFacingRight);
			// Hitboxes and attack data follow the new facing value.
			unit.hitboxContainer.FlipX = unit.characterAnim.isFacingRight;
			unit.attackInfoHolder.FlipX = unit.characterAnim.isFacingRight;
		}
	}
}
