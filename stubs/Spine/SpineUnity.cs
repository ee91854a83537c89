// Stand-in for spine-unity (namespaces Spine.Unity and Spine.Unity.Modules): the SkeletonAnimation
// component whose AnimationState advances in the frame step (Engine.OnFrame order 40), the UI
// SkeletonGraphic, SkeletonUtility with its bones, the render separator, the ghost effect and the
// [SpineAnimation] inspector attribute. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Spine.Unity
{
    /// <summary>A skeleton in the world, playing its AnimationState. Each frame, after Update and
    /// the coroutines, every enabled SkeletonAnimation on an active object advances its state by
    /// Time.deltaTime × timeScale (× the state's and the entry's TimeScale).</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public readonly AnimationState state = new AnimationState();
        public readonly Skeleton skeleton = new Skeleton();
        public float timeScale = 1f;

        public AnimationState AnimationState => state;

        static readonly Dictionary<string, float> lengths = new Dictionary<string, float>();

        static SkeletonAnimation()
        {
            Engine.OnReset(() => lengths.Clear());
            Engine.OnFrame(40, AdvanceAll);
        }

        /// <summary>Stub-only: gives the animation of that name a length in seconds instead of the
        /// placeholder's one second, for the entries set after this call. Cleared by Engine.Reset.</summary>
        public static void SetAnimationLength(string animationName, float seconds) => lengths[animationName] = seconds;

        internal static float LengthOf(string animationName) =>
            animationName != null && lengths.TryGetValue(animationName, out var s) ? s : 1f;

        static void AdvanceAll()
        {
            foreach (var sa in Engine.LiveBehaviours().OfType<SkeletonAnimation>())
            {
                if (!sa.enabledFlag || sa.destroyed || !sa.owner.activeInHierarchy) continue;
                try { sa.state.Update(Time.deltaTime * sa.timeScale); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>A skeleton drawn as a UI graphic. Initialize(true) builds its Skeleton anew with
    /// initialSkinName.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic
    {
        public string initialSkinName;
        Skeleton skeleton;

        public Skeleton Skeleton => skeleton ?? (skeleton = new Skeleton(initialSkinName));

        public void Initialize(bool overwrite)
        {
            if (overwrite || skeleton == null) skeleton = new Skeleton(initialSkinName);
        }
    }

    /// <summary>Holds the constraints of the bones under it.</summary>
    public class SkeletonUtility : MonoBehaviour
    {
        readonly List<MonoBehaviour> constraints = new List<MonoBehaviour>();

        /// <summary>Stub-only: the constraints registered and not unregistered.</summary>
        public IReadOnlyList<MonoBehaviour> Constraints => constraints;

        public void RegisterConstraint(MonoBehaviour constraint) { if (!constraints.Contains(constraint)) constraints.Add(constraint); }
        public void UnregisterConstraint(MonoBehaviour constraint) => constraints.Remove(constraint);
    }

    public class SkeletonUtilityBone : MonoBehaviour { }

    /// <summary>Marks a string field as an animation name in the inspector; no effect at run time.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SpineAnimation : PropertyAttribute { }
}

namespace Spine.Unity.Modules
{
    /// <summary>Splits the skeleton's rendering into parts; only its enabled flag matters here.</summary>
    public class SkeletonRenderSeparator : MonoBehaviour { }

    /// <summary>Leaves fading copies of the skeleton behind it while ghostingEnabled is on.</summary>
    public class SkeletonGhost : MonoBehaviour
    {
        public bool ghostingEnabled = true;
    }
}
