using UnityEngine;

/// <summary>
/// Drops pickups into the level. The pickup of each kind is the prefab "Pickable/&lt;kind&gt;" in
/// Resources, spawned through its pool.
/// </summary>
public static class PickableSpawner
{
    /// <summary>
    /// Drops the pickup straight down, so that it falls to the floor.
    /// </summary>
    public static BasePickable SpawnPickable(Pickable type, Vector3 position)
    {
        return SpawnPickable(type, position, true, false);
    }

    /// <summary>
    /// Drops the pickup and throws it out: straight down, or up and to the right or left.
    /// </summary>
    public static BasePickable SpawnPickable(Pickable type, Vector3 position, bool isStraight, bool isRight)
    {
        BasePickable prefab = Resources.Load<BasePickable>("Pickable/" + type.ToString());
        ObjectPool.CreatePool(prefab);
        BasePickable pickable = prefab.Spawn(position);
        pickable.SpawnWithRigidbody(isStraight, isRight);
        return pickable;
    }
}
