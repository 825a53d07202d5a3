using UnityEngine;

/// <summary>
/// A bot ship run by the master client. Its ship model is its child; on death the model sinks
/// and is removed after sinkTime, leaving the bot with no children.
/// </summary>
public class BaseBotNetWork : BaseNetworkPlayer
{
    public InventoryItem ship;
    public float sinkTime = 5f;

    public override bool isBot()
    {
        return true;
    }

    /// <summary>Bots have no avatar: the model is placed under the bot as it is.</summary>
    public override void Spawn(InventoryInfoItem shipInfo)
    {
        CurrentShip = (ShipInventoryItem)Instantiate(shipInfo.item, transform, false);
        CurrentShip.Init(shipInfo);
        foreach (var collision in CurrentShip.GetComponentsInChildren<PlayerCollision>())
        {
            collision.networkPlayer = this;
        }
        OnSpawned();
    }

    public void Spawn()
    {
        Spawn(new InventoryInfoItem(ship, 1));
    }

    protected override void OnDie()
    {
        var animation = CurrentShip.GetComponentInChildren<MoveAnimation>();
        if (animation != null)
        {
            animation.deathState = true;
        }
        var model = CurrentShip.gameObject;
        this.Invoke(() => Destroy(model), sinkTime);
    }
}
