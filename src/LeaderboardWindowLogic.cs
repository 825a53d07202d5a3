/*
 * Shows a seasonal Elo leaderboard that is built from a web query and filled in once per component
 * lifetime. UpdateLeaderboardTableOnce resets the panels, checks the level gate and starts the
 * request. On success, RebuildWindow parses the JSON into playerRecords and clones one row per
 * record. The callback then looks for the local player by hashed GUID, and if the player is not in
 * the list it asks the server for their position. windowRefreshed is set only by RebuildWindow, so
 * after any parse attempt, good or bad, later calls do nothing. The level gate and network error
 * paths leave it false, so the next call tries again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

public class LeaderboardWindowLogic : MonoBehaviour
{
    /// <summary>
    /// Serializable so JsonHelper can fill its public fields from the response. idMD5 is compared
    /// with the MD5 of the local player's GUID to find that player's row.
    /// </summary>
    [Serializable]
    private class PlayerRecord
    {
        public string idMD5;
        public string nickname;
        public int rank;
        public int elo;
    }

    /// <summary>
    /// Picks which season ID is queried. Its name also completes the localization key in
    /// DisplayMyPlaceInLeaderboard, for example "common/YOUR_POSITION_IN_LEADERBOARD_LAST_SEASON".
    /// </summary>
    public enum WorkingMode
    {
        CURRENT_SEASON,
        LAST_SEASON
    }

    /// <summary>
    /// ON_WINDOW_OPEN gives each row's UIAnimationAlpha a delay that grows with its index, so the
    /// rows fade in one after another.
    /// </summary>
    public enum AnimationType
    {
        NONE,
        ON_WINDOW_OPEN
    }

    public WorkingMode workingMode;

    /// <summary>
    /// Parent of the cloned rows; its first child survives every clear.
    /// </summary>
    public GameObject elementsRoot;

    public GameObject elementPrefab;

    public GameObject loadingBuzzer;

    public GameObject loadingError;

    public Text myPlaceInLeaderboardText;

    public GameObject lederboardRestriction;

    /// <summary>
    /// Set after every parse attempt in RebuildWindow, including a failed one, and never reset
    /// here.
    /// </summary>
    private bool windowRefreshed = false;
    public Color myPlayerColor;

    /// <summary>
    /// Null until the first response, and null again after a response that JsonHelper could not
    /// turn into an array.
    /// </summary>
    PlayerRecord[] playerRecords;

    /// <summary>
    /// Any value outside the two enum members, such as an integer cast to WorkingMode, throws.
    /// </summary>
    public int GetWorkingSeasonId()
    {
        switch (workingMode)
        {
            case WorkingMode.CURRENT_SEASON:
                return SingletonPersistent<SeasonsManager>.Instance.GetCurrentSeasonId();
            case WorkingMode.LAST_SEASON:
                return SingletonPersistent<SeasonsManager>.Instance.GetLastSeasonId();
            default:
                throw new ArgumentOutOfRangeException("workingMode");
        }
    }

    public void UpdateLeaderboardTableOnce()
    {
        if (windowRefreshed == true)
            return;

        // Old rows go before the spinner appears; the first child under elementsRoot is kept.
        elementsRoot.transform.DestroyAllChildrens(excludeFirstChild: true);
        
        elementPrefab.SetActive(false);
        loadingBuzzer.SetActive(true);
        loadingError.SetActive(false);
        myPlaceInLeaderboardText.gameObject.SetActive(false);

        // Levels 3 and up pass; a level-2 player sees the restriction panel. This return leaves
        // windowRefreshed false, so the gate is checked again on the next call.
        bool playerCanEnterLeaderboard = SingletonObject<CurrencyManager>.Instance.CurrentLevel > 2;
        lederboardRestriction.SetActive(!playerCanEnterLeaderboard);
        if (!playerCanEnterLeaderboard)
        {
            loadingBuzzer.SetActive(false);
            loadingError.SetActive(false);
            
            return;
        }

        // The season ID is read now, when the request is built, not when the response arrives.
        StartCoroutine(SingletonPersistent<WebDatabase>.Instance.GetValues("seasons",
            "GET_ELO_LEADERBOARD_FOR_SEASON",
            new string[] { "20", GetWorkingSeasonId().ToString() },
            delegate(string leaderboardAsJSON)
            {
                loadingBuzzer.SetActive(false);
                loadingError.SetActive(false);

                RebuildWindow(leaderboardAsJSON, AnimationType.ON_WINDOW_OPEN);
                // A response that did not parse has shown the error panel and left no records.
                if (playerRecords == null)
                    return;
                int place = 1; // место может приходить в ответе, но делать это не обязательно - список уже отсортирован
                string myPlayerMD5 = WebDatabase.PlayerGUID.MD5();

                // Stops at the first match, so a duplicated hash would report the earlier place.
                foreach (var playerRecord in playerRecords)
                {
                    var isMyPlayer = playerRecord.idMD5 == myPlayerMD5;
                    if (isMyPlayer)
                    {
                        DisplayMyPlaceInLeaderboard(place);
                        return;
                    }
                    place++;
                }

                // Reached only when the local player is not among the returned records. This query
                // sends the raw GUID, not its hash.
                if (playerCanEnterLeaderboard)
                {
                    StartCoroutine(SingletonPersistent<WebDatabase>.Instance.GetValues("seasons",
                        "GET_POSITION_IN_ELO_LEADERBOARD_FOR_SEASON",
                        new string[] { WebDatabase.PlayerGUID, GetWorkingSeasonId().ToString() },
                        (myPlaceInLeaderboardAsJSON) =>
                        {
                            // The position is cast to long, which matches how MiniJson returns
                            // integer numbers; a response without "position" shows nothing.
                            var result = MiniJson.Json.Deserialize(myPlaceInLeaderboardAsJSON) as System.Collections.Generic.Dictionary<string, object>;
                            if (result != null && result.ContainsKey("position"))
                                DisplayMyPlaceInLeaderboard((long)result["position"]);
                        }));
                }
            },
        delegate(string errorMessage)
        {
            // windowRefreshed stays false here, so a later call repeats the request.
            loadingBuzzer.SetActive(false);
            loadingError.SetActive(true);
        }));
    }

    /// <summary>
    /// Zero or negative places are ignored and the text stays hidden, because it was turned off
    /// when the load began. Otherwise the place fills the first format slot and the whole string is
    /// uppercased.
    /// </summary>
    void DisplayMyPlaceInLeaderboard(long place)
    {
        if (place <= 0)
            return;

        myPlaceInLeaderboardText.text = String.Format(I2.Loc.ScriptLocalization.Get("common/YOUR_POSITION_IN_LEADERBOARD_" + workingMode), place).ToUpper();
        myPlaceInLeaderboardText.gameObject.SetActive(true);
    }

    /// <summary>
    /// A null parse result, or any exception outside the per-row try, switches to the error panel
    /// instead of the table.
    /// </summary>
    void RebuildWindow(string leaderboardAsJSON, AnimationType animationType)
    {
        try
        {
            playerRecords = JsonHelper.getJsonArray<PlayerRecord>(leaderboardAsJSON);

            if (playerRecords == null)
                throw new Exception("Leaderboard not parsed");

            // Cleared again because this runs later, in the response callback.
            elementsRoot.transform.DestroyAllChildrens(excludeFirstChild: true);
            // The template is active only while it is being cloned, so the copies start active.
            // The end of this method turns it off again on every path.
            elementPrefab.SetActive(true);

            // Counts records, not surviving rows, because it is incremented after the per-row
            // catch. If the third record fails, its row is destroyed and the fourth still shows
            // place 4, leaving a gap.
            var createdElementsCount = 0;
            string myPlayerMD5 = WebDatabase.PlayerGUID.MD5();

            foreach (var playerRecord in playerRecords)
            {
                var isMyPlayer = playerRecord.idMD5 == myPlayerMD5;
                var newElement = Instantiate(elementPrefab, elementsRoot.transform);

                try
                {
                    // Any exception from this point on, in rank lookup or field filling, removes
                    // only this row.
                    RankInfo playerRank = SingletonObject<CurrencyManager>.Instance.GetRankInfo(playerRecord.rank);

                    // Finds a child by name, sets its text, and tints it for the local player.
                    // RankDescription is set directly below, so it keeps its default color.
                    Action<string, string> SetFieldValue = (fieldName, value) =>
                    {
                        ExtensionMethods.FindInChildren(newElement, fieldName).
                            ForComponent<Text>(delegate (Text component)
                            {
                                component.text = value;
                                if (isMyPlayer)
                                    component.color = myPlayerColor;
                            });
                    };

                    SetFieldValue("Place", (createdElementsCount + 1).ToString());

                    ExtensionMethods.FindInChildren(newElement, "RankIcon").
                        ForComponent<Image>(delegate(Image component)
                        {
                            component.sprite = playerRank.icon;
                        });

                    SetFieldValue("Nickname", playerRecord.nickname);

                    ExtensionMethods.FindInChildren(newElement, "RankDescription").
                        ForComponent<Text>(delegate (Text component)
                        {
                            component.text = playerRank.RankName;
                        });

                    // The league icon is set only if ForLeagueBasedOnElo calls back with settings.
                    // The corrected Elo is computed again for the Elo field.
                    SingletonPersistent<LeaguesManager>.Instance.ForLeagueBasedOnElo(
                        SingletonPersistent<LeaguesManager>.Instance.GetSummaryEloCorrectedForLeagues(playerRecord.elo), 
                                delegate (LeagueSettings leagueSettings)
                                {
                                    ExtensionMethods.FindInChildren(newElement, "LeagueIcon").
                                        ForComponent<Image>(delegate (Image component) { component.sprite = leagueSettings.icon; });
                                });

                    SetFieldValue("Elo", SingletonPersistent<LeaguesManager>.Instance.GetSummaryEloCorrectedForLeagues(playerRecord.elo).ToString());

                    if (animationType == AnimationType.ON_WINDOW_OPEN)
                    {
                        // Delay is index times 0.055, so the tenth record (index 9) gets 0.495.
                        newElement.ForComponent<UIAnimationAlpha>(
                            component => component.Delay = createdElementsCount * 0.055f);
                    }
                }
                catch (Exception)
                {
                    // Destroying the clone drops the record from view while the loop goes on with
                    // the rest.
                    Debug.LogError("Malicious player found, removing from leaderboard");
                    Destroy(newElement);
                }
                createdElementsCount++;
            }
        }
        catch (Exception)
        {
            // playerRecords is null here only when parsing returned null. The caller checks for
            // that and skips the place lookup.
            loadingBuzzer.SetActive(false);
            loadingError.SetActive(true);
        }
        // Runs on both the success and error paths, so the template is never left active.
        elementPrefab.SetActive(false);
        windowRefreshed = true;
    }
}
