using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using Solvorio.Physics;
using Spine.Unity;
using UnityEngine;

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

    /// <summary>The chase scene: the main camera, the move area (x -20..10, y -4..0, yOffset -5: depth
    /// z = y + 5 runs from 1 to 5) and
    /// the game controller with its menu, pause and game-over panels, the menu showing.</summary>
    public static (ChaseGameController game, GameObject menu, GameObject pause, GameObject gameOver) Chase()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var area = new GameObject("MoveArea").AddComponent<MoveArea>();
        area.min = new Vector2(-20, -4);
        area.max = new Vector2(10, 0);
        area.yOffset = -5;
        var game = new GameObject("ChaseGameController").AddComponent<ChaseGameController>();
        var menu = new GameObject("Menu");
        var pause = new GameObject("Pause");
        var gameOver = new GameObject("GameOver");
        pause.SetActive(false);
        gameOver.SetActive(false);
        Engine.Wire(game, "menu", menu);
        Engine.Wire(game, "pause", pause);
        Engine.Wire(game, "gameover", gameOver);
        return (game, menu, pause, gameOver);
    }

    /// <summary>A chase bike as its prefab holds it: the rider T (MotorEnemy or MotorPlayerController)
    /// with its MotorController, Spine skeleton and tint, a gun firing "Bullet/Bullet_GUN" with an
    /// attack clip "shoot" then "idle", a health box and a full health bar.</summary>
    public static T Bike<T>(string name, Vector3 position, bool isPlayer) where T : MonoBehaviour
    {
        var shot = Engine.Prefab(new GameObject("Bullet_GUN"));
        shot.AddComponent<PooledObject>();
        Box(shot, Vector3.one, "Untagged");
        Resources.Add("Bullet/Bullet_GUN", shot.AddComponent<Bullet>());
        var go = new GameObject(name);
        go.transform.position = position;
        var anim = go.AddComponent<CharacterAnimation>();
        anim.isFacingRight = isPlayer;
        anim.skeletonAnimation = Child(go, "Skeleton", Vector3.zero).AddComponent<SkeletonAnimation>();
        var gun = Child(go, "Gun", new Vector3(0, 1, 0)).AddComponent<WeaponHolder>();
        gun.tag = isPlayer ? TagNames.PlayerAttack : TagNames.EnemyAttack;
        gun.type = WeaponType.GUN;
        gun.isInfinite = true;
        gun.charAnimation = anim;
        gun.attack = gun.gameObject.AddComponent<AttackInfo>();
        gun.attack.damageInfo = Damage(10);
        gun.attack.animationName = gun.attack.soundID = "shoot";
        var weapon = go.AddComponent<MotorEnemyWeapon>();
        Engine.Wire(weapon, "weapon", gun);
        Engine.Wire(weapon, "charAnim", anim);
        Engine.Wire(weapon, "idle", "idle");
        var tint = go.AddComponent<MotorAnimation>();
        Engine.Wire(tint, "animController", anim);
        var rider = go.AddComponent<T>();
        Engine.Wire(rider, "animController", tint);
        Engine.Wire(rider, "bike", go.AddComponent<MotorController>());
        Engine.Wire(rider, "weapon", weapon);
        Engine.Wire(rider, "health", Box(Child(go, "Health", Vector3.zero), new Vector3(2, 2, 2),
            isPlayer ? TagNames.PlayerHealth : TagNames.EnemyHealth).AddComponent<Health>());
        var bar = Child(go, "HealthBar", new Vector3(0, 3, 0)).AddComponent<UnityEngine.UI.Slider>();
        bar.value = 1;
        Engine.Wire(rider, "healthBar", bar);
        return rider;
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
