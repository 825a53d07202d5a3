/*
 * Measures frame rate and draws it in the lower-left corner with IMGUI. It tracks an exponentially
 * smoothed FPS (exposed by GetFPS), a smoothed frame time, a per-second frame count and the GL
 * vertex texture unit count. Debug builds show larger red text with both rates and the unit count.
 * Other builds show faint text with the app version and the smoothed FPS. Measurement pauses while
 * timeScale is zero.
 */
using UnityEngine;

public class FPSDisplay : SingletonObject<FPSDisplay>
{
    float deltaTime = 0.0f;

    // average FPS over that last second
    int frames = 0;
    float time = 0f;

    // current value for opengl max texture units:
    int vertexTextureUnits;
    float smoothing = 0.99f;
    double measurement = 30;
    double lastSecondFrames = 30;

    void Start()
    {
    }

    public double GetFPS()
    {
        return measurement;
    }

    void Update()
    {
        if (Time.timeScale == 0f)
        {
            return;
        }

        // Moves 10% toward each new unscaled delta, so the fps shown in OnGUI follows frame time
        // with a short lag.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        // Keeps 99% of the old value each frame. At a steady 60 fps starting from the initial 30,
        // the gap halves in about 69 frames.
        measurement = measurement * smoothing + (1f / Time.unscaledDeltaTime) * (1 - smoothing);

        ++frames;
        time += Time.unscaledDeltaTime;
        // Counts frames over roughly one second; lastSecondFrames holds the last full-second count.
        if (time > 1f)
        {
            lastSecondFrames = frames;
            frames = 0;
            time = 0f;
        }

        vertexTextureUnits = GraphicsInfo.Instance.GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS;
    }

    void OnGUI()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        Rect rect = new Rect(2, 0, w, h);
        style.alignment = TextAnchor.LowerLeft;
        if (Debug.isDebugBuild)
        {
            // Font size scales with screen height. A height of 1080 pixels gives 36 in debug
            // builds and 27 otherwise.
            style.fontSize = h / 30;
            style.normal.textColor = new Color(1.0f, 0.0f, 0.0f, 1.0f);            
        }
        else
        {
            style.fontSize = h / 40;
            style.normal.textColor = new Color(0.8f, 0.8f, 0.8f, 0.2f);
        }

        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        string text = string.Empty;

        if (Debug.isDebugBuild)
        {
            text = string.Format("{0:0.}/{1:0.} fps {2} units", fps, measurement, vertexTextureUnits);
        }
        else
        {
            text = string.Format("v {0}. {1:0.} fps", Application.version, measurement); 
        }
        GUI.Label(rect, text, style);
    }
}
