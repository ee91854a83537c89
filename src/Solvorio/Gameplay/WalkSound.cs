/*
 * Plays footstep sounds in time with the current walk animation. After an optional delay, a
 * per-frame coroutine reads track 0's animation time and plays stepSound once as the time passes
 * each of two thresholds, first and second. Exit kills the coroutine.
 */
using Spine;
using HutongGames.PlayMaker;
using MovementEffects;
using System.Collections.Generic;
using System.Collections;

namespace Solvorio.Gameplay
{
    [ActionCategory(HutongGames.PlayMaker.ActionCategory.Character)]
	public class WalkSound : CharacterFsmStateAction
	{
        public string stepSound;
        public float first;
        public float second;
        public bool isHideFirst;
        public float delay;
        private CoroutineHandle currentCoroutine;

        public override void OnEnter()
		{
            base.OnEnter();
            currentCoroutine = Timing.RunCoroutine(StepSound());
		}

        private IEnumerator<float> StepSound()
        {
            yield return Timing.WaitForSeconds(delay);

            bool firstStep = false;
            bool secondStep = false;
            bool isFirst = true;
            float animationTime = 0;
            while(true)
            {
                // Taking the time modulo 1 keeps only its fractional part, so first and second are
                // compared against a value between 0 and 1; for example, a time of 2.7 gives 0.7.
                animationTime = animation.skeletonAnimation.state.GetCurrent(0).AnimationTime % 1;
                if (!firstStep && animationTime > first && animationTime < second)
                {
                    // With isHideFirst set, the very first step window is marked as played but
                    // makes no sound.
                    if (isHideFirst && isFirst){
                        isFirst = false;
                        firstStep = true;
                    }
                    else {
                        firstStep = true;
                        secondStep = false;
                        AudioController.Play(stepSound);
                    }
                }
                else if (!secondStep && animationTime > second)
                {
                    firstStep = false;
                    secondStep = true;
                    AudioController.Play(stepSound);
                }

                yield return 0f;
            }
        }

        public override void OnExit()
		{
            base.OnExit();
            Timing.KillCoroutines(currentCoroutine);
		}
	}
}
