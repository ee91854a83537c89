using System.Collections.Generic;
using HutongGames.PlayMaker;
using Solvorio.Controller;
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

    /// <summary>A level's on-screen controls: the InputManager with an ActionButton for each action,
    /// and the D-pad controller with its left and right buttons (dimmed when not pressed).</summary>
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

    /// <summary>A level's controllers: the GameplayController of that kind, the DialogController
    /// with its dialog text, and the main camera.</summary>
    public static GameplayController Level(GameplayController.LevelType type, string dialog = "[]")
    {
        var level = new GameObject("Level").AddComponent<GameplayController>();
        level.levelType = type;
        level.gameObject.AddComponent<DialogController>().dialogText = new TextAsset(dialog);
        var camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<MainCameraController>();
        return level;
    }
}
