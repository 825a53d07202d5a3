// Stand-in for the Unity engine: rendering (shaders, materials, textures, sprites, renderers, particles, quality, canvas, GUI), keeping what is set.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rendering types that keep what is set and draw nothing; their static state goes back to its
    /// defaults when Engine.Resetting fires.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

    /// <summary>Shaders by name, and the global keywords and values, kept until Engine.Reset.</summary>
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        static readonly HashSet<string> keywords = new HashSet<string>();
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        static Shader()
        {
            Engine.Resetting += () => { shaders.Clear(); keywords.Clear(); globals.Clear(); globalMaximumLOD = int.MaxValue; };
        }

        public static int globalMaximumLOD { get; set; } = int.MaxValue;

        /// <summary>
        /// Any name gives a shader, made and cached on first request, whereas Unity returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var s)) shaders[name] = s = new Shader { name = name };
            return s;
        }

        public static void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public static void DisableKeyword(string keyword) { keywords.Remove(keyword); }

        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalTexture(string name, Texture value) { globals[name] = value; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        public Shader shader { get; set; }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetColor(string name, Color value) { values[name] = value; }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? v as Texture : null;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
    }

    public class Renderer : Component
    {
        Material instance;

        public bool enabled { get; set; } = true;
        /// <summary>Nothing is drawn here; the host sets it (default true).</summary>
        public bool isVisible { get; set; } = true;
        public Material sharedMaterial { get; set; }

        /// <summary>As in Unity, the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (instance == null || instance != sharedMaterial)
                {
                    instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Standard"));
                    sharedMaterial = instance;
                }
                return instance;
            }
            set { sharedMaterial = instance = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        bool playing = true; // play on awake

        public bool isPlaying => playing;

        public void Play(bool withChildren = true) { SetPlaying(true, withChildren); }
        public void Stop(bool withChildren = true) { SetPlaying(false, withChildren); }

        void SetPlaying(bool on, bool withChildren)
        {
            if (!withChildren) { playing = on; return; }
            foreach (var p in GetComponentsInChildren<ParticleSystem>()) p.playing = on;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;

        static QualitySettings()
        {
            Engine.Resetting += () => { level = 2; maximumLODLevel = 0; names = new[] { "Low", "Medium", "High" }; };
        }

        public static string[] names { get; set; } = { "Low", "Medium", "High" };
        public static int maximumLODLevel { get; set; }

        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, names.Length - 1); }
    }

    public static class RenderSettings
    {
        static RenderSettings()
        {
            Engine.Resetting += () => { fog = false; fogColor = Color.gray; fogMode = FogMode.ExponentialSquared; };
        }

        public static bool fog { get; set; }
        public static Color fogColor { get; set; } = Color.gray;
        public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
    }

    public sealed class Canvas : Behaviour
    {
        static Material defaultMaterial;

        static Canvas()
        {
            Engine.Resetting += () => defaultMaterial = null;
        }

        public static Material GetDefaultCanvasMaterial() => defaultMaterial ??= new Material(Shader.Find("UI/Default"));
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public static class StaticBatchingUtility
    {
        /// <summary>
        /// Does nothing here, whereas Unity combines the meshes under the root into static batches.
        /// </summary>
        public static void Combine(GameObject staticBatchRoot) { }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public TextAnchor alignment;
        public int fontSize;
    }

    /// <summary>Draws nothing; keeps the text of the last label drawn so it can be read.</summary>
    public static class GUI
    {
        public static string lastLabel { get; private set; }

        static GUI() { Engine.Resetting += () => lastLabel = null; }

        public static void Label(Rect position, string text, GUIStyle style) { lastLabel = text; }
    }
}
