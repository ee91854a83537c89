using UnityEngine;

/// <summary>
/// Enemy attack kinds: Target at value 0 or Projectile at value 1.
/// </summary>
public enum EnemyAttackType {
    Target,
    Projectile
}
