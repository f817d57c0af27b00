// Stand-in for the rest of the game engine that this project's scripts touch, written for this project:
// PlayerPrefs kept in a file, Debug, Application, assets (materials, textures, sprites), renderers,
// particles, lights, cameras, an Animator that keeps its parameters and the state it was told to play,
// gizmos and the inspector attributes. It is not the engine; there is no renderer: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Key/value store kept in a text file (one "type key value" line each), so it survives a restart.</summary>
    public static class PlayerPrefs
    {
        private static string filePath = "player.prefs";
        private static Dictionary<string, (char type, string value)> values;

        public static string FilePath
        {
            set
            {
                filePath = value;
                values = null;
            }
        }

        private static Dictionary<string, (char type, string value)> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, (char, string)>();
                if (!File.Exists(filePath)) return values;
                foreach (var line in File.ReadAllLines(filePath))
                {
                    var parts = line.Split('\t');
                    if (parts.Length == 3) values[Unescape(parts[1])] = (parts[0][0], Unescape(parts[2]));
                }
                return values;
            }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
        }

        private static string Unescape(string s)
        {
            return s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");
        }

        private static void Set(string key, char type, string value)
        {
            Values[key] = (type, value);
            // Each set writes the whole file at once, whereas Unity writes PlayerPrefs to disk
            // only on Save or when the application quits.
            Save();
        }

        public static void Save()
        {
            File.WriteAllLines(filePath, Values.Select(kv => kv.Value.type + "\t" + Escape(kv.Key) + "\t" + Escape(kv.Value.value)));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v.type == 'i' ? int.Parse(v.value, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v.type == 's' ? v.value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>The stand-in plays a phone.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string LastOpenedUrl;

        public static void OpenURL(string url)
        {
            // Only records and prints the address and opens nothing, unlike Unity, which hands it
            // to the system.
            LastOpenedUrl = url;
            Console.WriteLine("open url: " + url);
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are ignored and no pixels are kept, unlike Unity's Texture2D.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The texture and pivot are not kept; only the rect is, unlike Unity's sprite, which
            // holds its texture.
            return new Sprite { rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void SetColor(string property, Color value)
        {
            // Colors set here are kept apart from the color field, so SetColor with _Color does
            // not change color, whereas Unity treats color as the _Color property.
            colors[property] = value;
        }

        public Color GetColor(string property)
        {
            return colors.TryGetValue(property, out var value) ? value : Color.black;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;

        public Material material
        {
            // Returns the shared material itself, so a change reaches every renderer sharing it;
            // Unity gives each renderer its own copy on first access.
            get => sharedMaterial;
            set => sharedMaterial = value;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Does nothing and emits no particles.
        /// </summary>
        public void Play()
        {
        }
    }

    public enum LightShadows { None, Soft }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.Soft;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled, active camera tagged MainCamera.</summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }

    /// <summary>Keeps its parameters and the last state it was told to play; there is no state machine.</summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; } = "";
        public string LastTrigger { get; private set; } = "";

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            return parameters.TryGetValue(name, out var v) && v is bool b && b;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            return parameters.TryGetValue(name, out var v) && v is float f ? f : 0;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public void SetTrigger(string name)
        {
            // The trigger stays true and is never consumed, unlike Unity, which resets it when a
            // transition uses it.
            parameters[name] = true;
            LastTrigger = name;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            CurrentState = stateName;
        }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>Marks a method the editor runs from a component's menu; the start's `menu` command runs it.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;

        public ContextMenu(string itemName)
        {
            menuItem = itemName;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    /// <summary>An agent whose path is the straight line to its destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        public NavMeshPath path = new NavMeshPath();
        public bool pathPending;
        public bool hasPath;

        public bool isOnNavMesh => enabled && gameObject.activeInHierarchy;

        public bool Warp(Vector3 position)
        {
            transform.position = position;
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            path = new NavMeshPath { corners = new[] { transform.position, target } };
            hasPath = true;
            pathPending = false;
            return true;
        }
    }
}
