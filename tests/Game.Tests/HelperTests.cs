/*
 * Checks small helpers in a live scene: raycasts that stop at the nearest environment box in
 * reach, the facing that directions and relative positions give, a rotation component's rate, and
 * a pooled item's timed return.
 */
using MagicArsenal;
using Solvorio.Gameplay;
using Solvorio.Utility;
using UnityEngine;
using Xunit;

public class HelperTests : World
{
    [Fact]
    public void RaysReportTheNearestBoxWithinReach()
    {
        var origin = new GameObject("Origin").transform;
        UnitBuilder.Wall(new Vector3(6, 0, 0), new Vector3(2, 2, 2));
        var ground = new GameObject("Ground") { layer = UnitBuilder.Environment };
        ground.transform.position = new Vector3(0, -4, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);

        // The wall is centered at x 6 and is 2 wide, so its near face is at x 5; true.ToVector3X()
        // is expected to point along +x.
        RaycastHit hit = origin.DetectHit(true.ToVector3X(), 10, UnitBuilder.EnvironmentMask);
        Assert.Equal(5, hit.point.x, 3);
        Assert.Null(origin.DetectHit(false.ToVector3X(), 10, UnitBuilder.EnvironmentMask).collider);
        // A 4-long ray ends short of the face at x 5.
        Assert.Null(origin.DetectHit(Vector3.right, 4, UnitBuilder.EnvironmentMask).collider);
        // The ground is centered at y -4 and is 2 tall, so its top is at y -3.
        Assert.Equal(-3, origin.DetectHit2D(Vector3.down, 5, UnitBuilder.EnvironmentMask).point.y, 3);
        Assert.Null(origin.DetectHit2D(Vector3.down, 5, 1 << 5).collider);
    }

    [Fact]
    public void DirectionsGiveTheirFacing()
    {
        Assert.False(Direction.LEFT.ToFacingRight());
        Assert.False(Direction.Left.ToFacingRight());
        // Only the left values give false; NONE and UP count as facing right.
        Assert.True(Direction.NONE.ToFacingRight());
        Assert.True(Direction.UP.ToFacingRight());
        Assert.True(Direction.RIGHT.ToFacingRight());
        Assert.True(Direction.Right.ToFacingRight());
        GameObject a = new GameObject("A"), b = new GameObject("B");
        b.transform.position = Vector3.right;
        Assert.Equal((Direction.RIGHT, Direction.LEFT), (Utility.GetFacing(a, b), Utility.GetFacing(b, a)));
    }

    [Fact]
    public void MagicRotationSpinsAtItsRate()
    {
        var spinner = new GameObject("Spinner").AddComponent<MagicRotation>();
        spinner.rotateVector = new Vector3(0, 0, 90);
        spinner.rotateSpace = MagicRotation.spaceEnum.World;
        // 90 degrees a second for 0.5 s gives 45.
        Engine.Run(0.5f);
        Assert.Equal(45, spinner.transform.eulerAngles.z, 1);
    }

    [Fact]
    public void RecycleBehaviourReturnsItsItemToThePoolAfterItsTime()
    {
        var prefab = new GameObject("Spark");
        var recycle = prefab.AddComponent<RecycleBehaviour>();
        recycle.item = prefab.AddComponent<PooledObject>();
        recycle.maxRecycleTime = 1;
        Engine.Prefab(prefab);
        ObjectPool.CreatePool(recycle.item);

        var spark = recycle.item.Spawn(Vector3.zero);
        // The one-second time has not run out at 0.9 s but has by 1.1 s, and the next Spawn
        // returns the same pooled instance.
        Engine.Run(0.9f);
        Assert.True(spark.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(spark.gameObject.activeSelf);
        Assert.Same(spark, recycle.item.Spawn(Vector3.one));
    }
}
