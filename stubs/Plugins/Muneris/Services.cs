// Stand-in for the Muneris SDK's other modules (TinyId, app events, takeovers, banner ads, membership, Facebook, Google+, app state, push, app version, crash report): every online service answers "not available".
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Muneris.TinyId
{
	public class TinyIdException : MunerisException
	{
		public TinyIdException(string message) : base(message) { }
	}

	public interface ITinyIdCallback : IMunerisCallback
	{
		void OnTinyIdCreate(string tinyId, TinyIdException exception);
		void OnTinyIdFind(string tinyId, TinyIdException exception);
	}

	// Short ids from Muneris' server, which is not reachable: the answer comes through TinyIdUnityMessageHandler.
	public static class TinyId
	{
		public static void Find(string tinyId)
		{
			Muneris.Send(MunerisCallbackUnityMessageMethod.OnTinyIdFind, new Hashtable { { "tinyIdException", "TinyId not available: " + tinyId } });
		}

		public static void Create()
		{
			Muneris.Send(MunerisCallbackUnityMessageMethod.OnTinyIdCreate, new Hashtable { { "tinyIdException", "TinyId not available" } });
		}
	}
}

namespace Muneris.AppEvent
{
	public interface IAppEventCallback : IMunerisCallback
	{
		void OnEvent(string eventName, Hashtable args);
	}

	// Analytics events, which Muneris also uses to start the takeovers (offer walls, ads) set up for them.
	public static class AppEvents
	{
		public static void Report(string eventName)
		{
			Report(eventName, null);
		}

		public static void Report(string eventName, Hashtable args)
		{
			Debug.Log("[Muneris] AppEvent " + eventName + (args == null ? "" : " " + MiniJSON.jsonEncode(args)));
			Takeover.Takeovers.NotAvailable(eventName, args);
		}
	}
}

namespace Muneris.Takeover
{
	public class TakeoverEvent
	{
		public TakeoverEvent(string eventName, Hashtable cargo)
		{
			EventName = eventName;
			Cargo = cargo;
		}

		public string EventName { get; private set; }
		public Hashtable Cargo { get; private set; }

		public override string ToString()
		{
			return "[TakeoverEvent: " + EventName + "]";
		}
	}

	public interface ITakeoverCallback : IMunerisCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, MunerisException munerisException);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}

	// Full-screen offers from ad networks (Tapjoy's offer wall...): none is available.
	public static class Takeovers
	{
		public static bool ShowBuiltinUI { get; set; }

		public static void LoadTakeover(string provider, string type, Hashtable cargo)
		{
			NotAvailable(provider + "/" + type, cargo);
		}

		internal static void NotAvailable(string eventName, Hashtable cargo)
		{
			TakeoverEvent e = new TakeoverEvent(eventName, cargo);
			Muneris.Notify<ITakeoverCallback>(c =>
			{
				c.OnTakeoverRequestStart(e);
				c.OnTakeoverFail(e, new MunerisException("No takeover available for " + eventName));
				c.OnTakeoveRequestEnd(e);
			});
		}
	}
}

namespace Muneris.BannerAd
{
	public enum BannerSize { Panel, MediumPanel }

	public class BannerAdEvent
	{
		public BannerAdEvent(string zone, Hashtable cargo)
		{
			Zone = zone;
			Cargo = cargo;
		}

		public string Zone { get; private set; }
		public Hashtable Cargo { get; private set; }

		public override string ToString()
		{
			return "[BannerAdEvent: " + Zone + "]";
		}
	}

	public class BannerAdView : NativeUIView
	{
		public BannerAdView(string objectId) : base(objectId) { }
	}

	public class BannerAdResponse
	{
		public BannerAdView BannerAdView { get; set; }
	}

	public interface IBannerAdCallback : IMunerisCallback
	{
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, MunerisException e);
	}

	public static class BannerAds
	{
		public static void RegisterBannerAd(BannerSize size)
		{
			RegisterBannerAd("default", size);
		}

		public static void RegisterBannerAd(string zone, BannerSize size)
		{
			Debug.Log("[Muneris] banner zone " + zone + " (" + size + ")");
		}

		public static void LoadBannerAd(string zone, Hashtable cargo)
		{
			BannerAdEvent e = new BannerAdEvent(zone, cargo);
			Muneris.Notify<IBannerAdCallback>(c => c.OnBannerAdFail(e, new MunerisException("No banner ad available for " + zone)));
		}
	}
}

namespace Muneris.Membership
{
	public enum IdentityProvider { TinyId, Facebook, GooglePlus }

