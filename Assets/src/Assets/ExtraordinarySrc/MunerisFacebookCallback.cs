/*
 * Drives a Facebook log-in through Muneris that reports the user's id and e-mail, and opens feed
 * posts. LogIn stores the caller's callback and read permissions in static fields, then starts the
 * log-in. An opened session triggers a /me request for id and email with those permissions. The
 * response, or any cancel or failure, ends in LogInEnded, which hands the result or two nulls to
 * the stored callback. Posting opens a feed dialog whose outcome is only logged.
 */
using UnityEngine;
using System;
using System.Collections;
using Muneris.Facebook;
using Wondermarket;

// Facebook through Muneris: log-in (the user's Facebook id and e-mail) and posts to the user's feed.
public class MunerisFacebookCallback : IMunerisCallback, IFacebookSessionCallback, IFacebookApiCallback, IFacebookDialogCallback
{
	private static MunerisFacebookCallback instance;

	// who waits for the log-in: gets the Facebook id and e-mail, or nulls when it failed
	private static Action<string, string> loggedIn;
	private static ArrayList permissions = new ArrayList();

	public static MunerisFacebookCallback Instance
	{
		get
		{
			if (instance == null)
				instance = new MunerisFacebookCallback();
			return instance;
		}
	}

	public bool Added { get; private set; }

	// the instance, to be added to Muneris once
	public IMunerisCallback Add()
	{
		Added = true;
		return this;
	}

	public static void LogIn(string[] readPermissions, Action<string, string> done)
	{
		// A LogIn made while another is pending replaces the earlier callback, and that caller
		// then hears nothing.
		loggedIn = done;
		// Kept so that the /me request made after the session opens carries the same permissions.
		permissions = new ArrayList(readPermissions);
		Facebook.LoginForRead(readPermissions);
	}

	public static void PostToFacebook(string title, string text)
	{
		Hashtable parameters = new Hashtable();
		parameters["name"] = title;
		parameters["description"] = text;
		Facebook.ShowDialog("feed", parameters, new Hashtable());
	}

	private static void LogInEnded(string facebookId, string email)
	{
		Action<string, string> done = loggedIn;
		// Cleared before the call, so each LogIn is answered at most once and a later response
		// finds no callback.
		loggedIn = null;
		if (done != null)
			done(facebookId, email);
	}

	public void OnFacebookLogin()
	{
		Hashtable parameters = new Hashtable();
		parameters["fields"] = "id,email";
		// Only id and email are asked for; the answer arrives in OnFacebookApiResponse or
		// OnFacebookApiFail.
		Facebook.ExecuteApi("/me", parameters, permissions, HttpMethod.GET, null);
	}

	public void OnFacebookLogout()
	{
		Debug.Log("Logged out of Facebook");
	}

	public void OnFacebookCancelLogin()
	{
		Debug.Log("Facebook log-in cancelled");
		LogInEnded(null, null);
	}

	public void OnFacebookSessionFail(Exception e)
	{
		Debug.Log("Facebook log-in failed: " + e.Message);
		LogInEnded(null, null);
	}

	public void OnFacebookApiResponse(Hashtable graphObject, Hashtable cargo)
	{
		LogInEnded(graphObject.OptString("id", null), graphObject.OptString("email", null));
	}

	public void OnFacebookApiFail(FacebookApiException e, Hashtable cargo)
	{
		Debug.Log("Facebook request failed: " + e.Message);
		LogInEnded(null, null);
	}

	public void OnFacebookDialogDialogResponse(Hashtable value, Hashtable cargo)
	{
		Debug.Log("Posted to Facebook");
	}

	public void OnFacebookDialogFail(Exception e, Hashtable cargo)
	{
		Debug.Log("Facebook post failed: " + e.Message);
	}

	public void OnFacebookDialogCancel(Hashtable cargo)
	{
		Debug.Log("Facebook post cancelled");
	}
}
