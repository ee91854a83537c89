/*
 * A directional-movement state that only starts the animation on entry, appending "_shield" while
 * the shield component reports a shield. base.OnEnter is not called, so nothing else from the
 * parent's entry runs here.
 */
using UnityEngine;
using MovementEffects;
using HutongGames.PlayMaker;

namespace Solvorio.Gameplay
{
    [ActionCategory ("Solvorio")]
    public class EnemyDirectionalMovementActionShield : EnemyDirectionalMovementAction
    {
        private IEnemyShield enemyShield;

        public override void Awake ()
        {
            base.Awake ();

            enemyShield = movement.GetComponent<IEnemyShield> ();
        }

        public override void OnEnter ()
        {
            animation.SetAnimation (anim.ToString () + GetSuffix (), loopAnimation);
        }

        string GetSuffix ()
        {
            return IsShield () ? "_shield" : string.Empty;
        }

        private bool IsShield ()
        {
            return enemyShield != null ? enemyShield.IsShield () : false;
        }
    }
}
