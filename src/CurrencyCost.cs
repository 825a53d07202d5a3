/*
 * Describes a price or reward as a currency type and amount, plus copies scaled by a multiplier.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class CurrencyCost
{
	public CurrencyType type;
	public ObscuredInt cost;

	public CurrencyCost(CurrencyType type, int cost)
	{
		this.type = type;
		this.cost = cost;
	}
	public CurrencyCost(CurrencyCost currency, float bonusMult)
	{
		this.type = currency.type;
		// Truncates toward zero, so a cost of 10 with bonusMult 1.55 gives 15.
		this.cost = (int)((int)currency.cost * bonusMult);
	}
	/// <summary>
	/// Множитель изменения цены
	/// </summary>
	public CurrencyCost MultCopy(float mult)
	{
		// Rounds up instead, so a cost of 10 with mult 1.55 gives 16.
		return new CurrencyCost(this.type, UnityEngine.Mathf.CeilToInt((int)this.cost * mult));
	}
}
