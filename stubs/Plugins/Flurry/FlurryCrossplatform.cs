// Stand-in for the Flurry analytics plug-in: timed events are logged to the console.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryCrossplatform
{
	public static void logTimedEvent(string eventName, Dictionary<string, string> parameters)
	{
		string args = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
		Debug.Log("Flurry: timed event " + eventName + " started (" + args + ")");
	}

	public static void endTimedEvent(string eventName)
	{
		Debug.Log("Flurry: timed event " + eventName + " ended");
	}
}
