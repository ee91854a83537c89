// Stand-in for ProCamera2D's shake extension (ProCamera2DShake) and the inspector attribute that
// the package's ConstantShakeLayer (in src) uses. Nothing is rendered: the shakes asked for are
// recorded by preset name. Instance always exists; Engine.Reset empties the record.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    public class ProCamera2DShake
    {
        public static ProCamera2DShake Instance { get; } = new ProCamera2DShake();

        /// <summary>Stub-only: the preset names of every shake asked for, in order.</summary>
        public static readonly List<string> Shakes = new List<string>();

        static ProCamera2DShake() => Engine.OnReset(Shakes.Clear);

        public void Shake(string presetName) => Shakes.Add(presetName);
    }

    /// <summary>Shows a min/max range slider in the inspector; changes nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinMaxSliderAttribute : PropertyAttribute
    {
        public MinMaxSliderAttribute(float min, float max) { }
    }
}
