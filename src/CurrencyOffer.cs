/*
 * Describes a price as a list of currency costs. It offers lookups by type, a summed size, a sort
 * key and a check for extra requirements. priceType changes how GetCost picks among several costs
 * of one type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CurrencyOffer
{
	//Важно - PriceType выбирает способ рассчета стоимости - 
	//при IncreasePrice - представляет собой лист для пополнения, вместо требований
	public enum CurrencyOfferType { Default, IncreasePrice }
	public CurrencyOfferType priceType = CurrencyOfferType.Default;

	public CurrencyCost[] costList;

	public CurrencyOffer()
	{ }

	public CurrencyOffer(CurrencyOffer offer)
	{
		// Costs are copied one by one so the new offer does not share CurrencyCost objects with
		// the source.
		this.priceType = offer.priceType;
		if (offer.costList != null)
		{
			List<CurrencyCost> costs = new List<CurrencyCost>();
			foreach (CurrencyCost cost in offer.costList)
			{
				costs.Add(new CurrencyCost(cost.type, cost.cost));
			}
			costList = costs.ToArray();
		}
	}

	public CurrencyCost[] GetCosts()
	{
		return costList;
	}

	public CurrencyCost GetCost(CurrencyType type, int count = 0)
	{
		// Default returns the first cost of the type, or null. IncreasePrice returns the count-th
		// cost of the type, or null when there are fewer.
		if (priceType == CurrencyOfferType.Default)
		{
			return costList.FirstOrDefault(c => c.type == type);
		}
		else
		{
			return costList.Where(c => c.type == type).ElementAtOrDefault(count);
		}
	}

	public int GetCostMagnitude()
	{
		// Experience is left out of the sum: Soft 100, Hard 5 and Expirience 50 give 105.
		return costList.Where(c => c.type != CurrencyType.Expirience).Sum(c => (int)c.cost);
	}

	public bool HaveRequirements()
	{
		// With the dev price check off, an offer reports no requirements.
		if (SingletonObject<CurrencyManager>.Instance.devDisablePriceCheck)
		{
			return false;
		}
		// True when any cost uses a currency other than Default and Hard, such as Soft or a
		// resource.
		return costList.Any(x => x.type != CurrencyType.Default && x.type != CurrencyType.Hard);
	}

	public int GetOrder()
	{
		// Soft takes priority as the sort key. Otherwise Hard is scaled by 10000 so it sorts after
		// Soft prices: Soft 150 gives 150, and Hard 3 gives 30000.
		if (costList.Any(x => x.type == CurrencyType.Soft))
		{
			return (int)GetCost(CurrencyType.Soft).cost;
		}
		else if (costList.Any(x => x.type == CurrencyType.Hard))
		{
			return (int)GetCost(CurrencyType.Hard).cost * 10000;
		}

		return 0;
	}

	public CurrencyCost GetResourceCost()
	{
		// Returns the first resource cost found, checking Paint, then Flag, then Horn.
		CurrencyCost cost = GetCost(CurrencyType.Paint);
		if (cost != null) return cost;
		cost = GetCost(CurrencyType.Flag);
		if (cost != null) return cost;
		cost = GetCost(CurrencyType.Horn);
		if (cost != null) return cost; 
		return null;
	}
}
