/*
 * These static fields are shared by every scene: log-in replies fill the account fields, which the
 * menus then read. IsLoggedIn counts either a server session or offline play. TranslationFromError
 * puts a server error text into the player's language by matching its start against a fixed table.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.Extraordinaries.Server;

// The static state of the running game: the account, the player and the session's flags.
public static class MainSupport
{
	public static string levelToLoad;

	// account (set by log-in and account changes)
	public static string accountName;
	public static string playerNick;
	public static string accountPasswordHash;
	public static string facebook_id;
	public static string referralCode;
	public static bool referrerSet;
	public static int playerRating;
	public static int playerRank;
	public static int RankedMatches;
	public static int FriendMatches;
	public static int InfluenceSpent;
	public static bool defaultDeckChosen;
	public static bool boosterChosen;
	public static InitPlayerData MyData;

	// the current match
	public static int opponentLevel;

	// popups already shown in this session
	public static bool offlinePopupShown;
	public static bool emailPopupShown;
	public static bool registerPopupShown;

	public static bool canMakePayments = true;
	public static GameState gameState;

	public static string AccountName
	{
		get { return accountName; }
	}

	public static string PlayerNick
	{
		get { return playerNick; }
	}

	public static bool IsIphone5
	{
		// This is true when the longer screen side is 1136 pixels, in either orientation.
		get { return Mathf.Max(Screen.width, Screen.height) == 1136; }
	}

	public static bool CameraPixelPerfect
	{
		// The value is read and written through SaveManager; nothing is kept here.
		get { return SaveManager.GetCameraPixelPerfect(); }
		set { SaveManager.SetCameraPixelPerfect(value); }
	}

	public static bool HasInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Past the log-in: a session with the server, or the offline mode.
	public static bool IsLoggedIn()
	{
		// A SessionId of -1 means no session.
		return ConnectionManager.SessionId != -1 || SinglePlayerGame.offlineGame;
	}

	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	// Server errors that the game words itself (by their start); any other is shown as the server wrote it.
	static readonly KeyValuePair<string, int>[] serverErrors = {
		new KeyValuePair<string, int>("Username already in use", (int)FLOW_TXT.UBER_ERROR_4),
		new KeyValuePair<string, int>("Username too short", (int)FLOW_TXT.DECK_NAME_SHORT),
		new KeyValuePair<string, int>("Username too long", (int)FLOW_TXT.ErrorReason_16),
		new KeyValuePair<string, int>("Invalid characters", (int)FLOW_TXT.ErrorReason_26),
		new KeyValuePair<string, int>("Email address is already in use", (int)FLOW_TXT.AccountMenu_ErrorEmailInUse),
		new KeyValuePair<string, int>("Invalid email", (int)FLOW_TXT.AccountMenu_ErrorInvalidEmail),
		new KeyValuePair<string, int>("Wrong password", (int)Translations.TranslationKey.WRONG_PASSWORD),
		new KeyValuePair<string, int>("User not found", (int)Translations.TranslationKey.WRONG_PASSWORD),
		new KeyValuePair<string, int>("Invalid referral code", (int)Translations.TranslationKey.INVALID_REFERRER_CODE),
		new KeyValuePair<string, int>("Invalid game code", (int)Translations.TranslationKey.UI_INVALID_GAME_CODE)
	};

	public static string TranslationFromError(string error)
	{
		// A null or empty error gives the generic unknown-error text.
		if (string.IsNullOrEmpty(error))
			return Translations.GetString("UNKNOWN_ERROR_NOTIFICATION");
		// A failed connection and a time-out share one message.
		if (error == ConnectionManager.ConnectionFailedError || error == "timed out")
			return Translations.GetString("UI_ERROR_CONNECT_SERVER");
		// The first entry whose text starts the error wins, in table order, so "Username too short
		// (3)" matches the second entry. "Wrong password" and "User not found" give the same text.
		foreach (KeyValuePair<string, int> e in serverErrors)
		{
			if (error.StartsWith(e.Key))
				return Translations.GetString(e.Value);
		}
		// Errors outside the table are shown untranslated.
		return error;
	}
}
