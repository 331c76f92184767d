/*
 * Holds game-wide settings as public static fields and groups service configuration objects into
 * three private lists: metrics, ads and payments. The static constructor fills those lists and
 * sets the rate-app config before any static member of the class is first used. The generic
 * getters each search only their own list and return the entry whose runtime type matches.
 * GetPackageNames turns the fixed purchase package list into an array of product names in list
 * order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// All constants that are platform dependent
/// </summary>
public class PlatformConstants
{
	/// <summary>
	/// These lists are private, so their entries are reachable only through the typed getters
	/// below. The static constructor replaces MetricConfigs and AdConfigs with new lists, while
	/// PaymentConfigs keeps this instance and is appended to.
	/// </summary>
	static List<object> MetricConfigs = new List<object>();
	static List<object> AdConfigs = new List<object>();
	static List<object> PaymentConfigs = new List<object>();

	/// <summary>
	/// Static field initializers run before the static constructor body, which then replaces this
	/// null, so outside readers see the constructed config.
	/// </summary>
	public static RateAppConfig RateAppConfig = null;
	public static AmplitudeConfig AmplitudeConfig = new AmplitudeConfig(
		"AMPLITUDE_API_KEY", "AMPLITUDE_SECRET_KEY");

	public static string FACEBOOK_APP_ID = "FACEBOOK_APP_ID";

	/// <summary>
	/// Prefix for player prefs and certain other keys to prevent cross-game conflicts
	/// </summary>
	public static string APP_PREFIX = "lt";

	/// <summary>
	/// Link scheme
	/// </summary>
	public static string LINK_SCHEME = "losttreasures";

	public static string GAME_VERSION = "1.10.0";

	/// <summary>
	/// Game version to display in stats
	/// </summary>
	public static string STATS_GAME_VERSION = "1.10.0";

	public static string S3_BASE = "https://s3-us-west-1.amazonaws.com/calretro/slots";

	/// <summary>
	/// The support email address
	/// </summary>
	public static string SUPPORT_EMAIL = "support@playcalretro.com";

	/// <summary>
	/// The leaderboard name for highest win at a machine
	/// </summary>
	public static string HIGHEST_WIN_LEADERBOARD_NAME = String.Empty;

	/// <summary>
	/// GetPackageNames returns these entries' product names in this same order, so reordering or
	/// inserting entries here changes that array.
	/// </summary>
	public static List<PurchasePackage> PurchasePackages = new List<PurchasePackage>{
		new PurchasePackage("credits_2500000_9999a", 1000000.0f, 2500000.0f, 150.0f, 9999.0f, 0, 0),
		new PurchasePackage("credits_700000_4999a", 400000.0f, 700000.0f, 75.0f, 4999.0f, 1, 0),
		new PurchasePackage("credits_300000_1999a", 200000.0f, 300000.0f, 50.0f, 1999.0f, 2, 0),
		new PurchasePackage("credits_78000_999a", 60000.0f, 78000.0f, 30.0f, 999.0f, 3, 0),
		new PurchasePackage("credits_12000_499a", 10000.0f, 12000.0f, 20.0f, 499.0f, 4, 0),
		new PurchasePackage("credits_3300_199a", 3000.0f, 3300.0f, 10.0f, 199.0f, 5, 0),
		new PurchasePackage("credits_1000000_999a_1mfor10", 1000000.0f, 1000000.0f, 10.0f, 999.0f, 99, 0),
		new PurchasePackage("credits_1800000_4999a_150more", 1800000.0f, 1800000.0f, 10.0f, 4999.0f, 99, 0),
		new PurchasePackage("credits_120000_999a_50more", 120000.0f, 120000.0f, 10.0f, 999.0f, 99, 0),
		new PurchasePackage("credits_156000_999a_100more", 156000.0f, 156000.0f, 10.0f, 999.0f, 99, 0),
		new PurchasePackage("credits_2500000_4999a_50off", 2500000.0f, 2500000.0f, 10.0f, 4999.0f, 99, 0),
		new PurchasePackage("credits_2500000_1999a_80off", 2500000.0f, 2500000.0f, 10.0f, 1999.0f, 99, 0),
		new PurchasePackage("credits_300000_999a_50off", 300000.0f, 300000.0f, 10.0f, 999.0f, 99, 0),
		new PurchasePackage("credits_450000_1999a_50more", 450000.0f, 450000.0f, 10.0f, 1999.0f, 99, 0),
		new PurchasePackage("credits_5000000_9999a_100more", 5000000.0f, 5000000.0f, 10.0f, 9999.0f, 99, 0),
		new PurchasePackage("credits_600000_1999a_100more", 600000.0f, 600000.0f, 10.0f, 1999.0f, 99, 0),
		new PurchasePackage("credits_700000_1999a_50off", 700000.0f, 700000.0f, 10.0f, 1999.0f, 99, 0)
};

	/// <summary>
	/// Runs once, after all field initializers above, so each assignment here overrides the initial
	/// value of that field.
	/// </summary>
	static PlatformConstants()
	{
		MetricConfigs = new List<object> {
			new FlurryConfig("FLURRY_API_KEY_1",
				"FLURRY_API_KEY_2"),
			new AdjustConfig("ADJUST_APP_TOKEN")
		};

		AdConfigs = new List<object> {
			new PlayhavenConfig(
				"PLAYHAVEN_TOKEN",
				"PLAYHAVEN_SECRET"),
			new ChartboostConfig(
				"CHARTBOOST_APP_ID",
				"CHARTBOOST_APP_SIGNATURE"),
			new TapjoyConfig(
				"TAPJOY_APP_ID",
				"TAPJOY_SECRET_KEY")				
		};

		PaymentConfigs.Add(new GooglePaymentConfig(
			"GOOGLE_PLAY_LICENSE_PUBLIC_KEY"));

		RateAppConfig = new RateAppConfig("market://details?id=com.CalreTro.SlotsForbiddenTreasures");
	}

	public static string[] GetPackageNames()
	{
		return PurchasePackages.Select((p) => p.ProductName).ToArray();
	}

	public static ConfigType GetMetricConfig<ConfigType>() where ConfigType : class
	{
		return GetConfigFromList<ConfigType>(MetricConfigs);
	}

	public static ConfigType GetAdConfig<ConfigType>() where ConfigType : class
	{
		return GetConfigFromList<ConfigType>(AdConfigs);
	}

	public static ConfigType GetPaymentConfig<ConfigType>() where ConfigType : class
	{
		return GetConfigFromList<ConfigType>(PaymentConfigs);
	}

	/// <summary>
	/// Compares runtime types with ==, so an entry whose type is a subclass of ConfigType is not
	/// returned. The first exact match wins. The result is null when the list is null or holds no
	/// entry of that type, so asking one getter for a type stored only in another list also yields
	/// null.
	/// </summary>
	private static ConfigType GetConfigFromList<ConfigType>(List<object> list) where ConfigType : class
	{
		if (list == null)
		{
			return null;
		}

		Type type = typeof(ConfigType);
		return list.FirstOrDefault(config => config.GetType() == type) as ConfigType;
	}
}
