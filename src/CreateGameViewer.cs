/*
 * Drives the create-game screen. Opening it drops any Photon connection, picks team deathmatch and
 * a random map, and names the room after the player. Mode buttons and map arrows then change
 * gameMode and the map index. Starting checks the room name, then connects and creates a room with
 * those choices.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Bralavik;

/// <summary>
/// Class for drawing view for create game
/// </summary>
public class CreateGameViewer : MonoBehaviour
{
	public InputField gameNameText;
	public InputField passwordText;
	public Image mapIcon;
	public Text mapNameText;
	public Image deathmatchPanel;
	public Image teamDeatmatchPanel;
	public Sprite selectPanel;
	public Sprite notSelectPanel;
	protected GameModeEnum gameMode;
	/// <summary>
	/// Position in the scene manager's gameLevels array; OpenWindow and SelectSwitchMap keep it
	/// between 0 and Length - 1.
	/// </summary>
	protected int currentIndexSelectMap;
	/// <summary> start test room </summary>
	private bool testStart;

	/// <summary> open current viewer </summary>
	public virtual void OpenWindow()
	{
		PhotonNetwork.Disconnect();
		SelectTDM ();
		gameNameText.text = string.Format ("{0} room", SingletonObject<PlayerInfo>.Instance.PlayerName);
		// Random.Range with ints excludes the upper bound, so with 4 levels this yields 0 to 3.
		currentIndexSelectMap = UnityEngine.Random.Range(0, SingletonObject<Bralavik.SceneManager>.Instance.gameLevels.Length);
		SelectMap (currentIndexSelectMap);
	}

	/// <summary> select deathmatch game mode </summary>
	public virtual void SelectDM()
	{
		gameMode = GameModeEnum.Deathmatch;
		deathmatchPanel.UpdateSprite (selectPanel);
		teamDeatmatchPanel.UpdateSprite(notSelectPanel);
	}

	/// <summary> select teamdeathmatch game mode</summary>
	public virtual void SelectTDM()
	{
		gameMode = GameModeEnum.TeamDeathmatch;
		teamDeatmatchPanel.UpdateSprite (selectPanel);
		deathmatchPanel.UpdateSprite(notSelectPanel);
	}

	/// <summary> switch map </summary>
	public virtual void SelectSwitchMap(int step)
	{
		// Stepping past either end jumps to the other end rather than wrapping by remainder. With
		// 3 levels, index 2 plus 1 gives 0 and index 0 minus 1 gives 2, and index 1 plus 5 also
		// gives 0.
		currentIndexSelectMap += step;
		if (currentIndexSelectMap >= SingletonObject<Bralavik.SceneManager>.Instance.gameLevels.Length)
		{
			currentIndexSelectMap = 0;
		}else if (currentIndexSelectMap < 0)
		{
			currentIndexSelectMap = SingletonObject<Bralavik.SceneManager>.Instance.gameLevels.Length - 1;
		}
		SelectMap (currentIndexSelectMap);
	}

	/// <summary> start game via ServerGameSettings </summary>
	public virtual void StartGame ()
	{
        // The trimmed name must be 3 to 16 characters inclusive. On failure, the message box's OK
        // clears the field and nothing is sent.
        string roomName = gameNameText.text.Trim ();
		if ((roomName.Length < 3 ) || (roomName.Length > 16))
        {
            SingletonObject<MessageBoxManager>.Instance.ShowMessageInfo (I2.Loc.ScriptLocalization.Get ("common/Error").ToUpper (), I2.Loc.ScriptLocalization.Get ("common/WRONG_ROOM_NAME"), () => { gameNameText.text = string.Empty; }, "common/OK");
        }
        else
        {
            MainMenuConnector.Instance.JoinPhotonAndExecute (() =>
            {
                // The room is created with the DM/TDM selection stored in gameMode.
                ServerGameSettings.CreateRoom (SingletonObject<Bralavik.SceneManager>.Instance.gameLevels [currentIndexSelectMap],
                    gameMode,
                    roomName,
                    SingletonObject<Matchmaking>.Instance.PlayerTier,
                    passwordText.text.Trim (),
                    true,
                    false,
                    "0",
                    "0");
            });
        }
	}

	/// <summary> select map via config </summary>
	protected virtual void SelectMap(int index)
	{
		// Reads the map from currentIndexSelectMap, so callers set that field before calling.
		GameLevelInfo currentMap = SingletonObject<Bralavik.SceneManager>.Instance.gameLevels [currentIndexSelectMap];
		mapIcon.UpdateSprite (currentMap.icon);
		mapNameText.UpdateText (currentMap.LevelName);
	}
}
