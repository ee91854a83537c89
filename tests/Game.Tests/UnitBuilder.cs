using System.Collections.Generic;
using HutongGames.PlayMaker;
using Solvorio.Controller;
using Solvorio.Gameplay;
using Solvorio.Physics;
using DigitalRuby.Pooling;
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

    /// <summary>The chase scene: the main camera, the move area (x -20..10, y -4..0, yOffset -5:
    /// depth z = y + 5 runs from 1 to 5) and the game controller with its menu, pause and game-over
    /// panels, the menu showing.</summary>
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

    /// <summary>The on-screen joystick: a touch panel with the stick's knob and circle.</summary>
    public static JoyStick Stick()
    {
        var panel = new GameObject("TouchPanel").AddComponent<RectTransform>();
        var stick = panel.gameObject.AddComponent<JoyStick>();
        Engine.Wire(stick, "touchPanel", panel);
        Engine.Wire(stick, "analog", Child(panel.gameObject, "Analog", Vector3.zero).AddComponent<RectTransform>());
        Engine.Wire(stick, "analogCircle", Child(panel.gameObject, "AnalogCircle", Vector3.zero).AddComponent<RectTransform>());
        return stick;
    }

    /// <summary>A chase bike as its prefab holds it: the rider T (MotorEnemy or MotorPlayerController)
    /// with its MotorController, Spine skeleton and tint, a gun firing "Bullet/Bullet_GUN" with an
    /// attack clip "shoot" then "idle", a health box and a full health bar.</summary>
    public static T Bike<T>(string name, Vector3 position, bool isPlayer) where T : MonoBehaviour
    {
        Bullet<Bullet>("GUN");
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
        var bar = Child(go, "HealthBar", new Vector3(0, 3, 0)).AddComponent<Slider>();
        bar.value = 1;
        Engine.Wire(rider, "healthBar", bar);
        return rider;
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

    static readonly string[] levels = { "1-1", "boss 1", "2-1", "boss 2", "3-1", "boss 3" };

    /// <summary>The levels as the Mad Level asset lists them, each with its group and scene.</summary>
    public static void Levels()
    {
        for (int i = 0; i < levels.Length; i++)
            MadLevel.AddLevel(levels[i], MadLevel.Type.Level, "chapter" + (i / 2 + 1), "Chapter_" + (i / 2 + 1) + (i % 2 == 0 ? "_Level_1" : "_Boss"));
    }

    /// <summary>The game booted to Splash (with the given dialog text in place of the shipped one), then
    /// the level loaded (a scene of its own, such as the tutorial, by its name) with its
    /// GameplayController, UIController and main camera.</summary>
    public static GameplayController Level(string name, GameplayController.LevelType type = GameplayController.LevelType.GAMEPLAY, string dialog = null)
    {
        var first = FirstScene.Build();
        if (dialog != null) first.Dialog.dialogText = new TextAsset(dialog);
        Engine.Step();
        Levels();
        if (System.Array.IndexOf(levels, name) < 0) SceneManager.LoadScene(name);
        else MadLevel.LoadLevelByName(name);
        new GameObject("UIController").AddComponent<UIController>();
        new GameObject("Main Camera").AddComponent<Camera>().gameObject.AddComponent<MainCameraController>();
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

    /// <summary>The on-screen controls: the InputManager with an ActionButton per action, the D-pad.</summary>
    public static (Dictionary<InputActions, ActionButton> buttons, DPadButton left, DPadButton right) Controls()
    {
        var canvas = new GameObject("Controls");
        var buttons = new Dictionary<InputActions, ActionButton>();
        var codes = new List<ButtonCode>();
        foreach (var action in new[] { InputActions.JUMP, InputActions.ATTACK, InputActions.SHOOT, InputActions.SWITCH })
        {
            buttons[action] = Child(canvas, action.ToString(), Vector3.zero).AddComponent<ActionButton>();
            codes.Add(new ButtonCode { inputCode = action, button = buttons[action] });
        }
        Engine.Wire(canvas.AddComponent<InputManager>(), "buttons", codes.ToArray());
        canvas.AddComponent<DPadController>();
        return (buttons, DPad(canvas, DPadAxis.Left), DPad(canvas, DPadAxis.Right));
    }

    static DPadButton DPad(GameObject canvas, DPadAxis axis)
    {
        var go = Child(canvas, axis.ToString(), Vector3.zero);
        var button = go.AddComponent<DPadButton>();
        Engine.Wire(button, "axis", axis);
        Engine.Wire(button, "isActiveOnHold", true);
        Engine.Wire(button, "targetGraphic", go.AddComponent<CanvasGroup>());
        return button;
    }

    public const int Grabbable = 9;

    /// <summary>The player as its prefab holds it: grabber and hitable rays, air, special and throw
    /// attacks, and the FSM of its states, each event named after the state it leads to.</summary>
    public static Fsm Hero(Vector3 position, out Unit hero, out PlayerVars v)
    {
        hero = Unit("Hero", position, true);
        foreach (var (ray, mask) in new (MonoBehaviour, int)[] { (Child(hero.hitboxContainer.gameObject, "Grabber", new Vector3(0, 4, 0))
            .AddComponent<GrabberHitbox>(), 1 << Grabbable), (Child(hero.gameObject, "Hitable", new Vector3(0, 4, 0)).AddComponent<HitableHitbox>(), EnvironmentMask) })
        {
            Engine.Wire(ray, "unit", hero);
            Engine.Wire(ray, "flippable", ray.gameObject.AddComponent<FlippableTransform>());
            Engine.Wire(ray, "layerMask", (LayerMask)mask);
            Engine.Wire(ray, "detectionDistance", 3f);
            ray.enabled = ray is GrabberHitbox;
        }
        var h = hero.attackInfoHolder;
        h.airAttacks = new[] { Attack(hero, "kick", Damage(10)) };
        h.airAttacks[0].impactForce = new Vector3(3, 8);
        h.specialAttacks = new[] { Attack(hero, "special_1", Damage(30)) };
        h.throwAttacks = new[] { Attack(hero, "throw", Damage(20)), Attack(hero, "throw_back", Damage(20)) };

        v = new PlayerVars();
        var fsm = Fsm(hero);
        FsmEvent E(string state) => new FsmEvent(state);
        State(fsm, v, "Idle", new PlayerIdle { anim = AnimationNames.idle, onDirection = E("Walk"), onJump = E("Jump"), onCharge = E("Charge") },
            new PlayerOutroCheckAction { onOutro = E("Outro") });
        State(fsm, v, "Walk", new DirectionalMovementAction { anim = AnimationNames.run, loopAnimation = true },
            new PlayerWalk { onNoDirection = E("Idle"), onJump = E("Jump"), onGrabbing = E("Grab"), grabDelay = 0.2f });
        State(fsm, v, "Jump", new PlayerJump { attackMinimum = 0.2f, onGrounded = E("Land"), onAttack = E("AirAttack"), onShoot = E("AirShoot"),
            onJump = E("Jump") }, new DirectionalMovementNoAnimationAction());
        State(fsm, v, "Land", new PlayerLand { anim = AnimationNames.jump_land, onFinished = E("Idle"), onDirection = E("Walk"), onJump = E("Jump") });
        State(fsm, v, "AirAttack", new PlayerAirAttack { onFinished = E("Land"), onCancel = E("PostAirAttack") });
        State(fsm, v, "PostAirAttack", new PlayerPostAirAttack { anim = "jump_down", onGrounded = E("Land") });
        State(fsm, v, "AirShoot", new PlayerAirShoot { onFinished = E("PostAirAttack"), onGrounded = E("Land") });
        State(fsm, v, "Charge", new PlayerCharge { onSpecial = E("Special"), onCancel = E("Idle") });
        State(fsm, v, "Special", new PlayerSpecialAttack { onFinished = E("Idle"), onCancel = E("Idle") });
        fsm.AddState("Grab").AddTransition(E("Throw"), "Throw");
        State(fsm, v, "Throw", new PlayerThrowAttack { onPostGrab = E("Idle") });
        State(fsm, v, "Blown", new PlayerBlown { onFinished = E("Idle") });
        State(fsm, v, "Intro", new PlayerIntro { onHit = E("Idle") }, new ForcedMovementAction { anim = AnimationNames.run, loopAnimation = true });
        State(fsm, v, "Outro", new PlayerOutro { onHit = E("End") }, new ForcedMovementAction { anim = AnimationNames.run, loopAnimation = true });
        fsm.AddState("End");
        return fsm;
    }

    /// <summary>A state going where its actions' events name (onHit, unless set, to Blown); the
    /// actions' FSM variables are the player's of the same name.</summary>
    static void State(Fsm fsm, PlayerVars v, string name, params FsmStateAction[] actions)
    {
        var state = fsm.AddState(name, actions);
        foreach (var action in actions)
            foreach (var field in action.GetType().GetFields())
            {
                if (field.Name == "onHit" && field.GetValue(action) == null) field.SetValue(action, new FsmEvent("Blown"));
                var shared = typeof(PlayerVars).GetField(field.Name);
                if (shared != null && field.GetValue(action) == null) field.SetValue(action, shared.GetValue(v));
                if (field.GetValue(action) is FsmEvent e) state.AddTransition(e, e.Name);
            }
    }

    /// <summary>A weapon on the unit's mount, firing for the unit's side, with its bullet prefab under Resources.</summary>
    public static WeaponHolder Weapon(Unit unit, WeaponType type, int maxAmmo) => Weapon<WeaponHolder, Bullet>(unit, type, maxAmmo);

    public static T Weapon<T, TBullet>(Unit unit, WeaponType type, int maxAmmo) where T : WeaponHolder where TBullet : Bullet
    {
        Bullet<TBullet>(type.ToString());
        var gun = Child(unit.gameObject, type.ToString(), new Vector3(1, 4, 0)).AddComponent<T>();
        gun.type = type;
        gun.maxAmmo = maxAmmo;
        gun.charAnimation = unit.characterAnim;
        gun.attack = Attack(unit, "shoot_" + type, Damage(5));
        gun.tag = gun.attack.tag;
        Engine.Wire(gun, "weaponTransform", gun.transform);
        var h = unit.attackInfoHolder;
        h.weapon = new List<WeaponHolder>(h.weapon) { gun }.ToArray();
        return gun;
    }
}

/// <summary>The FSM variables the player's states share, as the FSM asset holds them.</summary>
public class PlayerVars
{
    public readonly FsmBool ableToAirAttack = new FsmBool();
    public readonly FsmObject damage = new FsmObject(), grabbedUnit = new FsmObject();
    public readonly FsmVector3 damagePosition = new FsmVector3();
    public readonly FsmEnum directionVar = Direction.NONE;
    public readonly FsmInt chargeLevel = new FsmInt(), grabCombo = new FsmInt();
}
