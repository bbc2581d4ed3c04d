/*
 * Receives the push-registration callbacks that Muneris sends for this device and only logs them:
 * registration ids, unregistration and failures, on both the Google path and the generic push
 * path. Instance is created on first use; Add marks it as added and returns it for registration.
 */
using UnityEngine;
using Muneris.PushNotification;

// Muneris push notifications through Google Cloud Messaging: the device's registration.
public class MunerisGooglePushCallback : IMunerisCallback, IPushNotificationCallback
{
	private static MunerisGooglePushCallback instance;

	public static MunerisGooglePushCallback Instance
	{
		get
		{
			if (instance == null)
				instance = new MunerisGooglePushCallback();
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

	public void OnGooglePushRegister(string registrationId)
	{
		Debug.Log("Registered for Google push: " + registrationId);
	}

	public void OnGooglePushUnregister(string registrationId)
	{
		Debug.Log("Unregistered from Google push: " + registrationId);
	}

	public void OnGooglePushRegistrationFail(PushRegistrationException e)
	{
		Debug.Log("Google push registration failed: " + e.Message);
	}

	/// <summary>
	/// The generic push callbacks log in the same way as the Google-specific ones.
	/// </summary>
	public void OnPushRegister(string registrationId)
	{
		Debug.Log("Registered for push: " + registrationId);
	}

	public void OnPushRegistrationFail(PushRegistrationException e)
	{
		Debug.Log("Push registration failed: " + e.Message);
	}
}
