// Stand-in for what Unity draws and animates: renderers, materials, the camera, particle systems,
// RectTransform and CanvasGroup, and the Animator (it keeps its parameters and the triggers set,
// plays no clip; animation events are sent by the test with SendMessage, as a clip would).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Material(Material source) { color = source.color; }
        public Material() { }
    }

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
        public float GetFloat(int id) => values.TryGetValue(id, out var v) ? (float)v : 0;
        public void Clear() => values.Clear();
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Material material { get; set; } = new Material();
        public Material sharedMaterial { get => material; set => material = value; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public void SetPropertyBlock(MaterialPropertyBlock b) { block = new MaterialPropertyBlock(); foreach (var kv in b.values) block.values[kv.Key] = kv.Value; }
        public void GetPropertyBlock(MaterialPropertyBlock b) { b.values.Clear(); foreach (var kv in block.values) b.values[kv.Key] = kv.Value; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectOfType<Camera>();
        public int pixelWidth { get; set; } = 1920;
        public int pixelHeight { get; set; } = 1080;
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; } = true;

        /// <summary>An orthographic camera centred on its transform.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            float pixelsPerUnit = pixelHeight / (orthographicSize * 2);
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * pixelsPerUnit + pixelWidth / 2f, (p.y - c.y) * pixelsPerUnit + pixelHeight / 2f, p.z - c.z);
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Play(bool withChildren) => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Stop(bool withChildren) => isPlaying = false;
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Canvas : Behaviour { }

    public class RuntimeAnimatorController : Object { }

    public abstract class StateMachineBehaviour : ScriptableObject { }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>Every trigger set, in order, for the tests to read.</summary>
        public readonly List<string> Triggers = new List<string>();

        public float speed { get; set; } = 1;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) { parameters[name] = true; Triggers.Add(name); }
        public void ResetTrigger(string name) => parameters[name] = false;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        public void Play(string stateName) => parameters["state:" + stateName] = true;

        /// <summary>Stub-only: puts a state machine behaviour on the controller, as the asset does.</summary>
        public T AddBehaviour<T>() where T : StateMachineBehaviour { var b = ScriptableObject.CreateInstance<T>(); behaviours.Add(b); return b; }
        public T GetBehaviour<T>() where T : StateMachineBehaviour => behaviours.OfType<T>().FirstOrDefault();
    }
}

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }
}
