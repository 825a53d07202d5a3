using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Forces an update when this build is older than Constants.min_version: shows the update window
/// and sets forceUpdateMessage, which holds the menus back.
/// </summary>
public class UpdateNotificatorController : MonoBehaviour
{
    public static bool forceUpdateMessage;

    public GameObject updateWindow;

    void Start()
    {
        forceUpdateMessage = CompareVersions(Application.version, SingletonDontDestroy<Constants>.Instance.min_version) < 0;
        updateWindow.SetActive(forceUpdateMessage);
    }

    /// <summary>Compares dotted versions part by part: "1.10" is newer than "1.9".</summary>
    public static int CompareVersions(string a, string b)
    {
        int[] pa = a.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
        int[] pb = b.Split('.').Select(p => int.TryParse(p, out int n) ? n : 0).ToArray();
        for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
        {
            int x = i < pa.Length ? pa[i] : 0;
            int y = i < pb.Length ? pb[i] : 0;
            if (x != y)
            {
                return x.CompareTo(y);
            }
        }
        return 0;
    }
}
