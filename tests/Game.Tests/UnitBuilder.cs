using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using Solvorio.Physics;
using Spine.Unity;
using MadLevelManager;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds what a level scene holds, the way its prefabs hold it: a unit (the root with Unit,
/// UnitMovement, Character, Attack and AttackInfoHolder; a Spine skeleton; a hitbox container with
/// the health box), its attacks, its FSM, and the ground and walls around it.
/// </summary>
public static class UnitBuilder
{
    public const int Environment = 10;
    public static readonly LayerMask EnvironmentMask = 1 << Environment;

    public static Unit Unit(string name, Vector3 position, bool isPlayer, float speed = 10)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        var unit = go.AddComponent<Unit>();
        unit.movement = go.AddComponent<UnitMovement>();
        Engine.Wire(unit.movement, "character", go.GetComponent<Character>());
        Engine.Wire(unit.movement, "moveSpeed", speed);
        unit.characterAnim = go.AddComponent<CharacterAnimation>();
        unit.characterAnim.isFacingRight = true;
        unit.characterAnim.skeletonAnimation = Child(go, "Skeleton", Vector3.zero).AddComponent<SkeletonAnimation>();
        unit.hitboxContainer = Child(go, "Hitboxes", Vector3.zero).AddComponent<HitboxContainer>();
        var health = Box(Child(unit.hitboxContainer.gameObject, "Health", Vector3.zero), new Vector3(2, 8, 2),
            isPlayer ? TagNames.PlayerHealth : TagNames.EnemyHealth);
        unit.health = health.AddComponent<Health>();
        health.AddComponent<GrabbableHitBox>().unit = unit;
        unit.attackInfoHolder = go.AddComponent<AttackInfoHolder>();
        unit.attack = go.AddComponent<Attack>();
        Engine.Wire(unit.attack, "unit", unit);
        if (isPlayer) go.AddComponent<Player>();
        return unit;
    }

    /// <summary>An attack hitbox in front of the unit, off until an attack turns it on.</summary>
    public static AttackInfo Attack(Unit unit, string name, DamageInfo damage, float start = 0.25f, float end = 0.75f)
    {
        bool isPlayer = unit.GetComponent<Player>() != null;
        var go = Box(Child(unit.hitboxContainer.gameObject, name, new Vector3(2, 4, 0)), new Vector3(2, 2, 2),
            isPlayer ? TagNames.PlayerAttack : TagNames.EnemyAttack);
        var info = go.AddComponent<AttackInfo>();
        info.damageInfo = damage;
        info.animationName = name;
        info.soundID = name;
        info.startDuration = start;
        info.endDuration = end;
        go.SetActive(false);
        return info;
    }

    public static DamageInfo Damage(int damage)
    {
        var info = ScriptableObject.CreateInstance<DamageInfo>();
        info.damage = damage;
        return info;
    }

    /// <summary>The unit's FSM, empty: the first state added is where it starts.</summary>
    public static Fsm Fsm(Unit unit) => unit.gameObject.AddComponent<PlayMakerFSM>().Fsm;

    /// <summary>Ground the units stand on: a 2D box whose top is at the given height.</summary>
    public static GameObject Floor(float top, float width = 200)
    {
        var go = new GameObject("Floor") { layer = Environment };
        go.transform.position = new Vector3(0, top - 1, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(width, 2);
        return go;
    }

    /// <summary>A wall or prop: a 3D box on the Environment layer.</summary>
    public static GameObject Wall(Vector3 center, Vector3 size)
    {
        var go = new GameObject("Wall") { layer = Environment };
        go.transform.position = center;
        go.AddComponent<BoxCollider>().size = size;
        return go;
    }

    /// <summary>The game booted to Splash, then the level scene loaded with its GameplayController and
    /// UIController. The levels are configured as the Mad Level asset lists them.</summary>
    public static GameplayController Level(string name, GameplayController.LevelType type = GameplayController.LevelType.GAMEPLAY)
    {
        FirstScene.Build();
        Engine.Step();
        string[] levels = { "1-1", "boss 1", "2-1", "boss 2", "3-1", "boss 3" };
        for (int i = 0; i < levels.Length; i++) MadLevel.AddLevel(levels[i], MadLevel.Type.Level, "chapter" + (i / 2 + 1));
        SceneManager.LoadScene(name);
        new GameObject("UIController").AddComponent<UIController>();
        var gameplay = new GameObject("GameplayController").AddComponent<GameplayController>();
        gameplay.levelType = type;
        Engine.Step();
        return gameplay;
    }

    /// <summary>A two-sprite toggle (a star, a mission's check) with its image.</summary>
    public static ToggleSprite Toggle(GameObject parent)
    {
        var toggle = Child(parent, "Toggle", Vector3.zero).AddComponent<ToggleSprite>();
        Part<Image>(toggle, "image");
        Engine.Wire(toggle, "onSprite", new Sprite { name = "on" });
        Engine.Wire(toggle, "offSprite", new Sprite { name = "off" });
        return toggle;
    }

    /// <summary>A mission row: its text and its check.</summary>
    public static MissionUIDetail Mission(Component owner, string field)
    {
        var row = Part<MissionUIDetail>(owner, field);
        Part<Text>(row, "description");
        Engine.Wire(row, "achieved", Toggle(row.gameObject));
        return row;
    }

    /// <summary>What the player sees on a row: its text, and "on" or "off".</summary>
    public static string Seen(MissionUIDetail row) =>
        row.GetComponentInChildren<Text>().text + row.GetComponentInChildren<Image>().sprite.name;

    /// <summary>The player presses and lets go of the back key.</summary>
    public static void Back()
    {
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
    }

    /// <summary>A window on a canvas; windowType is the number UIController knows it by.</summary>
    public static T Window<T>(int windowType = -1) where T : BaseUIDialogWindow
    {
        var window = new GameObject(typeof(T).Name).AddComponent<T>();
        Engine.Wire(window, "windowType", windowType);
        return window;
    }

    /// <summary>A child object with a T, wired into the owner's serialized field.</summary>
    public static T Part<T>(Component owner, string field) where T : Component
    {
        var part = Child(owner.gameObject, field, Vector3.zero).AddComponent<T>();
        Engine.Wire(owner, field, part);
        return part;
    }

    public static GameObject Part(Component owner, string field, bool active = true)
    {
        var part = Child(owner.gameObject, field, Vector3.zero);
        part.SetActive(active);
        Engine.Wire(owner, field, part);
        return part;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Box(GameObject go, Vector3 size, string tag)
    {
        go.tag = tag;
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.center = new Vector3(0, size.y / 2, 0);
        box.isTrigger = true;
        return go;
    }
}
