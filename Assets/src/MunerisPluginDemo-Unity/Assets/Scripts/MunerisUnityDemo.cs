using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris;

public class MunerisUnityDemo : MonoBehaviour, MyCallback.IColorizedOutput
{
	const int buttonHeight = 60;
	const float ratio = 0.6f;
	MyCallback callback;
	MyApiHandler apiHandler;
	Vector2 buttonAreaScrollPosition = Vector2.zero;
	Vector2 textAreaScrollPosition = Vector2.zero;

	string owner = "owner";
	string name = "name";
	string value = "value";

	string tinyId = "tinyId";

	string memberId = "memberId";
	string provider = "tinyid";
	string providerId = "providerId";


	string text = "Callback Debug Information\n";

	void Awake ()
	{
		print(Muneris.Muneris.Instance.GetDeviceId().ToString(), "red");
	}

	// Use this for initialization
	void Start ()
	{
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		Muneris.BannerAd.BannerAds.RegisterBannerAd(Muneris.BannerAd.BannerSize.Panel);
		Muneris.BannerAd.BannerAds.RegisterBannerAd("adZone", Muneris.BannerAd.BannerSize.MediumPanel);

		callback = new MyCallback (this);
		apiHandler = new MyApiHandler (this);
	}

	// Update is called once per frame
	void Update ()
	{
		foreach (Touch touch in Input.touches) {
			if (touch.phase != TouchPhase.Moved)
				continue;

			int scale = 1;
			#if !UNITY_ANDROID && !UNITY_IPHONE
			scale = 8;
			#endif

			if (touch.position.y > Screen.height * (1 - ratio)) {
				buttonAreaScrollPosition.y += (int)touch.deltaPosition.y * scale;
				buttonAreaScrollPosition.x -= (int)touch.deltaPosition.x * scale;
			} else {
				textAreaScrollPosition.y += (int)touch.deltaPosition.y * scale;
				textAreaScrollPosition.x -= (int)touch.deltaPosition.x * scale;
			}
		}
	}

	private Muneris.Membership.IdentityProvider ToIdentityProvider(string provider)
	{
		return (Muneris.Membership.IdentityProvider) Enum.Parse (typeof(Muneris.Membership.IdentityProvider), provider.ToUpper(), true);
	}

