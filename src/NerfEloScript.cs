/*
 * On Start, moves a legacy Elo value into Elo_v2, capped at 2000, then seeds TrueElo from Elo_v2
 * if TrueElo is still zero.
 */
using UnityEngine;

public class NerfEloScript : MonoBehaviour
{
    void Start()
    {
        if(SingletonObject<PlayerInfo>.Instance.Elo > 0)
        {
            // Example: Elo 2500 gives Elo_v2 2000. Zeroing Elo afterwards keeps later starts from
            // repeating the move.
            SingletonObject<PlayerInfo>.Instance.Elo_v2 = SingletonObject<PlayerInfo>.Instance.Elo > 2000 ? 2000 : SingletonObject<PlayerInfo>.Instance.Elo;
            SingletonObject<PlayerInfo>.Instance.Elo = 0;
        }

        // Also covers players with no legacy Elo, whose existing Elo_v2 is copied.
        if(SingletonObject<PlayerInfo>.Instance.TrueElo == 0)
        {
            SingletonObject<PlayerInfo>.Instance.TrueElo = SingletonObject<PlayerInfo>.Instance.Elo_v2;
        }
    }
}
