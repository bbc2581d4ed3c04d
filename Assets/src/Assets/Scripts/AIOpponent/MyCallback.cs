/*
 * Implements the Muneris SDK callback interfaces for app launch, membership, tiny ids, virtual
 * store, banner ads, push, Google Plus, Facebook, crash reports, app state, takeovers and
 * messages, and reports each callback through the colored Output sink via the private Log helper.
 * Most handlers only log. A few also keep state: the member from find, create or expire, the
 * banner ad view and +1 button now on screen, a new app version, and the policy used when app
 * state conflicts. Output must be set before any callback arrives, because every handler writes
 * through it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using System.Reflection;

using Muneris;
using Muneris.PushNotification;
using Muneris.CrashReport;
using Muneris.AppVersionCheck;
using Muneris.VirtualStore;
using Muneris.BannerAd;
using Muneris.GooglePlus;
using Muneris.Facebook;
using Muneris.AppState;
using Muneris.Takeover;
using Muneris.AppEvent;
using Muneris.Membership;
using Muneris.TinyId;

	// All the callback implementation that you need for Muneris initialization
public class MyCallback: IMunerisCallback
    ,IPurchaseStatusCallback
    ,IFacebookSessionCallback
    ,IFacebookDialogCallback
    ,IFacebookApiCallback
    ,ITakeoverCallback
    ,IAppEventCallback
    ,IProductMessageCallback
    ,IAppStateCallback
    ,ITextMessageCallback
    ,IUntypedMessagecallback
    ,IPushMessageCallback
    ,IPushNotificationCallback
    ,ICrashReportCallback
    ,IAppVersionCheckCallback
    ,IBannerAdCallback
    ,IVirtualStoreCallback
    ,ISubscriptionStatusCallback
    ,IAppLaunchCallback
    ,IUnauthorizedAccessCallback
    ,IMembershipCallback
    ,ITinyIdCallback
    ,IGooglePlusSessionCallback
    ,IGooglePlusOneButtonCallback
{
    // public facing
    public MyCallback(IColorizedOutput output)
    {
        // Log dereferences Output in every handler, so a null sink here would make each callback
        // throw a NullReferenceException.
        Output = output;
        // Restore is the starting policy. OnAppStateConflict reads this property on each conflict,
        // so a later assignment through the setter takes effect on the next conflict.
        ConflictResolution = AppStateConflictResolution.Restore;
    }

    // public facing
    public IColorizedOutput Output {get;set;}

    /// <summary>
    /// Selects the branch in OnAppStateConflict: Replace calls Replace on the conflict object, and
    /// Restore calls Restore.
    /// </summary>
    public enum AppStateConflictResolution{
       Replace,
       Restore
    }
    
    /// <summary>
    /// Holds the member last passed to OnMemberFind, OnMemberCreate or OnMemberExpire. The link and
    /// unlink callbacks log but leave it unchanged. A find or create that reports an exception with
    /// a null member sets it to null.
    /// </summary>
    public Member member {get;set;}

    public AppStateConflictResolution ConflictResolution {get;set;}

    /// <summary>
    /// The banner this class is showing. OnBannerAdLoad removes it before it shows a replacement,
    /// so this class keeps at most one banner on screen.
    /// </summary>
    public BannerAdView BannerAdView {get;set;}

	/// <summary>
	/// The +1 button this class is showing. OnGooglePlusOneButtonLoad removes it before it shows a
	/// new one, centred.
	/// </summary>
	public PlusOneButton PlusOneButton {get;set;}

	/// <summary>
	/// Set by OnNewVersionAvailable and not read anywhere in this class; it is held for other code
	/// to read.
	/// </summary>
	public NewAppVersion NewAppVersion {get;set;}


	/// <summary>
	/// The three launch values go into one formatted string, so Log prints a single String
	/// parameter.
	/// </summary>
	public void OnAppLaunch (long lastLaunchTime, int totalLaunches, bool newDay){
		// GetCurrentMethod is evaluated inside each handler, so Log receives that handler's
		// MethodBase and prints its name, here OnAppLaunch.
		Log("green",MethodInfo.GetCurrentMethod(),string.Format("Last Launch timeStamp {0}, Total Launches {1}, isNewDay {2}",lastLaunchTime,totalLaunches,newDay));
	}

	public void OnAccessDeny (){
		Log("green",MethodInfo.GetCurrentMethod());
	}
	
   
	/// <summary>
	/// Both tiny id callbacks pass the id and the exception to Log. Either may be null, and Log
	/// prints a null as the text "null".
	/// </summary>
	public void OnTinyIdCreate(string tinyId,TinyIdException exception){
		Log("white",MethodInfo.GetCurrentMethod(),tinyId,exception);
	}
	
	 
	public void OnTinyIdFind(string tinyId,TinyIdException exception){
		Log("white",MethodInfo.GetCurrentMethod(),tinyId,exception);
	}
	
	
		/*
	 * on member callback
	 */
	public void OnMemberFind (Member member,List<Identity> identities,Hashtable cargo,MembershipException exception){
		// The member is stored before logging, even when an exception came back with it.
		this.member = member;
		// Each part of the message falls back to "null", so the string builds even after a failed
		// lookup. Identities are joined with commas, each through its ToString.
		Log("olive",MethodInfo.GetCurrentMethod(),string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",member == null ? "null" : member.MemberId,identities ==null? "null" : string.Join(",",identities.Select(id => id.ToString()).ToArray()),exception == null? "null" : exception.Message,cargo==null? "null" : cargo.ToString()));
	}
	
	/*
	 * member create callback
	 */
	public void OnMemberCreate (Member member,List<Identity> identities,Hashtable cargo,MembershipException exception){
		this.member = member;
		Log("olive",MethodInfo.GetCurrentMethod(),string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",member == null ? "null" : member.MemberId,identities ==null? "null" : string.Join(",",identities.Select(id => id.ToString()).ToArray()),exception == null? "null" : exception.Message,cargo==null? "null" : cargo.ToString()));
	}
	
	 /*
	 * on member expire, usually happens when the identities associatied with the member expired due to inactivity (no app start etc). 
	 */
	public void OnMemberExpire (Member member){
		// Replaces the stored member with the expired one, so member still refers to an object
		// after expiry.
		this.member = member;
		Log("olive",MethodInfo.GetCurrentMethod(),string.Format("Member:{0}",member.MemberId));
	}
	
	/*
	 * callback from onMunerisMemberLink.
	 */
	public void OnMemberLink (Member member,List<Identity> identities,Hashtable cargo,MembershipException exception){
		// Logs only; member is not updated on link.
		Log("olive",MethodInfo.GetCurrentMethod(),string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",member == null ? "null" : member.MemberId,identities ==null? "null" : string.Join(",",identities.Select(id => id.ToString()).ToArray()),exception == null? "null" : exception.Message,cargo==null? "null" : cargo.ToString()));
	}
	
	 /*
	 * id unlink success callback
	 */
	public void OnMemberUnlink (Member member,List<Identity> identities,Hashtable cargo,MembershipException exception){
		/// this member object represents the newly created blank member
		Log("olive",MethodInfo.GetCurrentMethod(),string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",member == null ? "null" : member.MemberId,identities ==null? "null" : string.Join(",",identities.Select(id => id.ToString()).ToArray()),exception == null? "null" : exception.Message,cargo==null? "null" : cargo.ToString()));
	}


	
    /// <summary>
    /// ToArray produces a ProductPackage array, which is passed as Log's params array itself, so
    /// each package is printed as its own parameter entry and not as one list.
    /// </summary>
    public void OnSubscriptionCheckComplete(List<ProductPackage> productPackages){
        Log("yellow",MethodInfo.GetCurrentMethod(),productPackages.ToArray());
    }
    
    public void onSubscriptionCheckFail(VirtualStoreException e){
        Log("yellow",MethodInfo.GetCurrentMethod(),e);
    }
    
    /// <summary>
    /// The list is spread the same way, with one Log entry per package.
    /// </summary>
    public void OnProductPackagesQueryComplete(List<ProductPackage> productPackages){  
         Log("yellow",MethodInfo.GetCurrentMethod(),productPackages.ToArray());
    }
    
    public void OnProductPackagesQueryFail (VirtualStoreException e){ 
        Log("yellow",MethodInfo.GetCurrentMethod(),e);
    }
    
    /// <summary>
    /// The products are spread into separate Log entries, as with the package lists.
    /// </summary>
    public void OnProductsQueryComplete(List<Product> products){  
        Log("yellow",MethodInfo.GetCurrentMethod(),products.ToArray());
    }
    
    public void OnProductsQueryFail (VirtualStoreException e){ 
            Log("yellow",MethodInfo.GetCurrentMethod(),e);
    }
    
 
	public void OnBannerAdInit(BannerAdEvent bannerAdEvent){
		Log("brown",MethodInfo.GetCurrentMethod(),bannerAdEvent);
	}

	/// <summary>
	/// Logs first, then swaps the banner that is on screen for the loaded one.
	/// </summary>
	public void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse){
		Log("brown",MethodInfo.GetCurrentMethod(),bannerAdEvent,bannerAdResponse);
		
        // Removes the earlier banner so that a second load does not leave two views showing.
        if (BannerAdView != null){
            BannerAdView.Remove();
        }
        // The new view comes from the response and is shown at top center.
        BannerAdView = bannerAdResponse.BannerAdView;
        BannerAdView.Show(Muneris.NativeUIView.UIPosition.TopCenter);
		
	}

	public void OnBannerAdDismiss(BannerAdEvent bannerAdEvent){
		Log("brown",MethodInfo.GetCurrentMethod(),bannerAdEvent);
	}

	public void OnBannerAdFail(BannerAdEvent bannerAdEvent, MunerisException e){
		Log("brown",MethodInfo.GetCurrentMethod(),bannerAdEvent,e);
	}
	    
	
	/// <summary>
	/// Only the method name is logged; the version object is kept in NewAppVersion.
	/// </summary>
	public void OnNewVersionAvailable(NewAppVersion newAppVersion){
		Log("red",MethodInfo.GetCurrentMethod());
        NewAppVersion = newAppVersion;  
	}
	    
	
	public void OnPushMessageReceive(PushMessage pushMessage){
		Log("yellow",MethodInfo.GetCurrentMethod(),pushMessage);
	}
	
	public void OnUntypedMessageReceive (Muneris.Message message){
		Log("olive",MethodInfo.GetCurrentMethod(),message);
	}
	
	public void OnTextMessageReceive(TextMessage textMessage){
		Log("olive",MethodInfo.GetCurrentMethod(),textMessage);
	}
	
	/// <summary>
	/// Google push registration, unregistration and failure each log the id or the exception in
	/// white, in the same way as the generic push callbacks below.
	/// </summary>
	public void OnGooglePushRegister(string registrationId)
	{
		Log("white",MethodInfo.GetCurrentMethod(),registrationId);
	}
	
	public void OnGooglePushUnregister(string registrationId)
	{
		Log("white",MethodInfo.GetCurrentMethod(),registrationId);
	}
	
	public void OnGooglePushRegistrationFail(PushRegistrationException e)
	{
		Log("white",MethodInfo.GetCurrentMethod(),e);
	}
	
	
	public void OnPushRegister(string registrationId)
	{
		Log("white",MethodInfo.GetCurrentMethod(),registrationId);
	}
	
	public void OnPushRegistrationFail(PushRegistrationException e)
	{
		Log("white",MethodInfo.GetCurrentMethod(),e);
	}
    
 
	public void OnGooglePlusLogin()
	{
		Log("brown",MethodInfo.GetCurrentMethod());
	}
	
	public void OnGooglePlusLogout()
	{
		Log("brown",MethodInfo.GetCurrentMethod());
	}
	
	public void OnGooglePlusCancelLogin()
	{
		Log("brown",MethodInfo.GetCurrentMethod());
	}
	
	public void OnGooglePlusSessionFail(Exception e)
	{
		Log("brown",MethodInfo.GetCurrentMethod(),e);
	}
	
	public void OnGooglePlusOneButtonLoad(PlusOneButton plusOneButton)
	{
		// Removes any earlier button before the assignment below drops the reference to it.
		if (PlusOneButton != null){
            PlusOneButton.Remove();
        }
		PlusOneButton = plusOneButton;
        PlusOneButton.Show(Muneris.NativeUIView.UIPosition.Center);
		
		Log("brown",MethodInfo.GetCurrentMethod());
	}
	
	public void OnGooglePlusOneButtonClick()
	{
		Log("brown",MethodInfo.GetCurrentMethod());
	}
    
 
	public void OnPreviousCrashDetect()
	{
		Log("yellow",MethodInfo.GetCurrentMethod());
	}
    
 
	/// <summary>
	/// The app state backup and restore callbacks log the owner string in white.
	/// </summary>
	public void OnAppStateBackupComplete(string owner){
		Log("white",MethodInfo.GetCurrentMethod(),owner);
	}
	
	public void OnAppStateBackupFail (string owner, AppStateException e)
	{
		Log("white",MethodInfo.GetCurrentMethod(),owner);
	}
	
	public void OnAppStateRestoreComplete(string owner){
		Log("white",MethodInfo.GetCurrentMethod(),owner);
	}
	
	public void OnAppStateRestoreFail (string owner, AppStateException e)
	{
		Log("white",MethodInfo.GetCurrentMethod(),owner,e);
	}
	
	
	/// <summary>
	/// Logs the conflict, then resolves it with the ConflictResolution that is current at that
	/// moment.
	/// </summary>
	public void OnAppStateConflict (string owner, AppStateConflict appStateConflict)
	{
		
		Log("white",MethodInfo.GetCurrentMethod(),owner,appStateConflict);
		
		switch(ConflictResolution){
		case AppStateConflictResolution.Replace:
			appStateConflict.Replace();
			break;
		// default shares the Restore branch, so any value other than Replace, such as an integer
		// cast into the enum, restores.
		case AppStateConflictResolution.Restore:
		default:
			appStateConflict.Restore();
			break;
		}
		
	}
	
	// App Events
	
	
	/*
	 * On product message receive
	 */
	public void OnProductMessageReceive(ProductMessage productMessage){
		Log("green",MethodInfo.GetCurrentMethod(),productMessage);
	}
	

	/// <summary>
	/// Generic app events: Log prints the args Hashtable as JSON.
	/// </summary>
	public void OnEvent(string eventName, Hashtable args){
		Log("green",MethodInfo.GetCurrentMethod(),eventName,args);
	}

	// virtual store related callback
	public void OnPurchaseComplete(ProductPackage productPackage){
		Log("green",MethodInfo.GetCurrentMethod(),productPackage);
	}

	public void OnPurchaseFail(ProductPackage productPackage, VirtualStoreException e){
		Log("green",MethodInfo.GetCurrentMethod(),productPackage,e);
	}

	public void OnPurchaseCancel(ProductPackage productPackage){
		Log("green",MethodInfo.GetCurrentMethod(),productPackage);
	}

	/// <summary>
	/// The restored packages arrive as an untyped ArrayList.
	/// </summary>
	public void OnPurchaseRestoreComplete(ArrayList productPackages){
		// Copying into a typed list allows LINQ formatting. The foreach casts each element to
		// ProductPackage, so any other element type throws InvalidCastException.
		List<ProductPackage> packages = new List<ProductPackage>();
        foreach (ProductPackage pp in productPackages){
            packages.Add(pp);
        }
        
        // The packages are joined by newlines into one string, so Log shows a single parameter
        // whose value spans several lines.
        Log("green",MethodInfo.GetCurrentMethod(),string.Format("ProductPackages = {0}",string.Join("\n",packages.Select(p=>p.ToString()).ToArray())));
	}

	public void OnPurchaseRestoreFail(VirtualStoreException e){
		Log("green",MethodInfo.GetCurrentMethod(),e);
	}
	
	
	/*
	 * on Facebook login
	 */
	public void OnFacebookLogin()
	{
		Log("white",MethodInfo.GetCurrentMethod());
	}
	
	/*
	 * on Facebook logout
	 */
	public void OnFacebookLogout()
	{
		Log("white",MethodInfo.GetCurrentMethod());
	}
	
	/*
	 * on Facebook session cancel login
	 */
	public void OnFacebookCancelLogin()
	{
		Log("white",MethodInfo.GetCurrentMethod());
	}
	
	/*
	 * on Facebook session fail
	 */
	public void OnFacebookSessionFail(Exception e)
	{
		Log("white",MethodInfo.GetCurrentMethod(),e);
	}
	
	/*
	 * on facebook dialog
	 */
	public void OnFacebookDialogDialogResponse(Hashtable value, Hashtable cargo)
	{
		// The dialog callbacks log in green and the API callbacks below in yellow. Log prints
		// their cargo and value Hashtables as JSON.
		Log("green",MethodInfo.GetCurrentMethod(),value,cargo);
	}
	
	/*
	 * on facebook dialog fail
	 */
	public void OnFacebookDialogFail(Exception e, Hashtable cargo)
	{
		Log("green",MethodInfo.GetCurrentMethod(),cargo);
	}
	
	/*
	 * on facebook dialog cancel
	 */
	public void OnFacebookDialogCancel(Hashtable cargo)
	{
		Log("green",MethodInfo.GetCurrentMethod(),cargo);
	}
	
	/*
	 * on facebook api response
	 */
	public void OnFacebookApiResponse(Hashtable graphObject, Hashtable cargo){
		Log("yellow",MethodInfo.GetCurrentMethod(),graphObject,cargo);
	}
	
	/*
	 * on facebook api fail
	 */
	public void OnFacebookApiFail (FacebookApiException e, Hashtable cargo){
		Log("yellow",MethodInfo.GetCurrentMethod(),e,cargo);
	}
	
	
	
	// Takeover callback
	
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent){
		// Each takeover callback, from request start to request end, logs its event object in red.
		Log("red",MethodInfo.GetCurrentMethod(),takeoverEvent);
	}

	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent){
		Log("red",MethodInfo.GetCurrentMethod(),takeoverEvent);
	}

	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent){
		Log("red",MethodInfo.GetCurrentMethod(),takeoverEvent);
	}

	public void OnTakeoverFail(TakeoverEvent takeoverEvent, MunerisException munerisException){
		Log("red",MethodInfo.GetCurrentMethod(),takeoverEvent,munerisException);
	}

	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent){
		Log("red",MethodInfo.GetCurrentMethod(),takeoverEvent);
	}
	
	/// <summary>
	/// Turns each parameter into "paramType:&lt;type name&gt; value:&lt;text&gt;" and joins them
	/// with newlines. A Hashtable's text comes from its toJson extension, any other value uses
	/// ToString, and null becomes "null". Example: Log("white", m, "abc", null) gives the parameter
	/// text "paramType:String value:abc" followed by a line "null".
	/// </summary>
	private void Log(string color,MethodBase method,params object[] parameters){
		var param=string.Join("\n",parameters.Select(p => p == null ? "null" : string.Format("paramType:{0} value:{1}",p.GetType().Name,p is Hashtable? ((Hashtable)p).toJson(): p.ToString())).ToArray());
		// Frames the method name and the parameter text between asterisk lines, tagged
		// [MyCallback], and hands the block to Output with the caller's color.
		Output.print(string.Format("*************\n [MyCallback] \n method:{0} \n parameters:{1} \n*************",method.Name,param),color);
	}

	/// <summary>
	/// The sink for colored log lines. print receives the text and one of the color names listed
	/// below; this class uses green, white, olive, yellow, brown and red.
	/// </summary>
	public interface IColorizedOutput{
		/*
		 * color should be 
		 * * black
		 * * blue
		 * * brown
		 * * cyan
		 * * darkblue
		 * * fuchsia
		 * * green
		 * * grey
		 * * lightblue
		 * * lime
		 * * magenta
		 * * maroon
		 * * navy
		 * * olive
		 * * orange
		 * * purple
		 * * red
		 * * silver
		 * * teal
		 * * white
		 * * yellow
		 */
		void print(string text,string color);
	}
}
