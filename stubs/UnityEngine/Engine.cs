// Stand-in for the Unity engine (not Unity itself), written from the game's callers: time, input, screen, assets, media.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time => (float)Host.time;
        public static float unscaledTime => (float)Host.unscaledTime;
        public static float timeScale { get; set; } = 1;
    }

    public enum KeyCode
    {
        None, Return, Escape, Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadPlus, KeypadMinus, KeypadEnter, Mouse0, Mouse1, Mouse2,
    }

    /// <summary>A key the host pressed is down, held and up during the next frame only; mouse buttons are KeyCode.Mouse0..2.</summary>
    public static class Input
    {
        internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool anyKey => keys.Count > 0;
        public static bool anyKeyDown => keys.Count > 0;
        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// Unlike Unity, where GetKeyUp is true on the frame a key is released, here it is true on
        /// the same frame as GetKeyDown for that key.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => keys.Contains(KeyCode.Mouse0 + button);
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>currentResolution is the display's (Host.Display); SetResolution only records the request.</summary>
    public static class Screen
    {
        public static Resolution currentResolution => Host.Display;
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and cleared by Host.Reset, while Unity's PlayerPrefs are saved to
        /// disk.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value) => ints[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
    }

    public static class Application
    {
        /// <summary>
        /// Fixed here, while Unity returns the product name set in the player settings.
        /// </summary>
        public static string productName => "Game";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>Settable by the host (not in Unity).</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), productName);
        public static bool isEditor => false;
        /// <summary>Sets Host.QuitRequested.</summary>
        public static void Quit() => Host.QuitRequested = true;
    }

    /// <summary>Assets the host registered with Host.RegisterResource.</summary>
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => assets.TryGetValue(path, out var a) ? a as T : null;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForEndOfFrame
    {
    }

    /// <summary>Yielding one waits until it ends.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal object wait;
        internal int frame;
        internal double until;
        internal bool dead;
    }

    /// <summary>A scene load: done on a frame after the request, once allowSceneActivation is set.</summary>
    public class AsyncOperation
    {
        internal string scene;
        internal int frame;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1 : 0.9f;
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) => this.header = header;
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) => this.tooltip = tooltip;
    }

    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
        public int order { get; set; }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size from a PNG's IHDR chunk; false if the data is no PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also accepts JPG data and loads the pixels, while here only a
            // PNG's size is read and no pixels are kept.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G' || data[12] != 'I')
                return false;
            width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>
        /// pixelsPerUnit is ignored here, and the pivot is stored in pixels, as Unity's
        /// Sprite.pivot reports it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Keeps its state; nothing is heard.</summary>
    public class AudioSource : Behaviour
    {
        bool paused;

        public AudioClip clip;
        public float volume = 1;
        /// <summary>
        /// Unlike in Unity, isPlaying stays true after the clip would have ended, until Stop or
        /// Pause is called.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
        }

        /// <summary>
        /// The delay is ignored and isPlaying turns true at once, while Unity starts playback only
        /// after the delay.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void Stop() => isPlaying = paused = false;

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
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera named "Main Camera", else the first active one.</summary>
        public static Camera main
        {
            get
            {
                var all = FindObjectsOfType<Camera>();
                // Unity finds the main camera by the MainCamera tag, not by name.
                return Array.Find(all, c => c.name == "Main Camera") ?? (all.Length > 0 ? all[0] : null);
            }
        }

        /// <summary>Rendering only: no effect here.</summary>
        public static void SetupCurrent(Camera cam)
        {
        }
    }

    public class Canvas : Behaviour, IRect
    {
        public Camera worldCamera;
        public int sortingOrder;
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Vector2 size;
    }

    public class SpriteMask : Behaviour
    {
        public float alphaCutoff;
    }

    public class Collider2D : Behaviour
    {
    }
}
