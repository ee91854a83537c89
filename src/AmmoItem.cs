/*
 * On first contact, marks itself collected, plays a sound and hands its weapon type and ammo
 * amount to the shared ammo event.
 */
using UniRx;
using Solvorio.Gameplay;

public class AmmoItem : BasePickable
{
    [UnityEngine.SerializeField] private WeaponType ammoType;
    [UnityEngine.SerializeField] private int ammoValue = 10;

    public override void OnCollide()
    {
        if (isCollected.Value)
        {
            return;
        }

        isCollected.Value = true;
        AudioController.Play("ammo");
        GetAmmo(ammoType, ammoValue);
    }
}
