/*
 * Receives Muneris takeover callbacks and logs when a takeover is shown, closed or fails; the
 * request start and end callbacks do nothing. Instance is created on first use, and Add marks it
 * as added and returns it for registration.
 */
using UnityEngine;
using Muneris;
using Muneris.Takeover;

// Muneris takeovers: the full-screen offers (offer wall) that app events open.
public class MunerisTakeoverCallback : IMunerisCallback, ITakeoverCallback
{
	private static MunerisTakeoverCallback instance;

	public static MunerisTakeoverCallback Instance
	{
		get
		{
			if (instance == null)
				instance = new MunerisTakeoverCallback();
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

	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
	{
	}

	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Takeover shown: " + takeoverEvent);
	}

	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
	{
		Debug.Log("Takeover closed: " + takeoverEvent);
	}

	public void OnTakeoverFail(TakeoverEvent takeoverEvent, MunerisException munerisException)
	{
		// Only the exception's message is logged, not the event.
		Debug.Log("Takeover failed: " + munerisException.Message);
	}

	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
	{
	}
}
