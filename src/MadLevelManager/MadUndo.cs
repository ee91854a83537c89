/*
 * Static undo helpers whose bodies are all empty, so every call returns without recording,
 * registering or destroying anything.
 */
using System;
using UnityEngine;

namespace MadLevelManager
{
    public class MadUndo
    {
        public static void LegacyRegisterSceneUndo(string name)
        {
        }

        public static void LegacyRegisterUndo(UnityEngine.Object obj, string name)
        {
        }

        public static void DestroyObjectImmediate(UnityEngine.GameObject gameObject)
        {
            
        }

        public static void RecordObject(UnityEngine.Object obj, string name)
        {
        }

        /// <summary>
        /// Forwards to RecordObject and then LegacyRegisterUndo with the same arguments, and both
        /// of them return without effect.
        /// </summary>
        public static void RecordObject2(UnityEngine.Object obj, string name)
        {
            RecordObject(obj, name);
            LegacyRegisterUndo(obj, name);
        }

        public static void RegisterCreatedObjectUndo(UnityEngine.Object obj, string name)
        {
        }
    }
}
