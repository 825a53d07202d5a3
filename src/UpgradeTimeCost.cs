/*
 * Serializable pairing of an upgrade duration with its cost, defaulting to zero Hard currency.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

[Serializable]
public class UpgradeTimeCost {
    public float timeToUpgrade;

    public CurrencyCost cost = new CurrencyCost(CurrencyType.Hard, 0);
}