	public class Identity
	{
		public Identity(IdentityProvider provider, string id)
		{
			Provider = provider;
			Id = id;
		}

		public IdentityProvider Provider { get; private set; }
		public string Id { get; private set; }

		public override string ToString()
		{
			return Provider + ":" + Id;
		}
	}

	public class Member
	{
		public string MemberId { get; set; }
		public long Expiry { get; set; }

		public bool IsExpired()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds() > Expiry;
		}
	}

	public class MembershipException : MunerisException
	{
		public MembershipException(string message) : base(message) { }
	}

	public interface IMembershipCallback : IMunerisCallback
	{
		void OnMemberFind(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberCreate(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberExpire(Member member);
		void OnMemberLink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberUnlink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
	}

	// Members live on Muneris' server, which is not reachable; the current member is kept on the device.
	public static class Membership
	{
		static Member current;

		public static void Find(string memberId) { Fail((c, e) => c.OnMemberFind(null, null, null, e)); }
		public static void Find(Identity identity) { Fail((c, e) => c.OnMemberFind(null, null, null, e)); }
		public static void FindOrCreate(Identity identity) { Fail((c, e) => c.OnMemberCreate(null, null, null, e)); }
		public static void Create(Hashtable cargo) { Fail((c, e) => c.OnMemberCreate(null, null, cargo, e)); }
		public static void Link(Member member, Identity identity) { Fail((c, e) => c.OnMemberLink(member, null, null, e)); }
		public static void Unlink(Member member, Identity identity) { Fail((c, e) => c.OnMemberUnlink(member, null, null, e)); }
		public static void SetCurrentMember(Member member) { current = member; }
		public static void UnsetCurrentMember() { current = null; }
		public static Member GetCurrentMember() { return current; }

		static void Fail(Action<IMembershipCallback, MembershipException> answer)
		{
			Muneris.Notify<IMembershipCallback>(c => answer(c, new MembershipException("Membership not available")));
		}
	}
}

namespace Muneris.Facebook
{
	public enum HttpMethod { GET, POST, DELETE }

	public class FacebookApiException : MunerisException
	{
		public FacebookApiException(string message) : base(message) { }
	}

	public interface IFacebookSessionCallback : IMunerisCallback
	{
		void OnFacebookLogin();
		void OnFacebookLogout();
		void OnFacebookCancelLogin();
		void OnFacebookSessionFail(Exception e);
	}

	public interface IFacebookDialogCallback : IMunerisCallback
	{
		void OnFacebookDialogDialogResponse(Hashtable value, Hashtable cargo);
		void OnFacebookDialogFail(Exception e, Hashtable cargo);
		void OnFacebookDialogCancel(Hashtable cargo);
	}

	public interface IFacebookApiCallback : IMunerisCallback
	{
		void OnFacebookApiResponse(Hashtable graphObject, Hashtable cargo);
		void OnFacebookApiFail(FacebookApiException e, Hashtable cargo);
	}

	// Facebook is not available: every call answers with its failure.
	public static class Facebook
	{
		public static void LoginForRead(params string[] permissions)
		{
			Muneris.Notify<IFacebookSessionCallback>(c => c.OnFacebookSessionFail(new MunerisException("Facebook not available")));
		}

		public static void Logout()
		{
		}

		public static void ShowDialog(string dialog, Hashtable parameters, Hashtable cargo)
		{
			Muneris.Notify<IFacebookDialogCallback>(c => c.OnFacebookDialogFail(new MunerisException("Facebook not available"), cargo));
		}

		public static void ShowShareDialog(Hashtable parameters, Hashtable cargo)
		{
			ShowDialog("share", parameters, cargo);
		}

		public static void ExecuteApi(string path, Hashtable parameters, ArrayList permissions, HttpMethod method, Hashtable cargo)
		{
			Muneris.Notify<IFacebookApiCallback>(c => c.OnFacebookApiFail(new FacebookApiException("Facebook not available"), cargo));
		}

		public static void ExecuteUploadPhotoApi(string path, Hashtable parameters, Hashtable cargo)
		{
			ExecuteApi(path, parameters, null, HttpMethod.POST, cargo);
		}
	}
}

namespace Muneris.GooglePlus
{
	public class PlusOneButton : NativeUIView
	{
		public PlusOneButton(string objectId) : base(objectId) { }
	}

	public interface IGooglePlusSessionCallback : IMunerisCallback
	{
		void OnGooglePlusLogin();
		void OnGooglePlusLogout();
		void OnGooglePlusCancelLogin();
		void OnGooglePlusSessionFail(Exception e);
	}

	public interface IGooglePlusOneButtonCallback : IMunerisCallback
	{
		void OnGooglePlusOneButtonLoad(PlusOneButton plusOneButton);
		void OnGooglePlusOneButtonClick();
	}

	// Google+ is not available: no log-in, no +1 button.
	public static class GooglePlus
	{
		public static void Login()
		{
			Muneris.Notify<IGooglePlusSessionCallback>(c => c.OnGooglePlusSessionFail(new MunerisException("Google+ not available")));
		}

		public static void Logout(bool revoke)
		{
		}

		public static bool IsLoggedIn()
		{
			return false;
		}

		public static void LoadPlusOneButton(string url)
		{
			Debug.Log("[Muneris] Google+ not available: no +1 button for " + url);
		}
	}
}

namespace Muneris.AppState
{
	public class AppStateException : MunerisException
	{
		public AppStateException(string message) : base(message) { }
	}

	// Two versions of an owner's state met; the callback keeps one.
	public class AppStateConflict
	{
		public void Replace() { }
		public void Restore() { }
	}

	public interface IAppStateCallback : IMunerisCallback
	{
		void OnAppStateBackupComplete(string owner);
		void OnAppStateBackupFail(string owner, AppStateException e);
		void OnAppStateRestoreComplete(string owner);
		void OnAppStateRestoreFail(string owner, AppStateException e);
		void OnAppStateConflict(string owner, AppStateConflict appStateConflict);
	}

	// Named values per owner, kept on the device; the cloud backup is not available.
	public static class AppState
	{
		static readonly Dictionary<string, Dictionary<string, string>> owners = new Dictionary<string, Dictionary<string, string>>();

		static Dictionary<string, string> Of(string owner)
		{
			Dictionary<string, string> values;
			if (!owners.TryGetValue(owner, out values))
				owners[owner] = values = new Dictionary<string, string>();
			return values;
		}

		public static string Get(string owner, string name)
		{
			string value;
			if (!Of(owner).TryGetValue(name, out value))
				throw new AppStateException("No " + name + " in " + owner);
			return value;
		}

		public static void Set(string owner, string name, string value) { Of(owner)[name] = value; }
		public static bool ContainsName(string owner, string name) { return Of(owner).ContainsKey(name); }
		public static List<string> GetNames(string owner) { return new List<string>(Of(owner).Keys); }
		public static void Unset(string owner, string name) { Of(owner).Remove(name); }

		// the values stay in memory for the run
		public static void Save(string owner) { }

		public static void Backup(string owner)
		{
			Muneris.Notify<IAppStateCallback>(c => c.OnAppStateBackupFail(owner, new AppStateException("AppState backup not available")));
		}

		public static void Restore(string owner)
		{
			Muneris.Notify<IAppStateCallback>(c => c.OnAppStateRestoreFail(owner, new AppStateException("AppState restore not available")));
		}
	}
}

namespace Muneris.PushNotification
{
	public class PushMessage : Message
	{
		public PushMessage(string objectId, string source, Hashtable cargo, Attachment attachment) : base(objectId, source, cargo, attachment) { }
	}

	public class PushRegistrationException : MunerisException
	{
		public PushRegistrationException(string message) : base(message) { }
	}

	public interface IPushMessageCallback : IMunerisCallback
	{
		void OnPushMessageReceive(PushMessage pushMessage);
	}

	public interface IPushNotificationCallback : IMunerisCallback
	{
		void OnGooglePushRegister(string registrationId);
		void OnGooglePushUnregister(string registrationId);
		void OnGooglePushRegistrationFail(PushRegistrationException e);
		void OnPushRegister(string registrationId);
		void OnPushRegistrationFail(PushRegistrationException e);
	}

	// Push is not available: the device has no registration.
	public static class PushNotification
	{
		public static string GooglePushNotificationRegistrationId { get { return null; } }
		public static string ApplePushNotificationDeviceToken { get { return null; } }
	}
}

namespace Muneris.AppVersionCheck
{
	public class NewAppVersion
	{
		public NewAppVersion(string storeUrl)
		{
			StoreUrl = storeUrl;
		}

		public string StoreUrl { get; private set; }

		public void GoToAppStore()
		{
			Application.OpenURL(StoreUrl);
		}
	}

	public interface IAppVersionCheckCallback : IMunerisCallback
	{
		void OnNewVersionAvailable(NewAppVersion newAppVersion);
	}
}

namespace Muneris.CrashReport
{
	public interface ICrashReportCallback : IMunerisCallback
	{
		void OnPreviousCrashDetect();
	}
}
