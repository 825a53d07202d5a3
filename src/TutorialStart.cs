/*
 * Starts a tutorial match by turning on matchmaking test mode and creating a room on the
 * "Tutorial" map in Tutorial mode, named "Auto" plus a random value, at the player's tier.
 */
using UnityEngine;

public class TutorialStart : MonoBehaviour
{
    public string TutorialSceneName = "Tutorial";

    public void LoadTutorial()
    {
        SingletonObject<Matchmaking>.Instance.TestMode = true;
        ServerGameSettings.CreateRoom(SingletonObject<Bralavik.SceneManager>.Instance.GetMapByNameNoFilter("Tutorial"),
                                                             GameModeEnum.Tutorial,
                                                             "Auto" + Random.value,
                                                             SingletonObject<Matchmaking>.Instance.PlayerTier,
                                                             string.Empty, true, false, "0", "0");
    }
}
