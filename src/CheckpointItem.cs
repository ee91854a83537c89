/*
 * Checkpoint that works once: on first collision it plays a sound, notifies the gameplay events
 * manager and raises the checkpoint event with its spawn transform's position.
 */
using UnityEngine;

public class CheckpointItem : BasePickable
{
    [SerializeField] private Transform checkpointSpawnPosition;
    private bool isActivate;

    protected override void OnTriggerEnter2D(Collider2D colli)
    {
        OnCollide();
    }

    public override void OnCollide()
    {
        if (isActivate)
        {
            return;
        }

        isActivate = true;

        AudioController.Play("checkpoint");
        GameplayEventsManager.OnCheckpoint();
        GetCheckpoint(checkpointSpawnPosition.position);
    }
}
