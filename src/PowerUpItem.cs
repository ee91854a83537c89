/*
 * On first collision, marks itself collected, plays the melriTec sound and raises the power-up
 * event with its duration.
 */
using UnityEngine;

public class PowerUpItem : BasePickable
{
    [SerializeField] private float powerUpDuration;

    public override void OnCollide()
    {
        if (isCollected.Value)
        {
            return;
        }

        isCollected.Value = true;

        AudioController.Play("melriTec");
        GetPowerUp(powerUpDuration);
    }
}
