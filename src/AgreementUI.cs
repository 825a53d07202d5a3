using UnityEngine;

public class AgreementUI : MonoBehaviour {
    public GameObject tosWindow;

    private void Awake() {
        tosWindow.SetActive(!AcceptedToS);
    }

    public static void OpenTermsPage() {
        string url = "http://studio.example/" + I2.Loc.LocalizationManager.CurrentLanguageCode + "/terms";
        Application.OpenURL(url);
    }

    public void OpenTermsPageFromInspector() {
        OpenTermsPage();
    }

    public static void OpenPrivacyPage() {
        string url = "http://studio.example/" + I2.Loc.LocalizationManager.CurrentLanguageCode + "/privacy";
        Application.OpenURL(url);
    }

    public void OpenPrivacyPageFromInspector() {
        OpenPrivacyPage();
    }

    public static bool AcceptedToS {
        get {
            return PlayerPrefs.GetInt("accepted_tos",0) == 1;
        }
        set {
            PlayerPrefs.SetInt("accepted_tos", value ? 1 : 0);
        }
    }

    public void AcceptToS() {
        AcceptedToS = true;
        tosWindow.SetActive(false);

#if UNITY_ANDROID || UNITY_IOS || UNITY_WINRT_10_0 || UNITY_EDITOR
        if (BralaVik.SaveCloud.CloudSaveManager.enableAutoloadCloud == true
           || !Application.isMobilePlatform) {
            BralaVik.SaveCloud.CloudSaveManager.getCurrent().ManualStartInit();
        }
#endif
    }
}
