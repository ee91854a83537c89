using UnityEngine;

/// <summary>
/// A melee enemy's reach (range as a squared distance) and the waits around its strike.
/// </summary>
public class EnemyAttackData : MonoBehaviour, IEnemyAttack
{
    [SerializeField] private float preAttackDelay = 0.5f;
    [SerializeField] private float postAttackDelay = 0.5f;
    [SerializeField] private int[] attackDamage = { 10 };
    [SerializeField] private float attackRange = 36f;
    [SerializeField] private float attackHeight = 5f;

    public float GetPreAttackDelay() { return preAttackDelay; }
    public float GetPostAttackDelay() { return postAttackDelay; }
    public int GetAttackDamage(int attackID) { return attackDamage[attackID]; }
    public float GetAttackRange() { return attackRange; }
    public float GetAttackHeight() { return attackHeight; }
}
