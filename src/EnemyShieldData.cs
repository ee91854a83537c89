using UnityEngine;

/// <summary>
/// Whether a shield enemy's shield is still up.
/// </summary>
public class EnemyShieldData : MonoBehaviour, IEnemyShield
{
    [SerializeField] private bool isShield = true;

    public bool IsShield() { return isShield; }
    public void SetShield(bool isShield) { this.isShield = isShield; }
}
