using UnityEngine;
using UnityEngine.UI;

/// <summary>The menu's top panel: the player's nickname.</summary>
public class TopPanelViewer : MonoBehaviour
{
    public Text nicknameText;

    void Start()
    {
        UpdateNickname();
    }

    public void UpdateNickname()
    {
        nicknameText.text = SingletonObject<PlayerInfo>.Instance.PlayerName;
    }
}
