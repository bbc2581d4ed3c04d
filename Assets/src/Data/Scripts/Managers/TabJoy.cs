/*
 * Wraps the Tapjoy Android SDK through Unity's JNI bridge. Initialize must run first: it connects
 * using the current activity and stores the connect instance that SetUserId and OpenOfferWall call
 * into.
 */
using UnityEngine;

public static class TabJoy {
	
	private static AndroidJavaClass tapjoyConnect;
	private static AndroidJavaObject tapjoyConnectInstance;
	private static AndroidJavaObject currentActivity = null;
	#pragma warning disable 414
	private static bool queryFeaturedApp = false;
	private static bool queryDisplayAd = false;
	private static bool queryTapPoints = false;
	private static bool querySpendPoints = false;
	private static bool queryAwardPoints = false;

	private static string tapPointsLabel = string.Empty;

	#pragma warning restore 414

	public static void Initialize()
	{	
		Debug.Log("TabJoy init..");
		// Attaches the calling thread to the Java VM so the JNI calls that follow can be made from
		// it.
		JavaVM.AttachCurrentThread();
		
		AndroidJavaClass tapjoLog = new AndroidJavaClass("com.tapjoy.TapjoyLog");
		
		AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		// The Unity player's current Android activity, which the connect request takes as its
		// context.
		currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		tapjoyConnect = new AndroidJavaClass("com.tapjoy.TapjoyConnect");
		
		tapjoyConnect.CallStatic("requestTapjoyConnect", currentActivity, "YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY");
		
		tapjoyConnectInstance = tapjoyConnect.CallStatic<AndroidJavaObject>("getTapjoyConnectInstance");
		
		tapjoyConnectInstance.Call("initVideoAd");
		
		Debug.Log(".. TabJoy init done");
	}
	
	public static void InitializeUser()
	{
        // Offline games skip this step; otherwise the user ID is fetched asynchronously and
        // delivered to SetUserId.
        if(!SinglePlayerGame.offlineGame) MessageCreator._GetUserID(SetUserId);
	}
	
	public static void SetUserId(string error, int userId)
	{
		// A null error means success, and the numeric ID is then passed to Tapjoy as a string.
		if (error == null) {
			tapjoyConnectInstance.Call("setUserID", userId.ToString());
		} else {
			Debug.LogError(error);
		}
		
	}
	
	public static void OpenOfferWall()
	{
		Debug.Log("showing offers...");
		tapjoyConnectInstance.Call("showOffers");
	}
}
