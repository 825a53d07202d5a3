/*
 * Holds game-wide settings on a persistent singleton: inspector-set values for gameplay timing,
 * rewards, store and social links, Photon regions and notifications. It also has helpers that read
 * the saved region preference and build a feedback address.
 */
using UnityEngine; 
 
public class Constants: SingletonDontDestroy<Constants> 
{
	public const string LOG_PREFIX = "syteno ";

    public bool connectToOnlyDefaultRegion = false;
    public CloudRegionCode defaultRegion;
    public string AndroidADSId;
    public string IosADSId;
    public string min_version = "0";

	#region Settings

    [Header("Game settings")]
	public string gameName = string.Empty;
	public string gameTag = string.Empty;

    [Header("Gameplay")]
    public int killCamCooldown = 5;
    public float battleStartWaitForOtherPlayers = 10;
    public float battleStartTime = 10;
    public int AutoRespawnTimeLimit = 30;

	[Header("Rewards")]
	public float rewardDailyMult = 2.0f;

	[Header("Social")]
	public string googlePlayUrl = string.Empty;
	public string googlePlayMoreGamesUrl = string.Empty;
	[Space(10)]
	public string appStoreUrl = string.Empty;
	public string appStoreMoreGamesUrl = string.Empty;
    [Space(10)]
    public string amazonAppStoreUrl = string.Empty;
    public string amazonAppStoreMoreGamesUrl = string.Empty;
    [Space(10)]
    public string facebookUrl = string.Empty;
	public string twitterUrl = string.Empty;
	
	[Header("Photon cloud")]
	public string photonVersion = "0.1";
	public string photonId = string.Empty;
    /// <summary>
    /// Regions offered for connection, which default to Europe and the United States.
    /// </summary>
    public CloudRegionCode[] availableRegions = new CloudRegionCode[] { CloudRegionCode.eu, CloudRegionCode.us };
    public bool masterMigrate = true;

    /// <summary>
    /// Always returns the Google Play link; the other store fields are not read here.
    /// </summary>
    public string StoreUrl
    {
        get
        {
            return googlePlayUrl;
        }
    }
    public string MoreGamesUrl
    {
        get
        {
			return googlePlayMoreGamesUrl;
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs under photon.region, and -1 is returned when nothing has been saved.
    /// </summary>
    public int PreferenceRegion
    {
        get
        {
            return PlayerPrefs.GetInt("photon.region", -1);
        }
        set
        {
            PlayerPrefs.SetInt("photon.region", value);
        }
    }
    /// <summary>
    /// Builds the feedback address from the current localization language code, gameTag and the app
    /// version. Each call also sets PlayerInfo.RateUs to true.
    /// </summary>
    public string FeedbackURL()
    {
        string platform = "unknown";
    // The platform parameter is therefore always reported as Android.
    platform = "Android";

        SingletonObject<PlayerInfo>.Instance.RateUs = true;
        return "http://bralavik.org/" + I2.Loc.LocalizationManager.CurrentLanguageCode + "/feedback/" + gameTag + "?ver=" + Application.version + "&platform=" + platform;
    }

    [Header("Plugins settings")]
	public string notificationCaption = string.Empty;
	public string notificationMessage = string.Empty;

    public string promocodesSignature = "PROMOCODES_SIGNATURE_PLACEHOLDER";
	#endregion
}
