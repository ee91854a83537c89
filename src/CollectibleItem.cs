/*
 * Intel pickup: on first collision it plays the intel sound, marks itself collected and raises the
 * parameterless collectible event.
 */
using UnityEngine;
using UniRx;

public class CollectibleItem : BasePickable
{

    public override void OnCollide()
    {
        if (isCollected.Value)
        {
            return;
        }
        AudioController.Play("intel");
        isCollected.Value = true;
        GetCollectible();
    }

    protected override void OnTriggerEnter2D(Collider2D colli)
    {
        OnCollide();
    }

}
