/*
 * Covers the platform-building tool. A manager creates, duplicates and removes platforms. Each
 * platform lays its tile sprites out in a row and sizes its box collider from how many tiles it
 * has. The shared sprite set uses three distinct Sprite objects, so assertions can tell left,
 * middle and right tiles apart by reference.
 */
using System.Linq;
using Solvorio.Physics;
using UnityEngine;
using Xunit;

public class PlatformTests : World
{
    static PlatformSprite Sprites()
    {
        var sprites = ScriptableObject.CreateInstance<PlatformSprite>();
        sprites.mostLeft = new Sprite();
        sprites.middle = new Sprite();
        sprites.mostRight = new Sprite();
        return sprites;
    }

    /// <summary>
    /// Positions come back in child order, so comparing these arrays also checks the order of the
    /// tiles.
    /// </summary>
    static float[] TileXs(PlatformData data) =>
        data.GetComponentsInChildren<SpriteRenderer>().Select(s => s.transform.localPosition.x).ToArray();

    [Fact]
    public void TheToolBuildsDuplicatesAndRemovesPlatformsThatMoveFromStart()
    {
        var manager = new GameObject("Platforms").AddComponent<PlatformManager>();
        manager.CheckPlatforms();
        var sprites = Sprites();
        var data = manager.CreatePlatform(sprites);
        data.AddPlatform();
        data.AddPlatform();

        Assert.Equal("Tes0", data.name);
        Assert.Equal(13, data.gameObject.layer);
        // Three tiles sit 5.12 apart, centred on zero. The collider is 5 wide per tile: 3 × 5 = 15
        // here, and 4 × 5 = 20 in the next test.
        Assert.Equal(new[] { -5.12f, 0, 5.12f }, TileXs(data));
        Assert.Equal(new[] { sprites.mostLeft, sprites.middle, sprites.mostRight },
            data.GetComponentsInChildren<SpriteRenderer>().Select(s => s.sprite));
        Assert.Equal(15, data.coll.size.x);

        manager.Duplicate(0);
        manager.RemovePlatform(0);
        var copy = manager.platforms.Single();
        // Unity's overloaded equality makes a destroyed object compare equal to null, which is how
        // the removal is detected.
        Assert.True(data == null);
        Assert.Equal(3, copy.transform.childCount);

        var still = manager.CreatePlatform(sprites);
        still.platform.activeType = PlatformActivationType.NONE;
        // After one second the duplicate has moved 5 units, while the platform whose activation
        // type is NONE has not moved. CheckPlatforms then counts both of them.
        Engine.Run(1f);
        Assert.Equal(5, copy.transform.position.x, 2);
        Assert.Equal(0, still.transform.position.x);
        manager.CheckPlatforms();
        Assert.Equal(2, manager.count);
    }

    [Fact]
    public void TheColliderStaysCentredOnTheTilesAsTheyComeAndGo()
    {
        var data = new GameObject("Platform").AddComponent<PlatformData>();
        data.Init(Sprites());
        data.AddPlatform();
        data.AddPlatform();
        data.AddPlatform();
        float[] xs = TileXs(data);
        Assert.Equal(new[] { -5.12f, 0, 5.12f, 10.24f }, xs);
        Assert.Equal(20, data.coll.size.x);
        // Four tiles span -5.12 to 10.24, so the offset should sit near their midpoint: (-5.12 +
        // 10.24) / 2 = 2.56.
        Assert.Equal((xs.First() + xs.Last()) / 2, data.coll.offset.x, 0.1);

        data.yCollSize = 2;
        data.RemovePlatform();
        data.RemovePlatform();
        data.RemovePlatform();
        Assert.Equal(new[] { 0f }, TileXs(data));
        Assert.Same(data.spriteData.middle, data.GetComponentInChildren<SpriteRenderer>().sprite);
        // The height comes from the yCollSize set before the removals. The width drops back to 5
        // for the single middle tile.
        Assert.Equal(new Vector2(5, 2), data.coll.size);
        Assert.Equal(0, data.coll.offset.x);

        data.RemovePlatform();
        data.RemovePlatform();
        // Removing more tiles than remain leaves no children, yet the collider keeps a width of 5.
        Assert.Equal(0, data.transform.childCount);
        Assert.Equal(5, data.coll.size.x);
    }
}
