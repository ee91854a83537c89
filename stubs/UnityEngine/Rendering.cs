// Stand-in for what Unity draws and animates: renderers, materials, the camera, particle systems,
// RectTransform and CanvasGroup, and the Animator (it keeps its parameters and the triggers set,
// plays no clip; animation events are sent by the test with SendMessage, as a clip would).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
    }

    public sealed class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();
        public void SetFloat(int id, float v) => values[id] = v;
        public void SetFloat(string name, float v) => values[Shader.PropertyToID(name)] = v;
        public void SetColor(int id, Color v) => values[id] = v;
        public void SetColor(string name, Color v) => values[Shader.PropertyToID(name)] = v;
        /// <summary>Stub-only: a test reads back a value set on the block.</summary>
        public float GetFloat(int id) => values.TryGetValue(id, out var v) ? (float)v : 0;
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get; set; }
        public void SetPropertyBlock(MaterialPropertyBlock b) { block = new MaterialPropertyBlock(); foreach (var kv in b.values) block.values[kv.Key] = kv.Value; }
        /// <summary>Stub-only: a test reads the block last set on the renderer.</summary>
        public void GetPropertyBlock(MaterialPropertyBlock dest) { dest.values.Clear(); foreach (var kv in block.values) dest.values[kv.Key] = kv.Value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;

        /// <summary>An orthographic camera centred on its transform.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
        }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Stub-only: how many times the effect was played.</summary>
        public int Plays { get; private set; }
        public void Play() => Plays++;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public abstract class StateMachineBehaviour : ScriptableObject { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Every trigger set, in order, for the tests to read.</summary>
        public readonly List<string> Triggers = new List<string>();

        public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
        public void SetBool(string name, bool value) => parameters[name] = value;
        /// <summary>Stub-only: a bool parameter's value, for the tests to read.</summary>
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;

        /// <summary>Stub-only: puts a state machine behaviour on the controller, as the asset does.</summary>
        public T AddBehaviour<T>() where T : StateMachineBehaviour { var b = ScriptableObject.CreateInstance<T>(); behaviours.Add(b); return b; }
        public T GetBehaviour<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().FirstOrDefault();
    }
}

namespace UnityEngine
{
    public struct AnimatorStateInfo { }
}
