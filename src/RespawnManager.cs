using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>Spawn points of the two teams, the playable radius of the map, and the tutorial's bots.</summary>
public class RespawnManager : SingletonObject<RespawnManager>
{
    public class RespawnPoint : MonoBehaviour
    {
        public TeamEnum team;
    }

    public float mapRadius = 3000f;
    public List<RespawnPoint> points = new List<RespawnPoint>();

    /// <summary>A random point of the team.</summary>
    public RespawnPoint GetPoint(TeamEnum team)
    {
        return points.Where(p => p.team == team).ToList().GetRandom();
    }

    /// <summary>Places the player at a point of its team and spawns the ship.</summary>
    public void Respawn(BaseNetworkPlayer player, InventoryInfoItem shipInfo)
    {
        var point = GetPoint(player.Team);
        player.transform.SetPositionAndRotation(point.transform.position, point.transform.rotation);
        player.Spawn(shipInfo);
    }

    /// <summary>A red bot from the prefab with its ship spawned, at a red point.</summary>
    public GameObject SpawnTutorialBot(GameObject botPrefab)
    {
        var point = GetPoint(TeamEnum.Red);
        var bot = Instantiate(botPrefab, point.transform.position, point.transform.rotation);
        var player = bot.GetComponent<BaseBotNetWork>();
        player.Team = TeamEnum.Red;
        player.Spawn();
        return bot;
    }
}
