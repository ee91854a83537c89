using HutongGames.PlayMaker;
using Solvorio.Gameplay;
using Solvorio.Physics;
using DigitalRuby.Pooling;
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

    /// <summary>A ground enemy as its prefab holds it: the unit with its sight, chase, attack and roll
    /// data, and a shield when it has one.</summary>
    public static Unit Enemy(string name, Vector3 position, bool shield = false)
    {
        var unit = Unit(name, position, false);
        unit.gameObject.AddComponent<EnemyPatrolData>();
        unit.gameObject.AddComponent<EnemyAttackData>();
        unit.gameObject.AddComponent<EnemyRollData>();
        if (shield) unit.gameObject.AddComponent<EnemyShieldData>();
        return unit;
    }

    /// <summary>The level's A* object with its platform graph, scanned from the ground when it wakes.</summary>
    public static AstarPath Graph()
    {
        var astar = new GameObject("A*").AddComponent<AstarPath>();
        astar.graphs = new Pathfinding.NavGraph[] { new PlatformerGridGraph() };
        return astar;
    }

    public static DamageInfo Damage(int damage)
    {
        var info = ScriptableObject.CreateInstance<DamageInfo>();
        info.damage = damage;
        return info;
    }

    /// <summary>The unit's FSM, empty: the first state added is where it starts.</summary>
    public static Fsm Fsm(Unit unit) => unit.gameObject.AddComponent<PlayMakerFSM>().Fsm;

    /// <summary>The unit's FSM with one state running the action; each named event leads to an
    /// empty state of that name.</summary>
    public static Fsm State(Unit unit, FsmStateAction action, params string[] events)
    {
        var fsm = Fsm(unit);
        var state = fsm.AddState("Action", action);
        foreach (var e in events)
        {
            state.AddTransition(new FsmEvent(e), e);
            fsm.AddState(e);
        }
        return fsm;
    }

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

    /// <summary>A bullet prefab (a pooled shot with its box) where a weapon of that type loads it.</summary>
    public static T Bullet<T>(string type, Vector3 size = default) where T : Bullet
    {
        var go = Engine.Prefab(new GameObject("Bullet_" + type));
        go.AddComponent<BoxCollider>().size = size == default ? Vector3.one : size;
        go.AddComponent<PooledObject>();
        var bullet = go.AddComponent<T>();
        Resources.Add("Bullet/Bullet_" + type, bullet);
        return bullet;
    }

    /// <summary>A pickup as its prefab holds it: the item on a 2D trigger box.</summary>
    public static T Pickup<T>(string name, Vector3 position) where T : BasePickable
    {
        var go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var item = go.AddComponent<T>();
        Engine.Wire(item, "isCollected", new UniRx.BoolReactiveProperty());
        return item;
    }

    /// <summary>The effects pool of a level: a blank prefab under each key.</summary>
    public static SpawningPoolScript EffectPool(params string[] keys)
    {
        Spawned.At.Clear();
        var pool = new GameObject("SpawningPool").AddComponent<SpawningPoolScript>();
        pool.Prefabs = System.Array.ConvertAll(keys, key => new SpawningPoolEntry { Key = key, Prefab = Engine.Prefab(new GameObject(key)) });
        foreach (var entry in pool.Prefabs) entry.Prefab.AddComponent<Spawned>();
        return pool;
    }

    /// <summary>Tells where each pooled effect showed.</summary>
    public class Spawned : MonoBehaviour
    {
        public static readonly System.Collections.Generic.List<(GameObject obj, Vector3 at)> At = new System.Collections.Generic.List<(GameObject, Vector3)>();
        void OnEnable() => At.Add((gameObject, transform.position));
    }

    /// <summary>The player's body steps onto a pickup or trigger and off again.</summary>
    public static void Touch(Component item, float size = 1)
    {
        var body = new GameObject("PlayerBody");
        body.transform.position = item.transform.position;
        body.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        Engine.Step();
        Object.Destroy(body);
        Engine.Step();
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
