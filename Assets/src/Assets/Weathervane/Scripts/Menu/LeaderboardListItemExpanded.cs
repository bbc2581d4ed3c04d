/*
 * The expanded leaderboard row. On Awake it loads textures for its Button and SilverLine children.
 * It shows the rank, name and rating strings exactly as given. The match count and level are
 * formatted into their labels through uppercased translated format strings.
 */
using System;
using UnityEngine;
using GarbeRio.GameEngine.ResourceManagement;

public class LeaderboardListItemExpanded : MonoBehaviour
{
	public SpriteText PlayerNameSpriteText;
	public SpriteText PlayerRankSpriteText;
	public SpriteText PlayerPointsSpriteText;
	public SpriteText PlayerLevelSpriteText;
	public SpriteText PlayerMatchesSpriteText;
	
	private int matches = 0;
	private int playerLevel = 0;
	
	public bool isLightVersion = false;
	
	void Awake()
	{
		var textureManager = TextureManager.Instance;
		
		var button = transform.FindChild("Button");
		textureManager.LoadTextureForGameObject(button.gameObject as GameObject);
		
		var silverLine = transform.FindChild("SilverLine");
		textureManager.LoadTextureForGameObject(silverLine.gameObject as GameObject);
	}
	
	/// <summary>
	/// Rank and rating arrive as finished strings, so any formatting of them is up to the caller.
	/// </summary>
	public void Initialize(string rank, string name, string points, int level, int matchAmount)
	{
		SetRank(rank);
		SetPlayerName(name);
		SetRating(points);
		SetMatchAmount(matchAmount);
		SetLevel(level);
	}
	
	// name of player
	public void SetPlayerName(string name)
	{
		PlayerNameSpriteText.Text = name;
	}
	
	// rank of the player/deck
	public void SetRank(string rank)
	{
		PlayerRankSpriteText.Text = rank;
	}
	
	// rating of the player/deck
	public void SetRating(string rating)
	{
		PlayerPointsSpriteText.Text = rating;
	}
	
	public void SetMatchAmount(int matchAmount)
	{
		matches = matchAmount;
		// The translated text is uppercased before formatting, so its placeholder still receives
		// the number, for example 12 matches.
		PlayerMatchesSpriteText.Text = string.Format(Translations.GetString(1644).ToUpper(), matches);
	}
	
	public void SetLevel(int level)
	{
		playerLevel = level;
		// Same pattern as the match count, filled with the level number.
		PlayerLevelSpriteText.Text = string.Format(Translations.GetString(1381).ToUpper(), playerLevel);
	}
}
