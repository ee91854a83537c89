/*
 * On first collision, marks itself collected, plays the health sound and raises the health event
 * with its heal amount.
 */
using UniRx;

public class HealthItem : BasePickable
{
    [UnityEngine.SerializeField] private int healthValue = 20;

    public override void OnCollide()
    {
        if (isCollected.Value)
        {
            return;
        }

        isCollected.Value = true;
        AudioController.Play("health");
        GetHealth(healthValue);
    }
}
