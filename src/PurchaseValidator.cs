using UnityEngine.Purchasing.Security;

/// <summary>
/// Asks the store's receipt validation whether it issued a receipt or a transaction id for a paid purchase.
/// </summary>
public static class PurchaseValidator
{
    public static bool IsValidReceipt(string receipt)
    {
        return ReceiptValidator.IsIssuedReceipt(receipt);
    }

    public static bool IsValidTransactionID(string transactionId)
    {
        return ReceiptValidator.IsIssuedTransaction(transactionId);
    }
}
