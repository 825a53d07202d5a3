/*
 * Validates codes typed into the promo or gift code window. CheckGenerationCodes tries these in
 * order: IAP items whose promoCode matches, two one-time codes compared as plain text, one-time
 * currency codes matched by the MD5 of the lower-cased input, repeatable hashed codes, and then
 * the base class check. One-time codes are recorded with SaveCode and tested with IsCodeNotUsed.
 * The repeatable ones are never recorded. Every branch that applies its own effect returns
 * immediately, so at most one branch acts per entry.
 */
using System;
using System.Linq;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PromoCodesManager : PromoCodesUIBase
{
	private const string MAIL_CODE = "MAILNEWS";
	private const string XYZ_CODE = "XXXYYZZZ";

	/// <summary>
	/// The input and the digest are both lower-cased, so hash matching ignores the case of the
	/// input, and the case labels must be lower-case hex.
	/// </summary>
	protected override bool CheckGenerationCodes(string code, out string error)
	{
		// lastCheckedCode is set before any branch, so it holds the entered code even when
		// validation fails.
		lastCheckedCode = code;
		var md5 = code.ToLower().MD5().ToLower();
		
		// Проверка на промо для покупки
		foreach (var iapItem in SingletonObject<IAPManager>.Instance.IAPItems)
		{
			// An item with an empty promoCode is skipped, so an empty entry never matches it. The
			// comparison ignores case.
			if (iapItem.promoCode != string.Empty && iapItem.promoCode.Equals(code,StringComparison.OrdinalIgnoreCase))
			{
				// Runs purchase handling as though the IAP had been bought, then records the code.
				// This is the only branch that returns true.
				SingletonObject<IAPManager>.Instance.CallFakeOnPurchase(iapItem);
				SaveCode(code);
				error = "ok";
				return true;
			}
		}
		
		if (code.Equals(MAIL_CODE, StringComparison.OrdinalIgnoreCase))
		{
			if (!IsCodeNotUsed(MAIL_CODE))
			{
				error = ScriptLocalization.Get(expiredTerm);
				return false;
			}
			// When BonusesUI.Instance is null, nothing happens here, and the code falls through to
			// the hash checks and the base check.
			if (BonusesUI.Instance != null)
			{
				BonusesUI.Instance.mailSubscribe.Save();
				BonusesUI.Instance.mailSubscribe.UpdateState();
				SaveCode(MAIL_CODE);
				// The code is saved immediately, but the bonus currency is added only in the
				// callback given to the reward box.
				SingletonObject<MessageBoxManager>.Instance.ShowCurrencyReward(ScriptLocalization.Get("common/Reward"), new [] {BonusesUI.Instance.mailSubscribe.bonus}, () =>
				{
					SingletonObject<CurrencyManager>.Instance.AddCurrency(BonusesUI.Instance.mailSubscribe.bonus);
				}, "common/OK");
				error = string.Empty;
				return false;
			}
		} else if (code.Equals(XYZ_CODE, StringComparison.OrdinalIgnoreCase))
		{
			if (!IsCodeNotUsed(XYZ_CODE))
			{
				error = ScriptLocalization.Get(expiredTerm);
				return false;
			}
			// Reward shows the defaultReward box, and the code is recorded right after.
			Reward();
			SaveCode(XYZ_CODE);
			error = string.Empty;
			return false;
		}
		
		// One-time hash codes. Each grants a fixed amount of Soft or Hard currency and is recorded
		// under the text exactly as entered.
		if (IsCodeNotUsed(code))
		{
			switch (md5)
			{
				case "6787710f0d0bea3ae66edec5913ba5ec":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Soft, 30000);
					SaveCode(code);
					return false;
				case "81e988b561dadb1ea60835008c90182a":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Soft, 40000);
					SaveCode(code);
					return false;
				case "bd49b05fb0411caa964af6f4f2c7da78":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Soft, 50000);
					SaveCode(code);
					return false;
				case "3c9b78d07c795e9d8f044312a9d9c4f4":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Hard, 300);
					SaveCode(code);
					return false;
				case "6f16bfb5205895c638e0f9b92fc2fbb6":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Hard, 400);
					SaveCode(code);
					return false;
				case "f8529e03fa2d2b03e5b96765fc95a2ac":
					error = "ok";
					SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Hard, 500);
					SaveCode(code);
					return false;
			}
		}
		
		// Repeatable hash codes have no used-check and no SaveCode, so they act every time they
		// are entered. Their effects include currency, dev flags, ratings, cloud save actions and
		// a diagnostic report.
		switch (md5)
		{
			case "f42b64876cc91ec7153e33e57c0f520b":
				error = "ok";
				SingletonObject<CurrencyManager>.Instance.ActivatePremium(99);
				return false;
			case "e9380391fbbb038acb12cdebea540f9a":
				error = "ok";
				LocalNotification.SendNotification(3, new TimeSpan(0, 0, 0, 20),
				Application.productName,
				ScriptLocalization.Get("notifier/text"), new Color32(255, 68, 68, 255),
				true, false, true, "app_icon");
				return false;
			case "dd795da948ab07341921f601ad28645e":
				error = "ok";
				SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Soft, 100000);
				SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Hard, 25500);
				return false;
			case "aa92975a2b49589552d99955026bdc4b":
				error = "ok";
				// The flag is flipped, so entering the code a second time restores the previous
				// value.
				SingletonObject<CurrencyManager>.Instance.devDisablePriceCheck =
					!SingletonObject<CurrencyManager>.Instance.devDisablePriceCheck;
				return false;
			case "fabcaa97871555b68aa095335975e613":
				error = "ok";
				SingletonObject<PlayerInfo>.Instance.CanSeeBots = true;
				return false;
            case "acd1d95c122930538b01473af7a455d6":
                error = "ok";
                SingletonObject<PlayerInfo>.Instance.DevPlay = true;
                return false;
			case "3512639bf1dfca1af189937e6f21a97a":
				error = "ok";
				WebDatabase.ResetPlayerGUID();
				return false;
			case "4c2343945f297679cd57ac5f067d1cda":
				error = "ok";
                var ship = SingletonObject<InventoryManager>.Instance.GetCurrentShip();
                var item = SingletonObject<InventoryManager>.Instance.GetPlayerInfoItem(ship);
                item.exp += 1000;
				return false;
			case "fe343e9c5415974b74f2804f52eaaaab":
				error = "ok";
				BralaVik.SaveCloud.CloudSaveManager.getCurrent().ShowUI();
				return false;
			case "cd0c372479fbbf087dbb0526053a1f4f":
				error = "ok";
				BralaVik.SaveCloud.GPServicesSaveLoad.Instance.CloudBackup();
				return false;
			case "af892cc1159d8d9f79b205a20992f2e4":
				error = "ok";
				SantaClaus.HidePresents = true;
				// The steps run in order: hide presents, wipe every PlayerPrefs key, then request
				// a cloud backup restore.
				PlayerPrefs.DeleteAll();
				BralaVik.SaveCloud.GPServicesSaveLoad.Instance.CloudBackupRestore();
				return false;
			case "cfe312fa47ee71f3ba5851e8f3fa55d3":
				error = "ok";
				SingletonObject<SantaClaus>.Instance.IsNaughty = true;
				return false;
			case "a6a1cc11d12b03ecffab6cc28f21fcae":
				error = "ok";
				SingletonObject<PlayerInfo>.Instance.Elo_v2 += 300;
				return false;
			case "83bed6e7a2a361cb9e32b750ab414be3":
				error = "ok";
				SingletonObject<PlayerInfo>.Instance.Elo_v2 -= 300;
				return false;
			case "c1f0db5b9e6eb05225780353763da5e8":
				error = "ok";
				SingletonObject<PlayerInfo>.Instance.TrueElo += 100;
				return false;
			case "1c6063641d95de13627a840a16b1bb45":
				error = "ok";
				SingletonObject<PlayerInfo>.Instance.TrueElo -= 100;
				return false;
			case "54d06a70d2fe44958d4b11ddb87a9c85":
				error = "ok";
				// Adds exactly enough experience to reach the next rank threshold. Example: with
				// thresholds [0, 100, 250] and exp 120, the scan from the top first matches index
				// 1 (100 ≤ 120), so 250 − 120 = 130 is added. Nothing is added at the top rank (i
				// + 1 == Count) or when no threshold is ≤ exp.
				ObscuredInt exp = SingletonObject<CurrencyManager>.Instance.GetCurrency(CurrencyType.Expirience).Value;
				
				for (int i = SingletonObject<CurrencyManager>.Instance.rankSettings.Count - 1; i >= 0 ; i--)
				{
					if (SingletonObject<CurrencyManager>.Instance.rankSettings[i].needExpirience <= exp)
					{
						if (i + 1 < SingletonObject<CurrencyManager>.Instance.rankSettings.Count)
							SingletonObject<CurrencyManager>.Instance.AddCurrencyValue(CurrencyType.Expirience, 
								SingletonObject<CurrencyManager>.Instance.rankSettings[i+1].needExpirience - exp);
						break;
					}
				}
				
				// The main menu and the level-up window are opened whether or not experience was
				// added.
				Debug.Log("now CurrentLevel = " + SingletonObject<CurrencyManager>.Instance.CurrentLevel);
				SingletonObject<MainMenuWindowsBase>.Instance.GoMain(false);
				SingletonObject<MainMenuWindowsBase>.Instance.OpenWindow("WindowPlayerLevelUp");
				PlayerLevelUp.Instance.OpenPlayerLevelUpWindow();
				return false;
			case "f59e752bf92717730e094ce5532279ff":
				error = "ok";
				// Builds a comma-separated report over several lines. Each value has its own try,
				// so a failing getter writes "error," and the rest still run. The last line holds
				// "send" or the exception message from SendStatistics, and the whole report is
				// shown in a box titled "Test".
				var result = string.Empty;
				try
				{
					result += SingletonObject<SantaClaus>.Instance.IsMakingSantaListComplete() ? "1" : "0";
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<LeagueRewardsLogic>.Instance.IsFinishedWorking() ? "1" : "0";
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<CurrencyManager>.Instance.CurrentLevel;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += WebDatabase.PlayerGUID;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				result += "\n";
				try
				{
					result += WebDatabase.PlayerGUID.MD5();
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.PlayerName;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				result += "\n";
				try
				{
					result += SingletonObject<CurrencyManager>.Instance.CurrentLevel;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Level);
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Wins);
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.Loose);
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.PlayerKills);
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.GetPlayerStat(PlayerStatsEnum.PlayerDeaths);
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.DisconnectCount;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += FriendInvitePackageWindowLogic.FriendCodeRewardReceived;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				result += "\n";
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.LastMatchesStats;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.Elo_v2;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				try
				{
					result += SingletonObject<PlayerInfo>.Instance.TrueElo;
					result += ",";
				}
				catch (Exception e)
				{
					result += "error,";
				}
				result += "\n";
                try
				{
					PlayerStatisticsSender.Instance.SendStatistics();
					result += "send";
				}
				catch (Exception e)
				{
					result += e.Message;
				}
				SingletonObject<MessageBoxManager>.Instance.ShowMessageInfo("Test", result, () => {}, "common/OK");
				return false;
		}

		// Codes that match nothing here are upper-cased before the base check.
		code = code.ToUpper();

		return base.CheckGenerationCodes(code, out error);
	}

	/// <summary>
	/// Shows defaultReward, and the currency is added in the box's callback rather than
	/// immediately.
	/// </summary>
	public override void Reward()
	{
		SingletonObject<MessageBoxManager>.Instance.ShowCurrencyReward(ScriptLocalization.Get("common/Reward"), new[] {defaultReward}, () =>
		{
			SingletonObject<CurrencyManager>.Instance.AddCurrency(defaultReward);
		}, "common/OK");
	}
	
	public override void OpenPromoCodes()
	{
		// The feature flag chooses between the gift-code and promo-code localisation terms for the
		// title, prompt and placeholder.
		var giftCode = SingletonPersistent<PlatformBuildSettings>.Instance.IsFeatureEnabled(FeatureId.PROMO_CODE_RENAMED_TO_GIFT_CODE);
		SingletonObject<MessageBoxManager>.Instance.ShowInputFieldWindow(ScriptLocalization.Get(giftCode ? "common/GIFT CODES" : "common/PROMO CODES").ToUpper(), 
			ScriptLocalization.Get(giftCode ? "common/ENTER GIFT CODE AND GET YOUR REWARD" : "common/ENTER PROMO CODE AND GET YOUR REWARD"), 
			ScriptLocalization.Get(giftCode ? "common/INPUT GIFT CODE" : "common/INPUT PROMO CODE"), 
			result =>
			{
				// Runs with the accepted input: the entered code is saved and the default reward
				// is shown.
				SaveCode(result);
				Reward();
			}, null, CheckGenerationCodes, "common/OK", "common/CANCEL", null);
	}
}
