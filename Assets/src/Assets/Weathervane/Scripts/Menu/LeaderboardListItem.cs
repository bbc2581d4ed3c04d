/*
 * One leaderboard row. Awake loads textures for its Button and SilverLine children. Initialize
 * fills the name, rank and rating labels, while the match count and level are only stored in
 * public fields.
 */
using System;
using UnityEngine;
using GarbeRio.GameEngine.ResourceManagement;

public class LeaderboardListItem : MonoBehaviour
{
	public SpriteText PlayerNameSpriteText;
	public SpriteText PlayerRankSpriteText;
	public SpriteText PlayerPointsSpriteText;

	public int matches = 0;
	public int playerLevel = 0;
	
	public bool isLightVersion = false;
	
	void Awake()
	{
		var textureManager = TextureManager.Instance;
		
		// Expects children named Button and SilverLine.
		var button = transform.FindChild("Button");
		textureManager.LoadTextureForGameObject(button.gameObject as GameObject);
		
		var silverLine = transform.FindChild("SilverLine");
		textureManager.LoadTextureForGameObject(silverLine.gameObject as GameObject);
	}
		
	public void Initialize(int rank, string name, int points, int level, int matchAmount)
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
	public void SetRank(int rank)
	{
		// Example: rank 3 is shown as "3.".
		PlayerRankSpriteText.Text = rank + ".";
	}
	
	// rating of the player/deck
	public void SetRating(int rating)
	{
		// The rating follows an uppercased translated label and a space, so 1500 shows as that
		// label plus " 1500".
		PlayerPointsSpriteText.Text = Translations.GetString(1147).ToUpper() + " " + rating;
	}
	
	public void SetMatchAmount(int matchAmount)
	{
		// Stored only; no label shows this value.
		matches = matchAmount;
	}
	
	public void SetLevel(int level)
	{
		playerLevel = level;
	}
}
