//[市場] 廣告用的 app id 
public class MarketConst
{
    //[InMobi]platform = android/wp7010/bada/ios
    public const string INMOBI_ANDROID_APP_ID = "YOUR_INMOBI_ANDROID_APP_ID";
    /// <summary>
    /// Being const, these strings are copied into every calling assembly at compile time, so
    /// changing one requires rebuilding those callers.
    /// </summary>
    public const string INMOBI_IOS_APP_ID = "YOUR_INMOBI_IOS_APP_ID";

	//[TAPJOY] 
	public const string TAPJOY_ANDROID_APP_ID = "YOUR_TAPJOY_ANDROID_APP_ID";
	public const string TAPJOY_ANDROID_APP_SECRET_KEY = "YOUR_TAPJOY_ANDROID_APP_SECRET_KEY";

	/// <summary>
	/// Each platform pairs its own app id with its own key, kept in matching Android and iOS
	/// constants.
	/// </summary>
	public const string TAPJOY_IOS_APP_ID = "YOUR_TAPJOY_IOS_APP_ID";
	public const string TAPJOY_IOS_APP_SECRET_KEY = "YOUR_TAPJOY_IOS_APP_SECRET_KEY";


}
