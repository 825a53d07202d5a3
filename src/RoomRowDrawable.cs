/*
 * Fills one room browser row from the lobby's room list entry. The map, mode and password values
 * are read from the room properties that ServerGameSettings publishes to the lobby.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One row of the room browser.</summary>
public class RoomRowDrawable : MonoBehaviour
{
    public Text numberText;
    public Text roomNameText;
    public Text mapText;
    public Text modeText;
    public Text playersText;
    public GameObject passwordIcon;

    public void Draw(int number, RoomInfo room)
    {
        numberText.text = number.ToString();
        roomNameText.text = room.Name;
        mapText.text = ScriptLocalization.Get(room.CustomProperties.GetValue(ServerGameSettings.MapKey, string.Empty));
        // The mode is stored as an int, then cast to GameModeEnum, and its name is looked up as
        // "common/<Name>".
        modeText.text = ScriptLocalization.Get("common/" + (GameModeEnum)room.CustomProperties.GetValue(ServerGameSettings.ModeKey, 0));
        playersText.text = room.PlayerCount + "/" + room.MaxPlayers;
        // The lock icon shows when the room has a non-empty password.
        passwordIcon.SetActive(room.CustomProperties.GetValue(ServerGameSettings.PasswordKey, string.Empty) != string.Empty);
    }
}
