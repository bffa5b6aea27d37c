// Stand-in for the Unity engine's lights, sound, animation, materials, textures and settings,
// written from what the game's scripts call. Nothing is drawn or heard: each part keeps the
// values it is given so that they can be read back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public bool isPlaying;
        /// <summary>Every clip this source was asked to play, in order.</summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void Play()
        {
            isPlaying = true;
            played.Add(clip);
        }

        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    /// <summary>Keeps its parameters; a trigger reads back through GetBool, as its bool is in Unity.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public void SetBool(string name, bool value) => bools[name] = value;
        /// <summary>
        /// A parameter that was never set gives false with no message in this stub; Unity also
        /// returns false but logs a warning.
        /// </summary>
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        /// <summary>
        /// Here a trigger stays true until SetBool clears it, unlike Unity, which clears a trigger
        /// once a transition consumes it.
        /// </summary>
        public void SetTrigger(string name) => bools[name] = true;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int value) ? value : 0;
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetTexture(string name, Texture2D value) => textures[name] = value;
        public Texture2D GetTexture(string name) => textures.TryGetValue(name, out Texture2D value) ? value : null;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material = new Material();
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Texture2D : Object
    {
        readonly int width, height;
        Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        /// <summary>Pixels row by row from the bottom.</summary>
        public void SetPixels(Color[] colors) => pixels = colors;

        /// <summary>Bilinear sample between pixel centres at u, v in 0..1, wrapping as Unity's default Repeat mode.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            Color bottom = Color.Lerp(Pixel(x0, y0), Pixel(x0 + 1, y0), fx);
            Color top = Color.Lerp(Pixel(x0, y0 + 1), Pixel(x0 + 1, y0 + 1), fx);
            return Color.Lerp(bottom, top, fy);
        }

        Color Pixel(int x, int y) => pixels[((y % height + height) % height) * width + (x % width + width) % width];
    }

    public static class RenderSettings
    {
        public static Color ambientLight, fogColor;
        public static float fogStartDistance, fogEndDistance;
    }

    public class TerrainData : Object
    {
        public Color wavingGrassTint;
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public static Terrain activeTerrain => Engine.Live<Terrain>().FirstOrDefault(t => t.enabled);
    }

    public class Camera : Behaviour
    {
        public float[] layerCullDistances = new float[32];
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    /// <summary>
    /// Only these members, in this order, so their numeric values differ from Unity's
    /// SystemLanguage, which lists many more languages.
    /// </summary>
    public enum SystemLanguage { English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Ukrainian, Chinese, Unknown }

    public static class Application
    {
        static readonly Dictionary<string, SystemLanguage> languages = new Dictionary<string, SystemLanguage>
        {
            ["en"] = SystemLanguage.English, ["fr"] = SystemLanguage.French, ["de"] = SystemLanguage.German,
            ["it"] = SystemLanguage.Italian, ["ja"] = SystemLanguage.Japanese, ["ko"] = SystemLanguage.Korean,
            ["pl"] = SystemLanguage.Polish, ["pt"] = SystemLanguage.Portuguese, ["ru"] = SystemLanguage.Russian,
            ["es"] = SystemLanguage.Spanish, ["uk"] = SystemLanguage.Ukrainian, ["zh"] = SystemLanguage.Chinese,
        };

        /// <summary>The machine's UI language.</summary>
        public static SystemLanguage systemLanguage =>
            languages.TryGetValue(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName, out SystemLanguage language) ? language : SystemLanguage.Unknown;

        /// <summary>There is no store or browser here: the address is written to the console.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}
