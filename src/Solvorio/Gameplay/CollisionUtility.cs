/*
 * Classifies a trigger contact by comparing the other collider's tag with this object's tag, so
 * hit handlers can switch on one CollisionType. Checks run in a fixed order and the first match
 * wins, with Unknown when none apply.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
	public static class CollisionUtility
	{
		public static CollisionType GetCollisionType(this GameObject gameObject, Collider collider)
		{
			//attack & health
			if (((collider.CompareTag(TagNames.PlayerAttack) && gameObject.CompareTag(TagNames.EnemyHealth))
			        || (collider.CompareTag(TagNames.EnemyAttack) && gameObject.CompareTag(TagNames.PlayerHealth))))
			{
				return CollisionType.Damage;
			}

            //player & enemy
            if ((collider.CompareTag(TagNames.EnemyHealth)
                    && gameObject.CompareTag(TagNames.PlayerHealth)))
            {
                // Only an enemy health collider touching a player health object lands here; the
                // reverse tag pair falls through.
                return CollisionType.PlayerToEnemyHealth;
            }

			//attack & hitable
			if ((collider.CompareTag(TagNames.PlayerAttack) && gameObject.CompareTag(TagNames.Hitable))
                || (collider.CompareTag(TagNames.EnemyAttack) && gameObject.CompareTag(TagNames.Hitable))
			    || (collider.CompareTag(TagNames.PlayerAttack) && gameObject.CompareTag(TagNames.HitablePrompt)))
			{
				return CollisionType.Hitable;
			}

			//attack & global
			if ((collider.CompareTag(TagNames.InstantKill)
				        && gameObject.CompareTag(TagNames.PlayerHealth))
			    	|| (collider.CompareTag(TagNames.GlobalAttack)
						    && (gameObject.CompareTag(TagNames.PlayerHealth) || gameObject.CompareTag(TagNames.EnemyHealth))))
			{
                return CollisionType.Global;
			}
			// InstantKill only reaches this check for enemy health; against player health it was
			// already returned as Global above.
			if (collider.CompareTag(TagNames.InstantKill)
				&& gameObject.CompareTag(TagNames.EnemyHealth))
			{
				return CollisionType.InstantKill;
			}
			return CollisionType.Unknown;
		}
	}
}
