/*
 * Keeps the running upgrade processes and stores them in PlayerPrefs as one JSON object that maps
 * each UpgradeKey to that process's own JSON string. The list loads in Start and is saved on quit,
 * on each add and on each completion. Each frame, Update completes at most one process whose time
 * is up. Completing removes it, saves, raises eventCompleteUpgrade and sends a localized
 * notification.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradesManager : SingletonObject<UpgradesManager>, ISerializableObjectJson {
	public const string UpgradesInProcessKey = "upgradesInProcess";
	public List<UpgradeProcess> currentUpgradesInProcess;

	public delegate void CompleteUpgradeAction(UpgradeProcess upgrade);

	public event CompleteUpgradeAction eventCompleteUpgrade;

	protected Dictionary<string, object> jsonDataDict;

	public virtual string GetDataInJson() {
		this.jsonDataDict = new Dictionary<string, object>();
		foreach (var upgradeProcess in currentUpgradesInProcess) {

			// Values are nested JSON strings, and Add throws if two processes share an UpgradeKey.
			this.jsonDataDict.Add(upgradeProcess.UpgradeKey, upgradeProcess.GetDataInJson());
		}



		return MiniJson.Json.Serialize(this.jsonDataDict);
	}

	public virtual void LoadDataFromJson(string jsonData) {
		// The list is always replaced, so a missing or empty save gives an empty list rather than
		// null.
		currentUpgradesInProcess = new List<UpgradeProcess>();
		if (!string.IsNullOrEmpty(jsonData)) {
			this.jsonDataDict = MiniJson.Json.Deserialize(jsonData) as Dictionary<string, object>;
			foreach (var pair in this.jsonDataDict) {
				// Each value is parsed again by UpgradeProcess's string constructor.
				currentUpgradesInProcess.Add(new UpgradeProcess(pair.Value as string));
			}

		}

	}

	public virtual void LoadUpgrades() {

	    string upgradesInProcess = PlayerPrefs.GetString(UpgradesInProcessKey, string.Empty);
		this.LoadDataFromJson(upgradesInProcess);
	}

	public virtual void SaveUpgrades() {
		string value = GetDataInJson();
		PlayerPrefs.SetString(UpgradesInProcessKey, value);
	}

	protected virtual void Start() {
		LoadUpgrades();
	}


	protected virtual void OnApplicationQuit() {
		SaveUpgrades();
	}

	public virtual bool UpgradeInProcess {
		get {
			return currentUpgradesInProcess!= null && currentUpgradesInProcess.Count > 0;
		}
	}

	public virtual UpgradeProcess CurrentUpgrade {
		get {
            // The first process in insertion order counts as current.
            return UpgradeInProcess ? currentUpgradesInProcess[0] : null;

		}
	}

	public virtual void AddUpgradeInProcess(InventoryItem ship, UpgradeItem upgrade, UpgradeTimeCost upgradeCost) {
		// Needs the list created by Start. With no cost, TimeLeft is zero, so Update completes the
		// process on the next frame.
		var upgradeProcess = new UpgradeProcess(ship, upgrade, ServerTiming.ToUnixTime(SingletonDontDestroy<ServerTiming>.Instance.dateTime), upgradeCost);



		currentUpgradesInProcess.Add(upgradeProcess);

		SaveUpgrades();
	}

	protected virtual void Update() {
		if (UpgradeInProcess) {
			UpgradeProcess compliteUpgrade = null;

			foreach (var upgrade in currentUpgradesInProcess) {
				// Less than one second left counts as finished. Completion happens after the loop
				// because removing from a list during foreach would throw.
				if (upgrade.TimeLeft.TotalSeconds < 1) {
					compliteUpgrade = upgrade;
					break;
				}
			}

			if (compliteUpgrade != null) {
				CompleteUpgrade(compliteUpgrade);
			}

		}
	}

	public virtual void CompleteUpgrade(UpgradeProcess upgrade) {
		if (currentUpgradesInProcess == null || upgrade == null) {
			return;
		}



		// Removed before saving, so the stored state no longer lists it.
		currentUpgradesInProcess.Remove(upgrade);

		SaveUpgrades();
		if (eventCompleteUpgrade!= null) {
			eventCompleteUpgrade(upgrade);
		}

		SingletonObject<NotificationManager>.Instance.SendNotification(string.Format(I2.Loc.ScriptLocalization.Get("common/IMPROVE_COMPLETE_NOTIF")
		                                                                                                       ,string.Format("<color=#9DFFFEFF>{0}</color>", upgrade.item.DisplayName )
			,string.Format("<color=#9DFFFEFF>{0}</color>", upgrade.ship.DisplayName)), 20);



	}

	/// <summary>
	/// Completes the first process whatever its time left. With none running, the null guard in
	/// CompleteUpgrade makes this do nothing.
	/// </summary>
	public virtual void ComplteCurrentUpgrade() {
		CompleteUpgrade(CurrentUpgrade);

	}

}
