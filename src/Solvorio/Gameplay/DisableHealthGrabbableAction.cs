/*
 * Makes the unit ungrabbable and turns off its health collider while the state is active, then
 * restores both on exit.
 */
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay { 
    [ActionCategory("Solvorio")]
    public class DisableHealthGrabbableAction : CharacterFsmStateAction
    {
        private GrabbableHitBox hitbox;

        public override void Awake()
        {
            base.Awake();
            hitbox = unit.health.GetComponent<GrabbableHitBox>();
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The GrabbableHitBox on the health object is optional; without it, only the collider
            // is toggled.
            if (hitbox != null)
            {
                hitbox.isGrabbable = false;
            }
            unit.health.SetActiveCollider(false);
        }

        public override void OnExit()
        {
            base.OnExit();
            if (hitbox != null)
            {
                hitbox.isGrabbable = true;
            }
            unit.health.SetActiveCollider(true);
        }
    }
}
