// Stand-in for the rest of the game engine (UnityEngine) that the scripts call: time, input, prefs,
// the application, resources, navigation, and the audio, rendering and effect components, which
// keep what they were asked to do for reading and do nothing else.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.now;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout = -2;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory and for ints only; the engine writes PlayerPrefs to disk so they last
        /// between runs.
        /// </summary>
        static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => _ints.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => _ints[key] = value;
        public static void DeleteAll() => _ints.Clear();
    }

    public static class Application
    {
        public static readonly List<string> openedUrls = new List<string>();
        public static bool quitting { get; private set; }

        internal static void Reset()
        {
            openedUrls.Clear();
            quitting = false;
        }

        public static void LoadLevel(string name) => Engine.LoadLevel(name);

        public static void OpenURL(string url)
        {
            Debug.Log("application: open " + url);
            openedUrls.Add(url);
        }

        /// <summary>
        /// Only records the request, where the engine's Quit ends the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("application: quit");
            quitting = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.resources.TryGetValue(path, out Object asset) ? asset : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
    }

    public enum KeyCode { C, Escape }

    public static class Input
    {
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();

        internal static void Reset()
        {
            _axes.Clear();
            _pressed.Clear();
        }

        // The host's input: an axis holds its value until set again; a press lasts one frame.
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;
        public static void Press(KeyCode key) => _pressed.Add(key);
        internal static void EndFrame() => _pressed.Clear();

        /// <summary>
        /// An axis never set reads 0 here, where the engine throws for an axis it does not define;
        /// values come back exactly as set, with none of the engine's smoothing.
        /// </summary>
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float value) ? value : 0;
        public static bool GetKeyDown(KeyCode key) => _pressed.Contains(key);
    }

    // The straight path: navigation meshes are the engine editor's.
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();

        /// <summary>
        /// isPlaying stays true once set, while the engine's turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] public int plays;

        public void Play(bool withChildren = true) => plays++;
    }

    public class LineRenderer : Component
    {
        [NonSerialized] public Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int cullingMask = -1;

        public static Camera main =>
            Engine.scene.Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        // Depth along the view from the camera's position; the viewport's x and y are not projected.
        public Vector3 ViewportToWorldPoint(Vector3 position) => transform.position + transform.forward * position.z;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Shader : Object { }

    public class RenderTexture : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; }

        public void SetFloat(string name, float value) => _floats[name] = value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0;
        public void SetVector(string name, Vector4 value) => _vectors[name] = value;
        public Vector4 GetVector(string name) => _vectors.TryGetValue(name, out Vector4 value) ? value : default;
    }

    public static class Graphics
    {
        public static (RenderTexture source, RenderTexture destination, Material material) lastBlit;

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat) => lastBlit = (source, dest, mat);
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class ExecuteInEditMode : Attribute { }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }
}

// Namespaces the scripts name in their using directives.
namespace UnityEngine.Assertions { internal static class Assert { } }
namespace UnityEngine.SceneManagement { internal static class SceneManager { } }
namespace UnityEngine.UI { internal static class Graphic { } }
