/*
 * Singleton that owns the player's currency list and the premium period. It saves both under the
 * "currencies" key in ObscuredPrefs and triggers a cloud save. Awake loads the data. Adding and
 * spending both go through AddCurrencyValue, which clamps the amount, raises
 * eventCurrencyValueChange and by default saves. Premium is a start date and a day count checked
 * against ServerTiming. A coroutine raises eventPremiumChange(false) once the period runs out.
 * Rank level is derived from the Expirience currency against rankSettings thresholds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class CurrencyManager: SingletonObject<CurrencyManager>, ISerializableObjectJson
{
	public const string CurrencysKey = "currencies";
	
	public delegate void CurrencyValueChange(CurrencyType type, int value);
	public delegate void PremiumChange(bool start);
	public event CurrencyValueChange eventCurrencyValueChange;
	public event PremiumChange eventPremiumChange;

	public ObscuredBool devDisablePriceCheck { get; set; }

	protected Dictionary<string, object> jsonDataDict;
	protected Dictionary<string, object> jsonCurrenciesDict;
	
	public List<Currency> currencies;

	public float freeExpHardExchangeFactor;

	[Space(10)]
	public List<RankInfo> rankSettings;
	public virtual int CurrentLevel
	{
		get
		{
			ObscuredInt expirience = GetCurrency(CurrencyType.Expirience).Value;
			// Scans from the highest rank down. With thresholds 0, 100, 300 and 150 experience,
			// index 2 fails and index 1 is returned. Experience below every threshold gives -1.
			for (int i = rankSettings.Count - 1; i >= 0; i--)
			{
				if (rankSettings[i].needExpirience <= expirience)
				{
					return i;
				}
			}
			return -1;
		}
	}
	public virtual int MaxLevel
	{
		get
		{
			return rankSettings.Count - 1;
		}
	}
	public virtual bool isMaxLevel
	{
		get
		{
			return CurrentLevel == MaxLevel;
		}
	}
	public virtual RankInfo GetRankInfo(int level = -1)
	{
		// A level of -1 means the current level. The result is clamped, so a current level of -1
		// reads rank 0.
		return rankSettings[Mathf.Clamp(level == -1 ? CurrentLevel : level, 0, rankSettings.Count - 1)];
	}
	
	public virtual RankInfo GetNextRankInfo()
	{
		// Clamped, so at the max level this returns the max rank again.
		return rankSettings[Mathf.Clamp(CurrentLevel + 1, 0, rankSettings.Count - 1)];
	}

	protected const string PremiumDateKey = "premium.date";
	protected const string PremiumDaysCountKey = "premium.days";

	private DateTime premiumDateActivate;
	public int premiumDaysCount;
	public bool PremiumIsActive
	{
		get
		{
			// Premium is reported inactive until server time is known, even if days remain.
			if (!ServerTiming.Instance.isInitilized)
			{
				return false;
			}
			if (premiumDaysCount == 0)
			{
				return false;
			}

			double leftTotalSec = PremiumLeft.TotalSeconds;
			if (leftTotalSec > 0d)
			{
				return true;
			}
			else
			{
				// Reading this property has side effects: an expired premium resets the day count
				// and saves.
				premiumDaysCount = 0;
				SaveCurrencies();
				return false;
			}
		}
	}
	public TimeSpan PremiumLeft
	{
		get
		{
			if (ServerTiming.Instance == null || !ServerTiming.Instance.isInitilized)
			{
				return new TimeSpan();
			}

			// The end is the activation date plus the day count. Three days activated one day ago
			// leaves two days; a negative span means it has expired.
			TimeSpan premiumLeft = premiumDateActivate.AddDays(premiumDaysCount).Subtract(ServerTiming.Instance.dateTime);
			return premiumLeft;
		}
	}
	public virtual void ActivatePremium(int daysCount)
	{
		// Only a fresh activation sets the start date and raises the start event. A later purchase
		// just adds days to the running period.
		if (premiumDaysCount == 0)
		{
			premiumDateActivate = ServerTiming.Instance.dateTime;
			premiumDaysCount = daysCount;
			if (eventPremiumChange != null)
			{
				eventPremiumChange(true);
			}
		}
		else
		{
			premiumDaysCount += daysCount;
		}
		SaveCurrencies();
	}
	public void StopPremium()
	{
		if (PremiumIsActive)
		{
			premiumDaysCount = 0;
			if (eventPremiumChange != null)
			{
				eventPremiumChange(false);
			}
			SaveCurrencies();
		}
	}

	public virtual string GetDataInJson()
	{
		jsonDataDict = new Dictionary<string, object>();
		if (premiumDaysCount > 0)
		{
			// Refuses to save positive premium days with no start date, so such data is not
			// written.
			if (premiumDateActivate.Equals(default(DateTime)))
			{
				throw new Exception("Corrupted premium Date! Abort save!");
			}
		}
		// Date and count are stored as strings and read back with DateTime.Parse and int.Parse in
		// LoadDataFromJson.
		jsonDataDict[PremiumDateKey] = premiumDateActivate.ToString();
		jsonDataDict[PremiumDaysCountKey] = premiumDaysCount.ToString();

		jsonCurrenciesDict = new Dictionary<string, object>();
		foreach (Currency currency in currencies)
		{
			// Fake currencies are not saved; Premium is one that AddCurrencyValue treats as
			// fake-aware.
			if (!currency.isFake)
			{
				jsonCurrenciesDict[currency.type.ToString()] = currency.GetData();
			}
		}

		jsonDataDict.Add(CurrencysKey, jsonCurrenciesDict);

		return MiniJson.Json.Serialize(jsonDataDict);
	}
	public virtual void LoadDataFromJson(string jsonData)
	{
		// An empty string, as on a first launch with no saved prefs, leaves all fields unchanged.
		if (!string.IsNullOrEmpty(jsonData))
		{
			jsonDataDict = MiniJson.Json.Deserialize(jsonData) as Dictionary<string, object>;
			premiumDateActivate = DateTime.Parse(jsonDataDict[PremiumDateKey] as string);
			premiumDaysCount = int.Parse(jsonDataDict[PremiumDaysCountKey] as string);
			
			var currenciesData = jsonDataDict[CurrencysKey] as Dictionary<string, object>;
			foreach (var curr in currenciesData)
			{
				// Saved entries are matched to the list by the type's enum name.
				var currency = currencies.FirstOrDefault(c => c.type.ToString().Equals(curr.Key));
				if (currency != null)
				{
					currency.LoadData(curr.Value);
				}
				else
				{//Досоздание валюты, если такие отсутствует в таблице (для сейвов без новых валют)
					CurrencyType type;
					// If the name does not parse, the type stays at the enum's default value.
					Enum.TryParse(curr.Key, out type);
					currencies.Add(new Currency(curr.Value) { type = type });
				}
			}
		}
	}

	public object GetData()
	{
		// Round-trips through the JSON string so GetData and LoadData share one format with the
		// string methods.
		return MiniJson.Json.Deserialize(GetDataInJson());
	}

	public void LoadData(object data)
	{
		LoadDataFromJson(MiniJson.Json.Serialize(data));
	}

	public virtual void LoadCurrencies()
	{
		string jsonData = ObscuredPrefs.GetString(CurrencysKey, string.Empty);
		LoadDataFromJson(jsonData);
		// Schedules the end-of-premium event only if time is left at load. PremiumLeft is zero
		// here when server time is not yet initialized.
		if(PremiumLeft.TotalSeconds > 0)
		{
			StartCoroutine(OnPremiumEnd());
		}
	}

	IEnumerator OnPremiumEnd()
	{
		// Waits in real time, so time scale and pauses do not delay it.
		yield return new WaitForSecondsRealtime((float)PremiumLeft.TotalSeconds);
		if(!PremiumIsActive)
		{
			if(eventPremiumChange != null)
			{
				eventPremiumChange(false);
			}
		}
		else
		{
			// Premium is still active, for example because days were added meanwhile, so it waits
			// again for the new remainder.
			StartCoroutine(OnPremiumEnd());
		}
	}
	
	public virtual void SaveCurrencies()
	{
		// When SantaClaus.HidePresents is set, nothing is written to prefs or the cloud.
		if(SantaClaus.HidePresents)
		{
			return;
		}

		string jsonData = GetDataInJson();
		ObscuredPrefs.SetString(CurrencysKey, jsonData);

		BralaVik.SaveCloud.CloudSaveManager.CreateNewSave();
	}

	public void CallEvent(CurrencyType type, int value)
	{
		if(eventCurrencyValueChange != null)
		{
			eventCurrencyValueChange(type, value);
		}
	}
	

	public UnityEngine.Sprite GetSpecialisationCurrencyIcon(ShipClassEnum classType)
	{
		switch (classType)
		{
			case ShipClassEnum.Type1:
				// Each lookup assumes the currency exists in the list; a missing one yields null
				// before .icon is read.
				return currencies.FirstOrDefault(x => x.type == CurrencyType.SpecDestroyer).icon;
			case ShipClassEnum.Type2:
				return currencies.FirstOrDefault(x => x.type == CurrencyType.SpecCruiser).icon;
			case ShipClassEnum.Type3:
				return currencies.FirstOrDefault(x => x.type == CurrencyType.SpecBattleship).icon;
			default:
				return currencies.FirstOrDefault(x => x.type == CurrencyType.ShipLevel).icon;
		}
	}

	/// <summary>
	/// Returns null for a type that is not in the list.
	/// </summary>
	public virtual Currency GetCurrency(CurrencyType type)
	{
		return currencies.FirstOrDefault(c => c.type == type);
	}

	public virtual void AddCurrencyValue(CurrencyType type, int value, bool save = true)
	{
		Currency currency = GetCurrency(type);
		if (currency != null)
		{
			if (currency.isFake)
			{
				// For fake currencies no amount is stored. Premium treats the value as a number of
				// days to add, and other fake types are only logged.
				if (type == CurrencyType.Premium)
				{
					ActivatePremium(value);
				}
				else
				{
					Debug.LogError("Adding fake currency");
				}
				
				return;
			}

			// Spending goes through here with a negative value; the Value setter floors the result
			// at zero.
			currency.Value = (int)currency.Value + value;
			CallEvent(currency.type, currency.Value);

			if (save)
			{
				SaveCurrencies();
			}
		}
	}
	
	public virtual void AddCurrency(CurrencyCost currency, float mult = 1f, bool save = true)
	{
		// Rounds up, so a cost of 10 with mult 1.25 adds 13.
		AddCurrencyValue(currency.type, Mathf.CeilToInt((int)currency.cost * mult), save);
	}

	public virtual void SpendCurrencyValue(CurrencyType type, int value, bool save = true)
	{
		AddCurrencyValue(type, -value, save);
	}

	public virtual void SpendCurrencyCost(CurrencyCost cost, bool save = true)
	{
		if (cost != null)
		{
			SpendCurrencyValue(cost.type, (int)cost.cost, save);
		}
	}

	/// <summary>
	/// A type missing from the list is logged and treated as unaffordable.
	/// </summary>
	public virtual bool HaveMoneyForCost(CurrencyType type, int value)
	{
		Currency currency = GetCurrency(type);
		if (currency != null)
		{
			return currency.Value >= value;
		}

		Debug.LogError(string.Format("Currency {0} - not found! Return false!", type.ToString()));
		return false;
	}

	public virtual bool HaveMoneyForCost(CurrencyCost cost)
	{
		if(cost != null)
		{
			return HaveMoneyForCost(cost.type, cost.cost);
		}

		// No cost means nothing is needed, so it is always affordable.
		return true;
	}

	public virtual void ClearCurrencies(bool save = true)
	{
		foreach (Currency currency in currencies)
		{
			currency.Value = 0;
			CallEvent(currency.type, currency.Value);
			// Premium is cleared here as well, but nothing raises eventPremiumChange for it.
			premiumDaysCount = 0;
		}
		if (save)
		{
			SaveCurrencies();
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Runs after the base singleton setup so the instance exists before data loads.
		LoadCurrencies();
	}

	protected virtual void OnApplicationQuit()
	{
		SaveCurrencies();
	}
}
