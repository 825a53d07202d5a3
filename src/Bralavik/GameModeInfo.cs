/*
 * Serializable record tying a game mode to the player level it requires, an enable flag and a
 * description key.
 */
using System;
using UnityEngine;

namespace Bralavik
{
    [Serializable]
    public class GameModeInfo
    {
        public GameModeEnum gameMode;
        public int requiredPlayerLevel;
        public bool enable;
        public string ModeDescriptionKey;
    }
}
