/*
 * Tints the rider's Spine skeleton red when it is hit and back to white once cd seconds have
 * passed since the most recent hit. A hit during the red period restarts the timer instead of
 * stacking.
 */
using UnityEngine;

namespace Solvorio.Gameplay
{
    public class MotorAnimation : MonoBehaviour
    {
        [SerializeField]
        CharacterAnimation animController;
        [SerializeField, Spine.Unity.SpineAnimation]
        private string idle;
        bool gotHit;
        float curTime, cd = 2f;
        void Start()
        {
            if (animController == null)
            {
                animController = GetComponent<CharacterAnimation>();
            }
        }

        void Update()
        {
            if (gotHit)
            {
                curTime += Time.deltaTime;
                if (curTime >= cd)
                {
                    gotHit = false;
                    ChangeColor(Color.white);
                }
            }
        }

        public void ChangeColor(Color newColor)
        {
            animController.skeletonAnimation.skeleton.SetColor(newColor);
        }

        public void GotHit()
        {
            ChangeColor(Color.red);
            // Both branches restart the timer; the only difference is that the first hit also
            // raises the flag Update watches.
            if (gotHit)
            {
                curTime = 0f;
            }
            else
            {
                gotHit = true;
                curTime = 0f;
            }
        }
    }
}
