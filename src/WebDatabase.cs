using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Client of the game's web database: stores rows and asks named queries. The player is known to
/// it by a GUID kept in PlayerPrefs.
/// </summary>
public class WebDatabase : SingletonPersistent<WebDatabase>
{
    private const string PlayerGuidKey = "playerGUID";
    private const string ProtocolKey = "brl-wdb";

    public static string PlayerGUID
    {
        get
        {
            if (!PlayerPrefs.HasKey(PlayerGuidKey)) ResetPlayerGUID();
            return PlayerPrefs.GetString(PlayerGuidKey);
        }
    }

    /// <summary>Gives the player a new identity: later uploads go to new rows.</summary>
    public static void ResetPlayerGUID()
    {
        PlayerPrefs.SetString(PlayerGuidKey, Guid.NewGuid().ToString("N"));
        PlayerPrefs.Save();
    }

    /// <summary>A fresh GUID in the protocol's encrypted form, for rows that belong to no player.</summary>
    public static string GetNewEncryptedGuid()
    {
        return Encrypt(Guid.NewGuid().ToString("N"));
    }

    /// <summary>The protocol's encryption: XOR with the protocol key, then Base64.</summary>
    private static string Encrypt(string value)
    {
        var bytes = Encoding.UTF8.GetBytes(value);
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] ^= (byte)ProtocolKey[i % ProtocolKey.Length];
        return Convert.ToBase64String(bytes);
    }

    public void SetValues(string table, Dictionary<string, object> values)
    {
        WebDatabaseServer.SetValues(table, values);
    }

    /// <summary>Asks a named query; the reply (JSON) or the error message comes a frame later.</summary>
    public IEnumerator GetValues(string table, string query, string[] args, Action<string> onSuccess, Action<string> onError = null)
    {
        yield return null;
        string reply;
        try
        {
            reply = WebDatabaseServer.GetValues(table, query, args);
        }
        catch (Exception e)
        {
            Debug.LogWarning("WebDatabase " + query + ": " + e.Message);
            if (onError != null) onError(e.Message);
            yield break;
        }
        onSuccess(reply);
    }
}
