using Solvorio.Gameplay;
using UnityEngine;

/// <summary>
/// Boss 3's arena weapons, fired alongside its own attacks: the vertical and horizontal lasers and
/// the furniture rain.
/// </summary>
public class Boss3Behaviour : MonoBehaviour
{
    [SerializeField] private WeaponHolder verticalLaser;
    [SerializeField] private WeaponHolder horizontalLaser;
    [SerializeField] private WeaponHolder furniture;

    public void TriggerVerticalLaser()
    {
        verticalLaser.ShootWeapon();
    }

    public void TriggerHorizontalLaser()
    {
        horizontalLaser.ShootWeapon();
    }

    public void TriggerFurniture()
    {
        furniture.ShootWeapon();
    }
}
