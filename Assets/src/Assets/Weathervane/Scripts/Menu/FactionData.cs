/*
 * Holds one faction's hero id, translated name and description, faction value and highlight
 * position. The four-argument constructor sets everything except Position, which
 * DefaultDeckSelection fills in after placing the hero card.
 */
using UnityEngine;
using GarbeRio.GameEngine;

public class FactionData
{
	private int heroId;
	private string name;
	private string description;
	
	private Vector3 position;
	
	private GameConstants.Faction faction;

	
	public FactionData()
	{
	}
	
	
	public FactionData(int heroId, string name, string description, GameConstants.Faction faction)
	{
		this.heroId = heroId;
		this.name = name;
		this.description = description;
		this.faction = faction;
	}
	
	public int HeroId
	{
		get { return heroId; }
		set { heroId = value; }
	}

	public string Name
	{
		get { return name; }
		set { name = value; }
	}

	public string Description
	{
		get { return description; }
		set { description = value; }
	}
	
	public Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}
	
	public GameConstants.Faction Faction
	{
		get { return faction; }
		set { faction = value; }
	}
}
