// Stand-in for the Unity engine (a host, not rebuilt): plain components, assets and services with
// only the members that the scripts, the example and the tests call. Animator and AudioSource run
// on the frame clock (as behaviours here); nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>SetTrigger enters the state of that name; every state is a 1 second clip that returns to "idle".</summary>
    public class Animator : MonoBehaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        string state = "idle";
        float normalizedTime;

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out var v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out var v) ? (float)v : 0; }

        public void SetTrigger(string name)
        {
            state = name;
            normalizedTime = 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(state, normalizedTime);
        }

        void Update()
        {
            normalizedTime += Time.deltaTime;
            if (normalizedTime >= 1)
                SetTrigger("idle");
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public float normalizedTime { get; }

        public bool IsName(string name)
        {
            return name == state;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>A blank clip: it has a length and no sound.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays on the frame clock: a clip that is not looped stops by itself at its end.</summary>
    public class AudioSource : MonoBehaviour
    {
        public AudioClip clip;
        /// <summary>
        /// volume is a plain field here and takes any value, unlike Unity, which clamps it between
        /// 0 and 1.
        /// </summary>
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float spatialBlend;
        bool paused;
        float time;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            Stop();
            isPlaying = true;
        }

        public void Pause()
        {
            paused |= isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying |= paused;
            paused = false;
        }

        public void Stop()
        {
            isPlaying = paused = false;
            time = 0;
        }

        void Update()
        {
            if (!isPlaying)
                return;
            time += Time.deltaTime * pitch;
            if (time < clip.length)
                return;
            if (loop)
                time %= clip.length;
            else
                Stop();
        }
    }

    public class ParticleSystem : Component
    {
        public MainModule main;

        /// <summary>Nothing is drawn.</summary>
        public void Play()
        {
        }

        public struct MainModule
        {
            public float duration;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
        }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { bounds = new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) } };
        }
    }

    public class Camera : Component
    {
        /// <summary>The first live camera.</summary>
        public static Camera main
        {
            // Any camera is found, with no check of the MainCamera tag, unlike Unity, which
            // returns the first enabled camera tagged MainCamera.
            get { return Object.FindObjectOfType<Camera>(); }
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
            // The sphere is printed to the console, unlike Unity, which draws it in the scene
            // view.
            Console.WriteLine(FormattableString.Invariant($"Gizmos: {color} wire sphere at {center} radius {radius}"));
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public static class Input
    {
        public static float GetAxis(string axisName)
        {
            // An axis that was never set gives 0 here, unlike Unity, which throws for an axis not
            // defined in its input settings.
            return Host.axes.TryGetValue(axisName, out var value) ? value : 0;
        }
    }

    /// <summary>Kept in a small file, UNITY_PLAYERPREFS or PlayerPrefs.txt in the working folder.</summary>
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt"; }
        }

        static Dictionary<string, float> Load()
        {
            return File.Exists(FilePath)
                ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
                : new Dictionary<string, float>();
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public sealed class ExecuteInEditMode : Attribute { }

    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;

        public RequireComponent(Type requiredComponent)
        {
            type = requiredComponent;
        }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public sealed class SpaceAttribute : Attribute { }

    public sealed class SerializeField : Attribute { }
}
