// Stand-in for the game's web database server: tables held in memory, named queries answered from the stored rows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

public static class WebDatabaseServer
{
    /// <summary>Rows by table name.</summary>
    public static readonly Dictionary<string, List<Dictionary<string, object>>> Tables = new Dictionary<string, List<Dictionary<string, object>>>();

    static WebDatabaseServer()
    {
        UnityEngine.Engine.Resetting += () => Tables.Clear();
    }

    public static List<Dictionary<string, object>> GetTable(string table)
    {
        List<Dictionary<string, object>> rows;
        if (!Tables.TryGetValue(table, out rows))
        {
            rows = new List<Dictionary<string, object>>();
            Tables[table] = rows;
        }
        return rows;
    }

    /// <summary>Stores a row; a row with the same id (and season, if any) is replaced.</summary>
    public static void SetValues(string table, Dictionary<string, object> values)
    {
        var rows = GetTable(table);
        rows.RemoveAll(r => Text(r, "id") == Text(values, "id") && Text(r, "season") == Text(values, "season"));
        rows.Add(new Dictionary<string, object>(values));
    }

    public static string GetValues(string table, string query, string[] args)
    {
        switch (query)
        {
            case "GET_ELO_LEADERBOARD_FOR_SEASON":
                // args: count, season. A JSON array of the best rows, highest Elo first.
                var top = SeasonRanking(table, args[1]).Take(int.Parse(args[0]))
                    .Select(r => (object)new Dictionary<string, object>
                    {
                        { "idMD5", r["idMD5"] }, { "nickname", r["nickname"] }, { "rank", r["rank"] }, { "elo", r["elo"] }
                    }).ToList();
                return MiniJson.Json.Serialize(top);
            case "GET_POSITION_IN_ELO_LEADERBOARD_FOR_SEASON":
                // args: player id, season. Position counts from 1; 0 when the player has no row.
                int index = SeasonRanking(table, args[1]).FindIndex(r => Text(r, "id") == args[0]);
                return MiniJson.Json.Serialize(new Dictionary<string, object> { { "position", index + 1 } });
            default:
                throw new ArgumentException("unknown query " + query);
        }
    }

    private static List<Dictionary<string, object>> SeasonRanking(string table, string season)
    {
        return GetTable(table).Where(r => Text(r, "season") == season)
            .OrderByDescending(r => Convert.ToInt32(r["elo"], CultureInfo.InvariantCulture)).ToList();
    }

    private static string Text(Dictionary<string, object> row, string key)
    {
        object value;
        return row.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
    }
}