	void OnGUI ()
	{
		GUI.skin.button.fontSize = 20;
		GUI.skin.label.fontSize = 20;
		GUI.skin.textField.fontSize = 20;

		GUILayout.BeginVertical ();
		buttonAreaScrollPosition = GUILayout.BeginScrollView (buttonAreaScrollPosition,
				GUILayout.Width(Screen.width),
                GUILayout.Height(Screen.height * ratio));

		GUILayout.BeginVertical ();

		GUILayout.Space (20);
		GUILayout.Label ("Muneris Core");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Add \nCallback", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Muneris.AddCallback (callback);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Get \nDeviceId", GUILayout.MinHeight(buttonHeight))) {
			print ("DeviceId = " + Muneris.Muneris.Instance.GetDeviceId().ToString(), "yellow");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("NewAppVersion\nGo to\nAppStore", GUILayout.MinHeight(buttonHeight))) {
			if(callback.NewAppVersion != null)
			{
				callback.NewAppVersion.GoToAppStore();
				print("Goto AppStore", "olive");
			}
			else
			{
				print("No new app available", "olive");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Get \nCargo", GUILayout.MinHeight(buttonHeight))) {
			print ("Cargo = " + MiniJSON.jsonEncode(Muneris.Muneris.Instance.GetCargo()), "yellow");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("IsReady?", GUILayout.MinHeight(buttonHeight))) {
			print ("IsReady = " + Muneris.Muneris.Instance.IsReady, "yellow");
		}
		GUILayout.EndHorizontal ();
		GUILayout.Space (10);
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Register\nApiHandler", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Muneris.RegisterApiHandler (apiHandler);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Execute Api", GUILayout.MinHeight(buttonHeight))) 
		{
			Hashtable param = new Hashtable();
			param.Add("someId", "123456");
			Muneris.Muneris.ExecuteApi("myApi", param);
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("VirtualStore");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Purchase \nconsumable", GUILayout.MinHeight(buttonHeight))) {
			Muneris.VirtualStore.VirtualStore.Purchase ("consumable");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Purchase \nnonconsumable", GUILayout.MinHeight(buttonHeight))) {
			Muneris.VirtualStore.VirtualStore.Purchase ("nonConsumable");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Purchase \nsubscription", GUILayout.MinHeight(buttonHeight))) {
			Muneris.VirtualStore.VirtualStore.Purchase ("subscription");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Restore", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.VirtualStore.VirtualStore.Restore();
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Query \nProductPackages", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.VirtualStore.VirtualStore.QueryProductPackagesByQuery(new Muneris.VirtualStore.ProductPackageQuery());
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Query \nProducts", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.VirtualStore.VirtualStore.QueryProducts(new string[]{});
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Check \nSubscriptions", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.VirtualStore.VirtualStore.CheckSubscriptons();
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Login", GUILayout.MinHeight(buttonHeight))) {
			Muneris.VirtualStore.VirtualStore.Login ();
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Logout", GUILayout.MinHeight(buttonHeight))) {
			Muneris.VirtualStore.VirtualStore.Logout ();
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("OptOut");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("GetOptOut", GUILayout.MinHeight(buttonHeight))) {
			print(Muneris.Muneris.Instance.GetOptOut().ToString(), "white");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Toggle\nUsage", GUILayout.MinHeight(buttonHeight))) {
			bool usageTracking = Muneris.Muneris.Instance.GetOptOut().UsageTracking;
			Muneris.Muneris.Instance.GetOptOut().SetUsageTracking(!usageTracking);
			print(Muneris.Muneris.Instance.GetOptOut().ToString(), "white");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Toggle\nAd", GUILayout.MinHeight(buttonHeight))) {
			bool adTracking = Muneris.Muneris.Instance.GetOptOut().AdTracking;
			Muneris.Muneris.Instance.GetOptOut().SetAdTracking(!adTracking);
			print(Muneris.Muneris.Instance.GetOptOut().ToString(), "white");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Toggle\nLocation", GUILayout.MinHeight(buttonHeight))) {
			bool locationTracking = Muneris.Muneris.Instance.GetOptOut().LocationTracking;
			Muneris.Muneris.Instance.GetOptOut().SetLocationTracking(!locationTracking);
			print(Muneris.Muneris.Instance.GetOptOut().ToString(), "white");
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("GooglePlus");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Login", GUILayout.MinHeight(buttonHeight))) {
			Muneris.GooglePlus.GooglePlus.Login ();
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Logout", GUILayout.MinHeight(buttonHeight))) {
			Muneris.GooglePlus.GooglePlus.Logout (false);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Logout\n& Revoke", GUILayout.MinHeight(buttonHeight))) {
			Muneris.GooglePlus.GooglePlus.Logout (true);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("isLoggedIn", GUILayout.MinHeight(buttonHeight))) {
			print ("Google Plus isLoggedIn = " + Muneris.GooglePlus.GooglePlus.IsLoggedIn (), "yellow");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("+1", GUILayout.MinHeight(buttonHeight))) {
			Muneris.GooglePlus.GooglePlus.LoadPlusOneButton ("http://www.google.com");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Show +1", GUILayout.MinHeight(buttonHeight))) {
			if (callback.PlusOneButton != null) {
				System.Random random = new System.Random (); 
				callback.PlusOneButton.Show (random.Next (Screen.width), random.Next (Screen.height));
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Remove +1", GUILayout.MinHeight(buttonHeight))) {
			if (callback.PlusOneButton != null) {
				callback.PlusOneButton.Remove ();
			}
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("MembershipInput");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		GUILayout.Label ("MemberId", GUILayout.MaxWidth(50));
		memberId = GUILayout.TextField (memberId);
		GUILayout.Space (20);
		GUILayout.Label ("Provider", GUILayout.MaxWidth(50));
		provider = GUILayout.TextField (provider);
		GUILayout.Space (20);
		GUILayout.Label ("ProviderId", GUILayout.MaxWidth(50));
		providerId = GUILayout.TextField (providerId);
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("Membership");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Find(mid)", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Membership.Find (memberId);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Find(identity)", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Identity id = new Muneris.Membership.Identity(ToIdentityProvider(provider), providerId);
			Muneris.Membership.Membership.Find (id);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Find/Create", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Identity id = new Muneris.Membership.Identity(ToIdentityProvider(provider), providerId);
			Muneris.Membership.Membership.FindOrCreate (id);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Create", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Membership.Create (null);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Link", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Identity id = new Muneris.Membership.Identity(ToIdentityProvider(provider), providerId);
			Muneris.Membership.Membership.Link(callback.member, id);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Unlink", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Identity id = new Muneris.Membership.Identity(ToIdentityProvider(provider), providerId);
			Muneris.Membership.Membership.Unlink(callback.member, id);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("SetCurrent", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Membership.SetCurrentMember(callback.member);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("UnsetCurrent", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Membership.UnsetCurrentMember();
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("Membership");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("CurrentMember\nMemberId", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Member member = Muneris.Membership.Membership.GetCurrentMember();
			if (member == null)
				print ("Current Member is null", "red");
			else
				print (String.Format ("MemberId = {0}", member.MemberId == null ? "null" : member.MemberId), "red");
				
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("CurrentMember\nExpiryTimeStamp", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Member member = Muneris.Membership.Membership.GetCurrentMember();
			if (member == null)
				print ("Current Member is null", "red");
			else
				print (String.Format ("Expiry = {0}", member.Expiry), "red");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("CurrentMember\nIsExpired", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.Membership.Member member = Muneris.Membership.Membership.GetCurrentMember();
			if (member == null)
				print ("Current Member is null", "red");
			else
				print (String.Format ("IsExpired = {0}", member.IsExpired() == true ? "YES" : "NO"), "red");
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("TinyId");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		GUILayout.Label ("TinyId", GUILayout.MaxWidth(50));
		tinyId = GUILayout.TextField (tinyId);
		GUILayout.Space (20);
		if (GUILayout.Button ("FindTiny", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.TinyId.TinyId.Find(tinyId);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("CreateTiny", GUILayout.MinHeight(buttonHeight))) 
		{
			Muneris.TinyId.TinyId.Create();
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("Facebook");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Log in", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Facebook.Facebook.LoginForRead ();
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Log out", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Facebook.Facebook.Logout ();
		}	
		GUILayout.Space (20);
		if (GUILayout.Button ("Show \nDialog", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Facebook.Facebook.ShowDialog ("feed", new Hashtable (), new Hashtable ());
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Show \nShare Dialog", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Facebook.Facebook.ShowShareDialog (new Hashtable (), new Hashtable ());
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Execute \nApi", GUILayout.MinHeight(buttonHeight))) {
			string query = "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me() LIMIT 1)";
			Hashtable parameters = new Hashtable ();
			parameters.Add ("q", query);
			ArrayList permissions = new ArrayList (new string[] { "publish_actions" });

			Muneris.Facebook.Facebook.ExecuteApi ("/fql", parameters, permissions, Muneris.Facebook.HttpMethod.GET, null);
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Snapshot and\nUpload Photo", GUILayout.MinHeight(buttonHeight))) {
			StartCoroutine (CaptureAndUploadScreenshot ());
		}

		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("AppEvent");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("featured", GUILayout.MinHeight(buttonHeight))) {
			Muneris.AppEvent.AppEvents.Report ("featured");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("offers", GUILayout.MinHeight(buttonHeight))) {
			Muneris.AppEvent.AppEvents.Report ("offers");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("moreapps", GUILayout.MinHeight(buttonHeight))) {
			Muneris.AppEvent.AppEvents.Report ("maevent");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("adZone", GUILayout.MinHeight(buttonHeight))) {
			Muneris.AppEvent.AppEvents.Report ("adZone");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("video", GUILayout.MinHeight(buttonHeight))) {
			Muneris.AppEvent.AppEvents.Report ("video");
		}
		GUILayout.EndHorizontal ();


		GUILayout.Label ("AppState");
		GUILayout.Space (10);

		GUILayout.BeginHorizontal ();
		GUILayout.Label ("owner", GUILayout.MaxWidth(50));
		owner = GUILayout.TextField (owner);
		GUILayout.Space (20);
		GUILayout.Label ("name", GUILayout.MaxWidth(50));
		name = GUILayout.TextField (name);
		GUILayout.Space (20);
		GUILayout.Label ("value", GUILayout.MaxWidth(50));
		value = GUILayout.TextField (value);
		GUILayout.EndHorizontal ();
		GUILayout.Space (10);

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Get", GUILayout.MinHeight(buttonHeight))) {
			try {
				print(String.Format("AppState, owner={0},name={1},value={2}", owner, name, Muneris.AppState.AppState.Get (owner, name)), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Set", GUILayout.MinHeight(buttonHeight))) {
			try {
				Muneris.AppState.AppState.Set (owner, name, value);
				print(String.Format("AppState, owner={0}, name={1}, value={2} set", owner, name, value), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print(""+e+"", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("ContainsName", GUILayout.MinHeight(buttonHeight))) {
			try {
				bool contains = Muneris.AppState.AppState.ContainsName (owner, name);
				print(String.Format("AppState, owner={0},name={1},contains={2}", owner, name, contains), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("GetNames", GUILayout.MinHeight(buttonHeight))) {
			try {
				print(String.Format("AppState, owner={0},names={1}", owner, String.Join (",", Muneris.AppState.AppState.GetNames (owner).ToArray())), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print(""+e+"", "red");
			}
		}
		GUILayout.EndHorizontal ();
		GUILayout.Space (10);

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Resolve Conflict by Replace", GUILayout.MinHeight(buttonHeight))) {
			callback.ConflictResolution = MyCallback.AppStateConflictResolution.Replace;
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Resolve Conflict by Restore", GUILayout.MinHeight(buttonHeight))) {
			callback.ConflictResolution = MyCallback.AppStateConflictResolution.Restore;
		}
		GUILayout.EndHorizontal ();
		GUILayout.Space (10);

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Save", GUILayout.MinHeight(buttonHeight))) {
			try {
				Muneris.AppState.AppState.Save (owner);
				print(String.Format("AppState, owner={0} saved", owner), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Backup", GUILayout.MinHeight(buttonHeight))) {
			try {
				Muneris.AppState.AppState.Backup (owner);
				print(String.Format("AppState, owner={0} backuped", owner), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Restore", GUILayout.MinHeight(buttonHeight))) {
			try {
				Muneris.AppState.AppState.Restore (owner);
				print(String.Format("AppState, owner={0} restored", owner), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Unset", GUILayout.MinHeight(buttonHeight))) {
			try {
				Muneris.AppState.AppState.Unset (owner, name);
				print(String.Format("AppState, owner={0},name = {1} unset", owner, name), "white");
			} catch (Muneris.AppState.AppStateException e) {
				print("" + e + "", "red");
			}
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("Takeover");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Load Takeover", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Takeover.Takeovers.LoadTakeover("tapjoy", "offerwall", new Hashtable());
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Should Show", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Should not Show", GUILayout.MinHeight(buttonHeight))) {
			Muneris.Takeover.Takeovers.ShowBuiltinUI = false;
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("BannerAd");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("LoadBannerAd", GUILayout.MinHeight(buttonHeight))) {
			Muneris.BannerAd.BannerAds.LoadBannerAd("tapjoy", new Hashtable());
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Hide", GUILayout.MinHeight(buttonHeight))) 
		{
			if (callback.BannerAdView != null) {
				callback.BannerAdView.Hide();
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Show (UIPosition)", GUILayout.MinHeight(buttonHeight))) 
		{
			if (callback.BannerAdView != null) {
				Array values = System.Enum.GetValues(typeof(Muneris.NativeUIView.UIPosition));
                Muneris.NativeUIView.UIPosition randomUIPosition =
                  (Muneris.NativeUIView.UIPosition)values.GetValue(new System.Random().Next(values.Length));
				callback.BannerAdView.Show(randomUIPosition);
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Show (x,y)", GUILayout.MinHeight(buttonHeight))) 
		{
			if (callback.BannerAdView != null) {
				System.Random random = new System.Random (); 
				callback.BannerAdView.Show (random.Next (Screen.width), random.Next (Screen.height));
			}
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Remove", GUILayout.MinHeight(buttonHeight))) {
			if (callback.BannerAdView != null) {
				callback.BannerAdView.Remove();
			}
		}
		GUILayout.EndHorizontal ();

		GUILayout.Space (20);
		GUILayout.Label ("PushNotification");
		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if (GUILayout.Button ("Get Google Registration Id", GUILayout.MinHeight(buttonHeight))) {
			print ("Google RegistrationId = " + Muneris.PushNotification.PushNotification.GooglePushNotificationRegistrationId, "yellow");
		}
		GUILayout.Space (20);
		if (GUILayout.Button ("Get Apple Device Token", GUILayout.MinHeight(buttonHeight))) {
			print ("Apple Device Token = " + Muneris.PushNotification.PushNotification.ApplePushNotificationDeviceToken, "yellow");
		}
		GUILayout.EndHorizontal ();

		GUILayout.EndVertical ();
		GUILayout.EndScrollView ();

		GUILayout.Space (20);

		GUILayout.BeginHorizontal ();
		if (GUILayout.Button ("Clear\nText", GUILayout.MinHeight(buttonHeight), GUILayout.MaxWidth(100))) {
			text = string.Empty;
		}
		textAreaScrollPosition = GUILayout.BeginScrollView (textAreaScrollPosition);
		GUI.skin.box.fontSize = 28;
		GUI.skin.box.wordWrap = false;
		GUI.skin.box.alignment = TextAnchor.UpperLeft;
		GUILayout.Box (text);
		GUILayout.EndHorizontal ();
		GUILayout.EndScrollView ();
		GUILayout.EndVertical ();
	}

	private IEnumerator CaptureAndUploadScreenshot ()
	{
		string path = Application.persistentDataPath + "/Screenshot.png";
		File.Delete (path);
		Application.CaptureScreenshot ("Screenshot.png");
		yield return new WaitForEndOfFrame ();
		while (!File.Exists (path))
			yield return null;

		Hashtable hashtable = new Hashtable();
		hashtable.Add("message", "Muneris Demo Upload Photo Message");

		Muneris.Facebook.Facebook.ExecuteUploadPhotoApi (path, 
		                                                 hashtable, 
		                                                 new Hashtable ());
	}

	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void print(string text, string color) {
		this.text += string.Format("<color={0}>{1}</color>\n", color, text);
		textAreaScrollPosition.y = float.PositiveInfinity;
	}
}
