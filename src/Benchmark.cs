/*
 * Runs a one-time frame-rate test on first launch to pick a quality level, and on every start
 * chooses a shader keyword for vertex texture lookups. The PlayerPrefs key benchmarkInit marks the
 * test as done, so later starts go straight to the main music.
 */
using I2.Loc;
using UnityEngine;

public class Benchmark : MonoBehaviour
{
    bool countFPS = false;

    int frames = 0;
    float time = 0;

    void Start()
    {
        Shader.EnableKeyword("TEX2DLOD_OFF");
        // The count defaults to 99 when the GL query fails, so only a reported 0 keeps
        // TEX2DLOD_OFF.
        if(GraphicsInfo.Instance.GL_MAX_VERTEX_TEXTURE_IMAGE_UNITS != 0)
        {
            Shader.EnableKeyword("TEX2DLOD_ON");
            Shader.DisableKeyword("TEX2DLOD_OFF");
        }
        
        if (!PlayerPrefs.HasKey("benchmarkInit"))
        {
            SingletonObject<WelcomeScreenViewer>.Instance.ShowBenchmarkWindow();
            countFPS = true;
        }
        else
        {
            SingletonObject<SoundManager>.Instance.PlayMain();
        }     
    }

    void Update()
    {
        if (!countFPS) return;

        time += Time.deltaTime;

        // Frames are counted only after the first second, so about three seconds are counted by
        // the time 4 is passed. Under 90 frames (about 30 fps) gives level 0, under 150 (about 50
        // fps) gives level 1, and anything more gives 2.
        if (time > 1)
        {
            frames++;

            if (time > 4)
            {
                int lvl = 0;
                if (frames < 90)
                {
                    lvl = 0;
                }
                else if (frames >= 90 && frames < 150)
                {
                    lvl = 1;
                }
                else if (frames >= 150)
                {
                    lvl = 2;
                }

                SingletonObject<Settings>.Instance.Quality = lvl;

                Debug.Log("SetQualityLevel = " + lvl);
                countFPS = false;
                PlayerPrefs.SetInt("benchmarkInit", 1);
                PlayerPrefs.Save();

                SingletonObject<WelcomeScreenViewer>.Instance.benchmarkMessageText.text
                    = string.Format(ScriptLocalization.Get("common/AUTOTUNE_MSG"), ScriptLocalization.Get("common/" + QualitySettings.names[lvl].ToUpper())) + "\n" + ScriptLocalization.Get("common/ALLPING");

                // With a forced update pending, the level is stored but is neither applied nor
                // followed by navigation or the notification.
                if (UpdateNotificatorController.forceUpdateMessage) return;

                // Changing the level reloads the main menu; otherwise the flow continues to the
                // tutorial or the main window.
                if (QualitySettings.GetQualityLevel() != SingletonObject<Settings>.Instance.Quality)
                {
                    QualitySettings.SetQualityLevel(SingletonObject<Settings>.Instance.Quality);
                    SingletonObject<Bralavik.SceneManager>.Instance.LoadMainMenu();
                }
                else
                {

                    if (SingletonObject<PlayerInfo>.Instance.CurrentTutorialStage == PlayerTutorialStage.BEGIN)
                    {
                        SingletonObject<WelcomeScreenViewer>.Instance.ShowTutorialWelcomeWindow();
                    }
                    else
                    {
                        SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
                    }
                }

                SingletonObject<DailyManager>.Instance.ArmNotification();
            }
        }

    }
}
