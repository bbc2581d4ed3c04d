using UnityEngine;
using System.Collections.Generic;
using FullSerializer;
using Muneris.AppEvent;
using System.Collections;

public class EventReporter
{
	static Dictionary<string, string> playerData;

	// How many credits has one spent
	static Dictionary<string, int> influenceAmounts = new Dictionary<string, int> ()
	{  
		{"Freeloader",0},
		{"Small spender",501},
		{"Regular spender",3001},
		{"Big spender",8001},
		{"Whale",30001}
	};
	// How many online matches one has played
	static Dictionary<string, int> onlineMatchesPlayed = new Dictionary<string, int> ()
	{  
		{"Beginner",0},
		{"Regular",21},
		{"Advanced",201},
		{"Addict",501}
	};
	// How many friend matches one has played
	static Dictionary<string, int> friendMatchesPlayed = new Dictionary<string, int> ()
	{  
		{"Beginner",0},
		{"Regular",21},
		{"Advanced",201},
		{"Addict",501}
	};
	// The player's level currently
	static Dictionary<string, int> playerLevel = new Dictionary<string, int> ()
	{  
		{"Beginner",0},
		{"Regular",15},
		{"Advanced",40},
		{"Addict",80}
	};
	// The player's rating currently
	static Dictionary<string, int> playerRating = new Dictionary<string, int> ()
	{  
		{"Beginner",0},
		{"Skilled",1700},
		{"Advanced",2000},
		{"Professional",2500}
	};
	// How many credits one has earned from the offerwall
	static Dictionary<string, int> influenceFromOfferwall = new Dictionary<string, int> ()
	{  
		{"Minimal",0},
		{"Small",5},
		{"Normal",20},
		{"Large",50},
		{"Huge",100}
	};
	
	/// <summary>
	/// Maps a player data key to its bucket table. A key not listed here keeps "0" when set through
	/// the int overload.
	/// </summary>
	static Dictionary<string, Dictionary<string, int>> keyToAmount = new Dictionary<string, Dictionary<string, int>> ()
	{  
		{"InfluenceSpent",influenceAmounts},
		{"RankedMatches",onlineMatchesPlayed},
		{"FriendMatches",friendMatchesPlayed},
		{"InfluenceFromOfferwall",influenceFromOfferwall},
		{"PlayerRating",playerRating},
		{"PlayerLevel",playerLevel}
	};
	
	// Sets player data that will be included on every event when includePlayerData is set to true when invoking ReportEvent
	public static void SetPlayerData (string key, int value)
	{
		string amount = "0";
		// The raw number is never stored. Only its bucket label is, so events carry e.g. "Big
		// spender" instead of 9000.
		if (keyToAmount.ContainsKey (key)) {
			amount = amountToString (keyToAmount [key], value);
		}
		SetPlayerData (key, amount);
	}

	public static void SetPlayerData (string key, string value)
	{
		if (playerData == null) {
			playerData = new Dictionary<string, string> ();
		}
		if (playerData.ContainsKey (key)) {
			playerData [key] = value;
		} else {
		playerData.Add (key, value);
		}
	}
	/// <summary>
	/// Thresholds must be listed in ascending order. Returns the last label whose threshold is
	/// &lt;= value: for influenceAmounts, 3000 gives "Small spender" and 30001 gives "Whale". A
	/// value below the first threshold (any negative) returns null.
	/// </summary>
	private static string amountToString(Dictionary<string, int> amounts, int value)
	{
		string s = null;
		foreach(string key in amounts.Keys) {
			if (value < amounts[key]) {
				return s;
				}
			s = key;
		}
		return s;
	}

	private static void AddPlayerData (ref  Dictionary <string, string> dParams)
	{
		// Nothing has been set yet, so the event goes out without player data.
		if(playerData == null){
			return;
		}
		foreach (string key in playerData.Keys) {
			dParams.Add (key, playerData [key]);
		}
	}
	
	// Reports event to Muneris, or to Flurry when timed is set to true. Data added to playerData that you set with "SetPlayerData" will be
	// added automatically including this event if includePlayerData is set to true
	public  static void ReportEvent (string id, bool includePlayerData = true, bool timed = false, params string[] parameters)
	{
		
		Dictionary <string, string> dParams = new Dictionary <string, string> ();
		
		if (includePlayerData) {
			AddPlayerData(ref dParams);
		}
		
		// Parameters come in key/value pairs: keys at 0,2,4 etc., values right after them.
		for (int i = 0; i < parameters.Length; i=i+2) {
			// parameters must have even length, or parameters[i+1] throws. A key already added
			// from player data makes Add throw ArgumentException.
			dParams.Add(parameters[i],parameters[i+1]);
		}
		

		// Report to one of the Analytics systems to Muneris or Flurry
		if(!timed){
			AppEvents.Report (id, new Hashtable(dParams));
		}else{
			FlurryCrossplatform.logTimedEvent(id,dParams);
		}
	}
	/// <summary>
	/// Ends a timed event that was started with ReportEvent(timed: true) under the same id.
	/// </summary>
	public static void EndTimedEvent(string id) {
		FlurryCrossplatform.endTimedEvent(id);
	}
}
