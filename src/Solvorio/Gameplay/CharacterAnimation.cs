/*
 * Thin wrapper over a Spine SkeletonAnimation: facing is stored and applied by flipping the
 * skeleton on X. Animations play on track 0 by name or enum name, and the speed setter changes the
 * animation time scale.
 */
using UnityEngine;
using Spine.Unity;

namespace Solvorio.Gameplay
{
    public class CharacterAnimation : MonoBehaviour
    {
        public SkeletonAnimation skeletonAnimation;
        public bool isFacingRight;
        public void SetFacing(bool isRight)
        {
            isFacingRight = isRight;
            // Facing right means no flip.
            skeletonAnimation.skeleton.FlipX = !isFacingRight;
        }

        public void SetAnimation(string name, bool isLoop)
        {
            // Setting track 0 replaces whatever animation is playing there.
            skeletonAnimation.state.SetAnimation(0, name, isLoop);
        }

        public void SetAnimation(AnimationNames name, bool isLoop)
        {
            SetAnimation(name.ToString(), isLoop);
        }

        public void SetAnimationSpeed(float timeScale)
        {
            skeletonAnimation.timeScale = timeScale;
        }
    }
}
