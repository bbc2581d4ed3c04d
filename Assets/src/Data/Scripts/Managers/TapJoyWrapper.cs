/*
 * Reports an event only if SaveManager has no fired flag for that string, then sets the flag, so
 * repeat reports are skipped.
 */
using UnityEngine;
using Muneris;
using Muneris.Unity;

public class TapJoyWrapper : MonoBehaviour
{	
	public static bool IsTapJoySupportedOnThisPlatform()
	{
		return true;
	}
	
	public static void ReportTapJoyEvent(string eventString)
	{		
		if(!SaveManager.IsPPAFired(eventString))
		{
			AppEvent.AppEvents.Report(eventString);
			SaveManager.SetPPAFired(eventString);
		}		
	}
}
