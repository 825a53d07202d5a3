/*
 * Serializable per-level settings; LevelName looks up the localized name using sceneName as the
 * term.
 */
using UnityEngine;
using System;
using Bralavik;
using I2.Loc;

[Serializable]
public class GameLevelInfo
{
	public int requiredLevel;
	public Sprite icon;
	public AudioClip music;
	public string sceneName = string.Empty;
	public Sprite miniMapTexture;
	public bool enabled = true;
	public byte maxPlayersCount = 8;
	public GameModeEnum[] enabledGameModes;

	public string LevelName
	{
		get
		{
			return ScriptLocalization.Get(sceneName);
		}
	}
}
