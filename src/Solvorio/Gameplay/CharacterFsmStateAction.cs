/*
 * Base PlayMaker state action that, in Awake, looks up the owner's Unit and PooledObject and
 * caches the movement, animation, health and hitbox components the Unit exposes. Subclasses use
 * these fields in their later callbacks.
 */
using HutongGames.PlayMaker;



namespace Solvorio.Gameplay { 

    public class CharacterFsmStateAction : FsmStateAction {



        protected Unit unit;

        protected UnitMovement movement;

        protected CharacterAnimation animation;
        protected Health health;
        protected HitboxContainer hitboxContainer;
        protected PooledObject pooledObject;



        public override void Awake() {

            unit = Owner.GetComponent<Unit>();

            movement = unit.movement;

            animation = unit.characterAnim;

            health = unit.health;

            hitboxContainer = unit.hitboxContainer;

            pooledObject = Owner.GetComponent<PooledObject>();

        }



    }

}
