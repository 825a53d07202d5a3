/*
 * Holds one timed upgrade of an item on a ship, with an optional weapon, a Unix start time from
 * the server clock and a cost. It reports time left against ServerTiming's current time, so a
 * saved upgrade keeps running while the app is closed. It also gives a prorated price to finish
 * early. JSON stores only ids and the start time, and loading maps them back through
 * InventoryManager and rebuilds the cost from ShopManager, so both singletons must hold their
 * items before a process is loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

[System.Serializable]
public class UpgradeProcess : ISerializableObjectJson {
	public InventoryItem ship;
	private InventoryItem weapon;
	public InventoryItem owner;
	public UpgradeItem item;
	public long startTime;

	public bool completed;

	public UpgradeTimeCost upgradeCost;


	protected Dictionary<string, object> jsonDataDict;

	public UpgradeProcess(InventoryItem ship, UpgradeItem item, long startTime, UpgradeTimeCost upgradeCost) {
        Debug.Log("upgradeCost = " + upgradeCost);
		this.ship = ship;
		this.item = item;
		this.startTime = startTime;
		this.upgradeCost = upgradeCost;
		// No cost, or a duration under one second, counts as done at once.
		this.completed = upgradeCost == null || upgradeCost.timeToUpgrade < 1;
	}

	public UpgradeProcess(InventoryItem ship, InventoryItem weapon, UpgradeItem upgrade, long startTime, UpgradeTimeCost upgradeCost) {
	    this.ship = ship;
	    this.weapon = weapon;
	    this.item = upgrade;
	    this.startTime = startTime;
	    this.upgradeCost = upgradeCost;
	    // The weapon form always starts not completed, whatever the cost.
	    this.completed = false;
	}


	public UpgradeProcess(string jsonData) {
		this.LoadDataFromJson(jsonData);
	}

	public string UpgradeKey {
		get {
			// For ship "s1" and item "u2" the key is "s1_u2". UpgradesManager keys its saved
			// dictionary by it, so each ship and item pair can have only one process.
			return string.Format("{0}_{1}", this.ship.id, this.item.id);
		}
	}

	public TimeSpan TimeLeft {
		get {
			if (upgradeCost != null) {
				// Start plus duration minus now. Start 1000 with 600 seconds to go, checked at
				// 1300, gives 300 seconds. The result turns negative once overdue.
				return ServerTiming.FromUnixTime(startTime).AddSeconds(upgradeCost.timeToUpgrade).Subtract(SingletonDontDestroy<ServerTiming>.Instance.dateTime);
			} else {
				return TimeSpan.Zero;
			}
		}
	}

    public CurrencyCost AccelerateCost {
        get {
            // Needs upgradeCost to be set. With 300 of 600 seconds left the percent is 50, so a
            // cost of 50 becomes 25. The clamp keeps the price between 1 and the full cost, so an
            // overdue or nearly done upgrade costs 1.
            int percent = (int) (TimeLeft.TotalSeconds*100/upgradeCost.timeToUpgrade);
            int costCount = Mathf.Clamp(((int) ((int) upgradeCost.cost.cost/100f*percent)), 1, (int) upgradeCost.cost.cost);
            return new CurrencyCost(upgradeCost.cost.type, costCount);
        }
    }

    public virtual string GetDataInJson() {
		this.jsonDataDict = new Dictionary<string, object>();
		this.jsonDataDict["ship"] = this.ship.id;

	    // The weapon id is written only when a weapon is set, which is why loading reads it with
	    // TryGetValue.
	    if (weapon) {
        
            this.jsonDataDict["weapon"] = this.weapon.id;
        
	    }

        this.jsonDataDict["upgrade"] = this.item.id;
		// The start time is stored as a string and read back with Int64.Parse.
		this.jsonDataDict["startTime"] = this.startTime.ToString();

		return MiniJson.Json.Serialize(this.jsonDataDict);
	}

	public virtual void LoadDataFromJson(string jsonData) {

		if (!string.IsNullOrEmpty(jsonData)) {
			this.jsonDataDict = MiniJson.Json.Deserialize(jsonData) as Dictionary<string, object>;

			this.ship = SingletonObject<InventoryManager>.Instance.allItems.FirstOrDefault(i => i.id == this.jsonDataDict["ship"] as string);
			item = SingletonObject<InventoryManager>.Instance.allItems.FirstOrDefault(i => i.id == this.jsonDataDict["upgrade"] as string) as UpgradeItem;
			object weaponId;
			if (this.jsonDataDict.TryGetValue("weapon", out weaponId))
				this.weapon = SingletonObject<InventoryManager>.Instance.allItems.FirstOrDefault(i => i.id == weaponId as string);
			this.startTime = Int64.Parse(this.jsonDataDict["startTime"] as string);

			// The cost is not saved. It is rebuilt from the shop entry at the ship's current level
			// for this item, and a missing installed upgrade counts as level 0.
			var shopItem = SingletonObject<ShopManager>.Instance.upgrades.FirstOrDefault(u => u.item.id == item.id);
			var upgrade = SingletonObject<InventoryManager>.Instance.GetUpgradeInShip(this.ship, this.item );
			var level = upgrade == null ? 0 : (int) upgrade.count;
			this.upgradeCost = shopItem.GetUpgradeCost(level);
			// Loading always resets completed to false.
			this.completed = false;
		}
	}


}
