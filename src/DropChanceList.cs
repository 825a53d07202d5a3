/*
 * Rolls rewards from weighted loot tables, gathers them into a result, and either lists drop
 * chances or grants the rewards. WeightedLootTable.Drop picks at most one element per group by
 * weight and sets its amount from minDrop..maxDrop and the player level. It wraps that pick in a
 * WeightedLootResultElement and adds it to a WeightedLootResult. ClaimReward then pays currency
 * through CurrencyManager and other content through WeightedLootBase.GiveReward. GetDropChanceList
 * adds every element with its share of its group's weight and merges equal entries.
 * WeightedLootTester calls Drop repeatedly and logs each outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DropChanceList
{
    
}

/// <summary>
/// One reward entry, holding either a currency amount in currencyCost or a piece of content. Each
/// constructor sets exactly one of them, and an entry with neither counts as nothing.
/// </summary>
public class WeightedLootResultElement
{
    /// <summary>
    /// The constructors also copy count into currencyCost for currency entries, so the two must
    /// stay in step; Drop restores that after level scaling.
    /// </summary>
    public ObscuredInt amount;
    public WeightedLootBase content;
    public CurrencyCost currencyCost;
    /// <summary>
    /// A probability in 0..1, set only by the three-argument constructor; it stays 0 for rolled
    /// drops.
    /// </summary>
    public float DropChance;

    public WeightedLootResultElement(WeightedLootElement element, int count)
    {
        // A null dropContent means the entry pays out its currency field instead.
        if (element.dropContent == null)
        {
            currencyCost = new CurrencyCost(element.currency, count);
            amount = count;
        }
        else
        {
            content = element.dropContent;
            amount = count;
        }
    }

    public WeightedLootResultElement(WeightedLootElement element, int count, float dropChance)
    {
        if (element.dropContent == null)
        {
            Debug.Log("element.currency = " +element.currency);
            currencyCost = new CurrencyCost(element.currency, count);
        }
        else
        {
            content = element.dropContent;
        }

        amount = count;
        DropChance = dropChance;
    }

    /// <summary>
    /// For currency entries this builds a new WeightedLootCurrency with the icon from
    /// CurrencyManager, so callers can treat both kinds as WeightedLootBase.
    /// </summary>
    public WeightedLootBase GetContent()
    {
        if (content != null)
        {
            return content;
        }

        return new WeightedLootCurrency
        {
            OverrideShowIcon = SingletonObject<CurrencyManager>.Instance.GetCurrency(currencyCost.type).icon,
            currencyType = currencyCost.type
        };
    }

    public bool IsNothing()
    {
        return currencyCost == null && content == null;
    }
}

public class WeightedLootResult
{
    public List<WeightedLootResultElement> content;

    /// <summary>
    /// True for a null or empty list, or when every element is itself nothing.
    /// </summary>
    public bool IsNothing()
    {
        return content == null || content.Count == 0 || content.Sum(x => x.IsNothing() ? 0 : 1) == 0;
    }

    /// <summary>
    /// Without combine the element is simply appended. With combine, the first entry of the same
    /// currency type absorbs it, and with combineAll, content with the same name merges too. If no
    /// match is found the element is appended.
    /// </summary>
    public void Add(WeightedLootResultElement element, bool combine = false, bool combineAll = false)
    {
        if (content == null)
        {
            content = new List<WeightedLootResultElement>();
        }

        if (combine)
        {
            bool found = false;
            foreach (var resultElement in content)
            {
                if (combineAll)
                {
                    if (element.content != null)
                    {
                        Debug.Log("element.content.name = " + element.content.name);
                    }
                    if (element.content != null && resultElement.content != null &&
                        element.content.name == resultElement.content.name)
                    {
                        // Chances merge as independent events, so 0.5 and 0.2 give 1 - 0.5 * 0.8 =
                        // 0.6.
                        resultElement.DropChance = 1 - (1 - resultElement.DropChance) * (1 - element.DropChance);
                        resultElement.amount += element.amount;
                        found = true;
                        break;
                    }
                }

                if (element.currencyCost != null && resultElement.currencyCost != null &&
                    resultElement.currencyCost.type == element.currencyCost.type)
                {
                    resultElement.DropChance = 1 - (1 - resultElement.DropChance) * (1 - element.DropChance);
                    // Currency merges add to currencyCost.cost, not to amount, so amount keeps the
                    // first entry's value.
                    resultElement.currencyCost.cost += element.currencyCost.cost;
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                content.Add(element);
            }
        }
        else
        {
            content.Add(element);
        }
    }

    /// <summary>
    /// Currency goes to CurrencyManager with mult passed along, and currencies are saved once at
    /// the end if any were added. Content gets amount * mult rounded up, so 3 * 1.5 = 4.5 gives 5.
    /// </summary>
    public void ClaimReward(float mult = 1)
    {
        bool claimCurrency = false;
        foreach (WeightedLootResultElement resultElement in content)
        {
            if (resultElement.currencyCost != null)
            {
                SingletonObject<CurrencyManager>.Instance.AddCurrency(resultElement.currencyCost, mult, false);
                claimCurrency = true;
            }
            else if (resultElement.content != null)
            {
                resultElement.content.GiveReward(Mathf.CeilToInt(resultElement.amount * mult));
            }
        }

        if (claimCurrency)
        {
            SingletonObject<CurrencyManager>.Instance.SaveCurrencies();
        }
    }
}

/// <summary>
/// One entry of a loot group: dropContent when set, otherwise the currency field. dropWeight is
/// relative to the other weights in the group, and the minDrop..maxDrop range is inclusive.
/// </summary>
[Serializable]
public class WeightedLootElement
{
    [Space] public WeightedLootBase dropContent;
    [Header("OR")] public CurrencyType currency;
    public float dropWeight = 100;
    public ObscuredInt minDrop = 1;
    public ObscuredInt maxDrop = 1;

    /// <summary>
    /// Currency entries can always drop.
    /// </summary>
    public bool CanDrop()
    {
        if (dropContent != null)
        {
            return dropContent.CanDrop();
        }

        return true;
    }

    /// <summary>
    /// Currency entries are always scaled by level.
    /// </summary>
    public bool CanMult()
    {
        if (dropContent != null)
        {
            return dropContent.CanMult();
        }

        return true;
    }
}

[Serializable]
public class WeightedLootGroup
{
    public WeightedLootElement[] elements;
}

public class WeightedLootTable : MonoBehaviour
{
    /// <summary>
    /// Adds this fraction of the rolled amount per player level; 0 turns level scaling off.
    /// </summary>
    public float LevelMult;
    public WeightedLootGroup[] groups;

    public WeightedLootResult Drop(bool combine = false, bool debugOutput = false)
    {
        var result = new WeightedLootResult();

        foreach (var group in groups)
        {
            // Сумма весов
            float weightSum = 0;

            foreach (var element in group.elements)
            {
                weightSum += element.dropWeight;
            }

            // Случайное число от 0 до суммы весов
            float rnd = UnityEngine.Random.Range(0, weightSum);

            float dropWeight = 0;
            foreach (var element in group.elements)
            {
                dropWeight += element.dropWeight;
                // With weights 50, 30, 20 the sum is 100. A roll of 65 is not below 50 but is
                // below 80, so the second element is picked.
                if (rnd >= dropWeight)
                {
                    continue;
                }

                // A picked element that can't drop passes the pick to the next one, since the
                // running sum only grows. If no later element can drop, the group yields nothing.
                if (!element.CanDrop())
                {
                    continue;
                }

                // Random.Range with int arguments excludes the upper bound, so maxDrop + 1 makes
                // maxDrop reachable.
                var resultElement = new WeightedLootResultElement(element,
                    UnityEngine.Random.Range(element.minDrop, element.maxDrop + 1));
                if (LevelMult != 0 && element.CanMult())
                {
                    // Amount grows by amount * LevelMult * level, floored. For example, 10 with
                    // LevelMult 0.1 at level 5 gives 10 + 5 = 15.
                    resultElement.amount = Mathf.FloorToInt(resultElement.amount +
                                                          resultElement.amount * LevelMult *
                                                          SingletonObject<PlayerInfo>.Instance.GetPlayerStat(
                                                              PlayerStatsEnum.Level));
                    if (resultElement.currencyCost != null) resultElement.currencyCost.cost = resultElement.amount;
                }

                if (debugOutput)
                {
                    if (resultElement.IsNothing())
                    {
                        Debug.Log("Nothing dropped");
                    }
                    else
                    {
                        Debug.Log(resultElement.amount + " of " + (resultElement.content != null ? resultElement.content.name : resultElement.currencyCost.type.ToString()) + " dropped");
                    }
                }

                // combineAll is not passed, so only currencies merge here.
                result.Add(resultElement, combine);
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Lists every element, including ones CanDrop would reject, with maxDrop as its amount and its
    /// weight share as its chance. Weights 50, 30, 20 give 0.5, 0.3 and 0.2.
    /// </summary>
    public WeightedLootResult GetDropChanceList(bool combine = true)
    {
        var result = new WeightedLootResult();

        foreach (var group in groups)
        {
            // Сумма весов
            float weightSum = 0;

            foreach (var element in group.elements)
            {
                weightSum += element.dropWeight;
            }

            foreach (var element in group.elements)
            {
                var resultElement = new WeightedLootResultElement(element, element.maxDrop,
                    element.dropWeight / weightSum);
                // With combine set, an item that appears in two groups shows one combined chance.
                result.Add(resultElement, combine, true);
            }
        }

        return result;
    }

    public int GetGroupCount()
    {
        return groups.Length;
    }
}

public class WeightedLootTester : MonoBehaviour
{
    public WeightedLootTable lootTable;
    [Range(1, 10000)] public int iterations = 1;

    public void Test()
    {
        for (int i = 1; i <= iterations; i++)
        {
            var result = lootTable.Drop();
            // Drop leaves content null when no group produced an element, because the list is only
            // created on the first Add.
            if (result.content == null)
            {
                Debug.Log("Nothing dropped");
                continue;
            }
            foreach (var resultElement in result.content)
            {
                if (resultElement.IsNothing())
                {
                    Debug.Log("Nothing dropped");
                }
                else
                {
                    Debug.Log(resultElement.amount + " of " + (resultElement.content != null ? resultElement.content.name : resultElement.currencyCost.type.ToString()) + " dropped");
                }
            }
        }
    }
}
