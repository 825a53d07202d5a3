using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the receipts and transaction ids of the purchases the store reported paid (in PlayerPrefs)
/// and answers whether a given one is among them.
/// </summary>
public static class PurchaseValidator
{
    private const string ReceiptsKey = "iap.receipts";
    private const string TransactionsKey = "iap.transactions";

    public static void AddPurchase(string receipt, string transactionId)
    {
        Add(ReceiptsKey, receipt);
        Add(TransactionsKey, transactionId);
    }

    public static bool IsValidReceipt(string receipt)
    {
        return Load(ReceiptsKey).Contains(receipt);
    }

    public static bool IsValidTransactionID(string transactionId)
    {
        return Load(TransactionsKey).Contains(transactionId);
    }

    private static List<string> Load(string key)
    {
        string saved = PlayerPrefs.GetString(key, string.Empty);
        return saved == string.Empty ? new List<string>() : new List<string>(saved.Split('\n'));
    }

    private static void Add(string key, string value)
    {
        if (string.IsNullOrEmpty(value)) return;
        var list = Load(key);
        if (list.Contains(value)) return;
        list.Add(value);
        PlayerPrefs.SetString(key, string.Join("\n", list));
    }
}
