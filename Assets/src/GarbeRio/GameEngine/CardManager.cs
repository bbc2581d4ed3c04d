/*
 * Loads card definitions from an XML file into static lookup tables keyed by integer id, then
 * hands out either the shared table entries or clones of them. Loading scans the file three times.
 * The first ReadClasses pass creates each object by id. The second pass links objects to each
 * other by id. CombineCardSubclasses then copies the common card fields into the creature, spell
 * and hero objects. Those objects are gathered into cardTable, map layouts go to NodeGrid, and an
 * elite clone is added for every non-elite class. Initialize must run before GetReferenceCard or
 * GetCopyOfCard. The query, elite-mapping and hard-coded deck methods all read the tables it
 * fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace GarbeRio.GameEngine
{

public class CardManager
{
	private CardManager() { } // Never create instance
	
	/// <summary>
	/// Set by Initialize only after a load completes; GetReferenceCard and GetCopyOfCard throw
	/// while it is false.
	/// </summary>
	static bool initialized;
	/// <summary>
	/// Filled by GatherResultsToCardTable with every creature, spell and hero, then by
	/// CreateEliteVersions with one clone per non-elite class; all card queries below read only
	/// this table.
	/// </summary>
	static Dictionary<int, Card> cardTable = new Dictionary<int, Card>(); // cardclass pairs to copiable Card objects. Do not change the object state of any of these.
	/// <summary>
	/// Staging table from ReadCard: each entry is a throwaway Spell holding the common card fields
	/// until ReadCardConnections copies them into the matching subclass object; elite ids are
	/// removed from it there.
	/// </summary>
	static Dictionary<int, Card> cards = new Dictionary<int, Card>(); //       card_id pairs to Card objects. Do not change the object state of any of these.
	/// <summary>
	/// Subclass objects keyed by card class, created in the first pass and completed by
	/// ReadCardConnections before being gathered into cardTable.
	/// </summary>
	static Dictionary<int, Creature> creatures = new Dictionary<int, Creature>();
	static Dictionary<int, Hero> heros = new Dictionary<int, Hero>();
	static Dictionary<int, Spell> spells = new Dictionary<int, Spell>();

	/// <summary>
	/// Keyed by ability id; for hardcoded abilities the stored object is the HardcodedAbilities
	/// instance, not the placeholder the XML was parsed into.
	/// </summary>
	static Dictionary<int, Ability> abilities = new Dictionary<int, Ability>();
	/// <summary>
	/// Effects keyed by their XML id; after the second pass, abilities and node effects hold these
	/// same instances, so one effect id used by several abilities means one shared object.
	/// </summary>
	static Dictionary<int, CreatureEffect> creatureEffects = new Dictionary<int, CreatureEffect>();
	static Dictionary<int, PlayerEffect> playerEffects = new Dictionary<int, PlayerEffect>();
	static Dictionary<int, NodeEffect> nodeEffects = new Dictionary<int, NodeEffect>();
	/// <summary>
	/// Map id to the raw Definition text, handed to NodeGrid.SetLayouts once every class has been
	/// read.
	/// </summary>
	static Dictionary<int, string> maps = new Dictionary<int, string>();
	
	/// <summary>
	/// Filled together by ReadCard from EliteVersionOf_idCard, so the two maps stay inverse: elite
	/// 120 of normal 20 gives eliteToNormal[120] = 20 and normalToElite[20] = 120.
	/// </summary>
	static Dictionary<int, int> eliteToNormal = new Dictionary<int, int>();
	static Dictionary<int, int> normalToElite = new Dictionary<int, int>();


	/// <summary>
	/// Every table is cleared first so a second call rebuilds from scratch instead of failing on
	/// duplicate keys in Dictionary.Add.
	/// </summary>
	public static void Initialize(string xmlFile)
	{
		cards.Clear();
		
		creatures.Clear();
		heros.Clear();
		spells.Clear();
		
		abilities.Clear();
		creatureEffects.Clear();
		nodeEffects.Clear();
		playerEffects.Clear();
		maps.Clear();

		cardTable.Clear();
		
		eliteToNormal.Clear();
		normalToElite.Clear();
		
		
		ReadCardsFromXML(xmlFile);

		// Reached only if ReadCardsFromXML returns; an exception during a first load leaves the
		// lookups guarded.
		initialized = true;
	}
	
	/// <summary>
	/// The order matters. The first pass creates all objects so the second can link them wherever
	/// elements sit in the file. The combine step reads passive abilities attached in the second
	/// pass. Gathering must come before elite creation, which clones from cardTable. Calling this
	/// directly, without Initialize, adds to tables that may still hold earlier data, so repeated
	/// ids throw.
	/// </summary>
	public static void ReadCardsFromXML(string xmlFile)
	{
		ReadClasses(xmlFile, true);
		ReadClasses(xmlFile, false);
		CombineCardSubclasses(xmlFile);
		GatherResultsToCardTable();
		
		// Create elite versions
		CreateEliteVersions();
	}

	/// <summary>
	///  Read class information of classes like Creature, Spell, Card...
	/// </summary>
	public static void ReadClasses(string xmlFile, bool firstPhase)  // Read class information of classes like Creature, Spell, Card...
	{	
		// Each call opens a fresh reader over xmlFile and walks every opening tag; the per-type
		// readers called below consume that element's children, and tags not listed here are
		// passed over.
		TinyXmlReader xmlReader = new TinyXmlReader(xmlFile);
		while (xmlReader.Read())
		{

			if (xmlReader.isOpeningTag)
			{
				if (xmlReader.tagName.Equals("card"))
				{
					// card elements are handled only in the first pass here; their links are read
					// by the separate CombineCardSubclasses scan.
					if (firstPhase)
					{
						ReadCard(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("creature"))
				{
					if (firstPhase)
					{
						ReadCreature(xmlReader);
					}
					else
					{
						ReadCreatureConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("spell"))
				{
					if (firstPhase)
					{
						ReadSpell(xmlReader);
					}
					else
					{
						ReadSpellConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("hero"))
				{
					if (firstPhase)
					{
						ReadHero(xmlReader);
					}
					else
					{
						ReadHeroConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("ability"))
				{
					if (firstPhase)
					{
						ReadAbility(xmlReader);
					}
					else
					{
						ReadAbilityConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("creatureeffect"))
				{
					if (firstPhase)
					{
						ReadCreatureEffect(xmlReader);
					}
					else
					{
						ReadCreatureEffectConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("nodeeffect"))
				{
					if (firstPhase)
					{
						ReadNodeEffect(xmlReader);
					}
					else
					{
						ReadNodeEffectConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("playereffect"))
				{
					if (firstPhase)
					{
						ReadPlayerEffect(xmlReader);
					}
					else
					{
						ReadPlayerEffectConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("creature_has_nodeeffect"))
				{
					// Join rows are read only in the second pass because the objects both of their
					// ids name must already be in their tables.
					if (!firstPhase)
					{
						ReadCreatureHasNodeEffectConnections(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("card_has_passiveability"))
				{
					if (!firstPhase)
					{
						ReadCardHasPassiveAbility(xmlReader);
					}
				}
				else if (xmlReader.tagName.Equals("maps"))
				{
					// Maps have no links, so the second pass ignores them.
					if (firstPhase)
					{
						ReadMaps(xmlReader);
					}
				}
				
			}
		}
		
	}
	
	/// <summary>
	///  Combine different subclasses.. should be called after ReadClasses
	/// </summary>
	public static void CombineCardSubclasses(string xmlFile)
	{
		// A third full scan that handles only card elements; it must follow both ReadClasses
		// passes because the abilities and subclass objects it looks up come from them.
		TinyXmlReader xmlReader = new TinyXmlReader(xmlFile);
		while (xmlReader.Read())
		{
			if (xmlReader.isOpeningTag)
			{
				if (xmlReader.tagName.Equals("card"))
				{
					ReadCardConnections(xmlReader);
				}
			}
		}
	}
	
	public static void CreateEliteVersions()
	{
		// Keys are collected into a list first because adding to cardTable while enumerating its
		// Keys would throw InvalidOperationException.
		List<int> nonElites = new List<int>(cardTable.Count);
		foreach (int cardClass in cardTable.Keys)
		{
			if (!IsElite(cardClass))
			{
				nonElites.Add(cardClass);
			}
		}
		
		foreach (int cardClass in nonElites)
		{
			Card eliteCard = cardTable[cardClass].Clone() as Card;
			// Example: a normal card with LoyaltyCost 3 yields an elite copy with LoyaltyCost 2;
			// every other field comes from the clone unchanged.
			eliteCard.LoyaltyCost--;
			eliteCard.IsElite = true;
			// EliteVersionOf throws KeyNotFoundException if ReadCard never registered an elite id
			// for this class, so every non-elite creature, spell or hero needs one in the XML.
			// CardClass and OriginalCardClass both point at the elite id.
			eliteCard.CardClass = EliteVersionOf(cardClass);
			eliteCard.OriginalCardClass = eliteCard.CardClass;
			// Dictionary.Add throws ArgumentException if the elite id already has an entry.
			cardTable.Add(EliteVersionOf(cardClass), eliteCard);
		}
	}
	
	private static void GatherResultsToCardTable()
	{		
		// Gather results to cardTable, which contains card copies
		foreach (KeyValuePair<int,Creature> kvp in creatures) {
			// The subclass instances themselves are stored, so GetReferenceCard returns these same
			// objects; a class present in two subclass tables makes Add throw here.
			cardTable.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<int,Spell> kvp in spells) {
			cardTable.Add(kvp.Key, kvp.Value);
		}
		foreach (KeyValuePair<int,Hero> kvp in heros) {
			cardTable.Add(kvp.Key, kvp.Value);
		}
		
		// Layouts are passed only here, after all maps elements have been read.
		NodeGrid.SetLayouts(maps);
	}
	
	/// <summary>
	/// This returns a Card the parameters of which must not be changed,
	/// but any of its methods can be used safely.
	/// </summary>
	public static Card GetReferenceCard(int cardClass)
	{
		// An unknown class passes this check and then throws KeyNotFoundException on the lookup.
		if (!initialized) {
			throw new Exception("CardManager not initialized.");
		}
		return cardTable[cardClass];
	}
	
	public static Card GetCopyOfCard(int cardClass)
	{
		if (!initialized) {
			throw new Exception("CardManager not initialized.");
		}
		
		Card card = cardTable[cardClass];
		// Callers get the result of Clone rather than the shared table entry; how deep that copy
		// goes depends on Card.Clone.
		return card.Clone() as Card;
	}
	
	public static Card GetCopyOfCard(Game game, int cardClass) {
		Card card = GetCopyOfCard(cardClass);
		// Only the clone is bound to the game; the table entry stays unbound.
		card.Game = game;
		return card;
	}
	
	public static Card GetCopyOfCard(Game game, int cardClass, int cardID, Player.PLAYER_ID playerID) {
		// Plain copies are not AI copies.
		return GetCopyOfCard(game, cardClass, cardID, playerID, false);
	}
	
	public static Card GetCopyOfCard(Game game, int cardClass, int cardID, Player.PLAYER_ID playerID, bool AI_copy) {
		Card card = GetCopyOfCard(game, cardClass);
		// OriginalOwner is set to the same player passed to NewOwner.
		card.NewOwner(playerID);            
		card.OriginalOwner = playerID;
		card.CardID = cardID;
		card.AI_COPY = AI_copy;
		return card;
	}
	
	public static List<Card> GetCardsByRarity(int rarity, bool includeElite) {
		return GetCardsByRarity(rarity, null, null, includeElite);
	}
	
	public static List<Card> GetCardsByRarity(int rarity, List<int> ignoreCards, bool includeElite) {
		return GetCardsByRarity(rarity, null, ignoreCards, includeElite);
	}
	
	public static List<Card> GetCardsByRarity(int rarity, List<GameConstants.Faction> ofFactions, bool includeElite) {
		return GetCardsByRarity(rarity, ofFactions, null, includeElite);
	}
	
	/// <summary>
	/// Rarity below zero matches any rarity. A null ofFactions matches any faction, but an empty
	/// list matches none because Contains is then always false. ignoreCards is compared with
	/// CardClass, so an elite is dropped only if its elite id is listed. The result holds shared
	/// table entries, not clones, and there is no initialized check, so before loading the list is
	/// empty. Example: GetCardsByRarity(2, false) returns every non-elite card with Rarity 2, in
	/// dictionary enumeration order.
	/// </summary>
	public static List<Card> GetCardsByRarity(int rarity, List<GameConstants.Faction> ofFactions, List<int> ignoreCards, bool includeElite) {
		// 32 is only the initial capacity.
		List<Card> cardRefs = new List<Card>(32);
		foreach (int id in cardTable.Keys) {
			Card card = cardTable[id];
			
			bool correctRarity = (rarity >= 0) ? card.Rarity == rarity : true; // always true if not rarity given
			bool correctFaction = (ofFactions != null) ? ofFactions.Contains(card.Faction) : false; // always false if no faction  given
			bool anyFaction = ofFactions == null;
			bool elite = IsElite(card.CardClass);
			
			if (correctRarity) {
				if (correctFaction || anyFaction) {
					if (includeElite || !elite) { // none elite mode - ignore elite cards
						bool ignore = false;
						if (ignoreCards != null) {
							ignore = ignoreCards.Exists(
								delegate (int cardId) { 
								return cardId == card.CardClass; 
								}
							);
						}
						if (!ignore) {
							cardRefs.Add(card);
						}
					}
				}
			}
		}
		return cardRefs;
	}
	
	/// <summary>
	/// The predicate sees the shared table entries, elite clones included, and the returned list
	/// holds those same objects, so neither the predicate nor the caller may change them.
	/// </summary>
	public static List<Card> GetCardsMatching(System.Predicate<Card> pred)
	{
		List<Card> cardsMatchingPred = new List<Card>();
		foreach (Card card in cardTable.Values) {
			if (pred(card)) {
				cardsMatchingPred.Add(card);
			}
		}
		return cardsMatchingPred;
	}
	
	public static bool IsElite(int cardClass)
	{
		// A class counts as elite only if ReadCard saw it with EliteVersionOf_idCard;
		// CreateEliteVersions reuses those ids for its clones.
		return eliteToNormal.ContainsKey(cardClass);
	}
	
	public static int EliteVersionOf(int cardClass)
	{
		// Elite ids map to themselves: with 20 and 120 paired, EliteVersionOf(20) and
		// EliteVersionOf(120) both give 120. A non-elite id missing from normalToElite throws
		// KeyNotFoundException.
		return IsElite(cardClass) ? cardClass : normalToElite[cardClass];
	}
	
	public static int NormalVersionOf(int cardClass)
	{
		// Non-elite ids, including unknown ones, come back unchanged; NormalVersionOf(120) gives
		// 20.
		return IsElite(cardClass) ? eliteToNormal[cardClass] : cardClass;
	}
	
	public static List<Hero> GetAllHeroes()
	{
		// A new list each call, but it holds the same Hero objects that sit in cardTable; elite
		// hero clones exist only in cardTable and are not included.
		return new List<Hero>(heros.Values);
	}
	
	/// <summary>
	/// Decks are hard-coded pairs of card class and count. heroId is assigned in every branch that
	/// returns, as an out parameter must be, and an unlisted id throws NotImplementedException.
	/// Deck 1 yields 25 entries: 2+2+2+2+1+3+1+2+1+1+1+2+1+2+1+1.
	/// </summary>
	public static List<Deck.CardInfo> GetDeck(int deckId, out int heroId) {
		// This local hides the static cards field for the rest of the method.
		List<Deck.CardInfo> cards = new List<Deck.CardInfo>();
		if (deckId == 1) {		
			heroId = 62;
			AddCards(cards, 11, 2, 15, 2, 16, 2, 32, 2, 33, 1, 34, 3, 35, 1, 36, 2, 37, 1, 46, 1, 48, 1, 51, 2, 55, 1, 58, 2, 59, 1, 63, 1);
		}
		else if (deckId == 2) {	
			heroId = 13;
			AddCards(cards, 7, 2, 9, 1, 11, 2, 12, 2, 15, 2, 16, 2, 31, 2, 32, 1, 34, 2, 36, 1, 46, 2, 51, 1, 55, 1, 58, 1, 59, 1, 63, 1);
		}
		else if (deckId == 3) {
			heroId = 50;
			AddCards(cards, 19, 3, 20, 1, 22, 1, 25, 2, 26, 1, 27, 1, 38, 1, 39, 2, 40, 2, 42, 3, 43, 1, 45, 1, 49, 2, 53, 2, 57, 1, 60, 1, 61, 1);
		}
		else if (deckId == 4) {
			heroId = 47;
			AddCards(cards, 19, 2, 22, 2, 25, 1, 26, 1, 27, 1, 38, 1, 39, 3, 40, 1, 41, 2, 42, 1, 43, 1, 44, 2, 45, 1, 49, 1, 52, 2, 53, 1, 57, 1, 60, 1, 61, 2);
		}
		else if (deckId == 99996) { //special
			heroId = 151;
			AddCards(cards, 54, 5, 138, 5, 107, 5, 147, 5);
		}
		else if (deckId == 99997) { //tutorial, part2
			heroId = 142;
			AddCards(cards, 107, 5, 106, 5, 147, 5, 46, 5);
		}
		else if (deckId == 99998) { //tutorial, part1
			heroId = 102;
			AddCards(cards, 4, 1, 74, 1, 90, 1, 91, 1, 24, 2, 16, 3, 66, 3);
		}
		else if (deckId == 99999) {
			heroId = 101;
			AddCards(cards, 12, 2, 6, 2, 100, 1, 64, 2, 11, 2, 16, 3, 66, 3); 
		}
		else {
			throw new System.NotImplementedException("Decks 1-4 are in use, tried to get " + deckId);
		}
		return cards;
	}
	
	/**
	AddCards( cards, cardID1, amount, cardID2, amount, cardID3, amount, .... )	
	*/
	private static void AddCards(List<Deck.CardInfo> cards, params int[] list) {
		int cardId = 0;
		int amount = 0;		
		for(int i = 0; i < list.Length; i++) {
			if(i % 2 == 0) {
				cardId = list[i];
			} else {
				amount = list[i];
				for(int a = 0; a < amount; a++) {
					cards.Add(new Deck.CardInfo(cardId));
				}
			}
		}
	}
	
	/// <summary>
	/// Gets the set of cards used by the AI opponent in Singleplayer games
	/// </summary>
	/// <returns>
	/// Deck of the opponent
	/// </returns>
	/// <param name='deckId'>
	/// Identifier of the opponent deck.
	/// </param>
	/// <param name='starRating'>
	/// Number of stars 1-5. Affects how good decks are built.
	/// </param>
	public static List<Deck.CardInfo> GetSingleplayerAIDeck(int deckId, int starRating) {
		// Delegates entirely to SinglePlayerDecks; nothing here depends on the loaded tables.
		return SinglePlayerDecks.GetSingleplayerAIDeck(deckId, starRating);
	}
	

	// classreading stuff
	
	public static void ReadCreature(TinyXmlReader reader) 
	{
		// XML assumptions: All creatures have stats in db
		
		// No node effects may yet be parsed, because they can have stats
		List<NodeEffect> dummyList = new List<NodeEffect>();
		
		// Defaults sets baseline stats and each tag below overrides one. Card_idCard is tested in
		// its own if, outside the else-if chain. Flag tags are parsed as integers and then passed
		// to Convert.ToBoolean: "0" gives false, any other number gives true, and non-numeric text
		// throws FormatException.
		CreatureStats stats = new CreatureStats();
		stats.Defaults();
		int cardClass = -1;
		string specialFeatureDescription = null;
		int specialFeatureDescriptionKey = 0;
		Creature.DEPLOYMENT_STYLE deployment = Creature.DEPLOYMENT_STYLE.NORMAL;
		
		// The loop ends when the reader reports the end of this creature element, so each call
		// handles exactly one creature.
		while (reader.Read("creature")) {
			
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("Card_idCard")) {
					cardClass = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("MovementPoints")) {
					stats.movementPoints = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Strength")) {
					stats.strength = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Stamina")) {
					stats.stamina = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Toughness")) {
					stats.toughness = int.Parse(reader.content);
				} else if(reader.tagName.Equals("AttackBonus")) {
					stats.attackBonus = int.Parse(reader.content);
				} else if(reader.tagName.Equals("DefenseBonus")) {
					stats.defenseBonus = int.Parse(reader.content);
				} else if(reader.tagName.Equals("CanConquer")) {
					stats.canConquer = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("DeploymentStyle")) {
					deployment = (Creature.DEPLOYMENT_STYLE) int.Parse(reader.content);
				} else if(reader.tagName.Equals("AlwaysDestroys")) {
					stats.alwaysDestroys = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("QuickStrikeWhenAttacking")) {
					stats.actsFirstWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("SlowStrikeWhenAttacking")) {
					stats.actsLastWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("QuickStrikeWhenDefending")) {
					stats.actsFirstWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("SlowStrikeWhenDefending")) {
					stats.actsLastWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanMoveWhileDamaged")) {
					stats.canMoveWhileDamaged = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanBeTargeted")) {
					stats.canBeTargeted = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanReceiveEffects")) {
					stats.canReceiveEffects = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanAttack")) {
					stats.canAttack = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("SpecialFeatureDescription")) {
					specialFeatureDescription = reader.content;
				} else if(reader.tagName.Equals("SpecialFeatureDescriptionKey")) {
					specialFeatureDescriptionKey = int.Parse(reader.content);
				}
			}
		}
		
		// Node effects are attached later through AddOrigNodeEffect by
		// ReadCreatureHasNodeEffectConnections in the second pass.
		Creature creature = new Creature(stats, dummyList);
		creature.CardClass = cardClass;
		creature.OriginalCardClass = cardClass;
		creature.SpecialFeatureDescription = specialFeatureDescription;
		creature.SpecialFeatureDescriptionKey = specialFeatureDescriptionKey;
		creature.deployment = deployment;
		
		
		// stats gets its back-reference only now, because the creature did not exist while the
		// stats were being filled.
		stats.SetCreature(creature);
		// A missing Card_idCard stores the creature under -1; a repeated id throws
		// ArgumentException from Add.
		creatures.Add(cardClass, creature);
		
	}
	
	public static void ReadSpell(TinyXmlReader reader) 
	{
		Spell spell = new Spell(); // No stats or other members required for spells (except from Card)
		
		
		int cardClass = -1;
		// Only the id is read; name, costs and the other common fields arrive from the card
		// element in ReadCardConnections.
		while (reader.Read("spell")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("Card_idCard")) {
					cardClass = int.Parse(reader.content);
				}
			}
		}
		
		spell.CardClass = cardClass;
		spell.OriginalCardClass = cardClass;
		spells.Add(cardClass, spell);
	}
	
	public static void ReadCard(TinyXmlReader reader) 
	{
		Card card = new Spell(); // Dummy card - it is discarded by the end of this function
		int cardClass = -1;
		while (reader.Read("card")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idCard")) {
					cardClass = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Faction_idFaction")) {
					card.Faction = (GameConstants.Faction) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Description")) {
					// Turns &quot; into a literal double quote; other entity text is kept as it
					// is.
					card.Description = reader.content.Replace("&quot;", "\"");
				}
				if(reader.tagName.Equals("DescriptionKey")) {
					card.DescriptionKey = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Name")) {
					card.Name = reader.content;
				}
				if(reader.tagName.Equals("NameKey")) {
					card.NameKey = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("ResourceCost")) {
					card.ResourceCost = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("LoyaltyCost")) {
					card.LoyaltyCost = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Rarity")) {
					card.Rarity = int.Parse(reader.content);
				}
				
				if(reader.tagName.Equals("AI_AbilityEstimate")) {
					card.AI_AbilityEstimate = int.Parse(reader.content);
				}
			
				if (reader.tagName.Equals("EliteVersionOf_idCard"))
				{
					// Uses the cardClass read so far, so idCard must come before this tag inside
					// the element or the mapping is stored under -1; Add throws if either id is
					// registered twice.
					int normalCardClass = int.Parse(reader.content);
					eliteToNormal.Add(cardClass, normalCardClass);
					normalToElite.Add(normalCardClass, cardClass);
				}
			}
		}
		// Elite ids are staged here too and removed again by ReadCardConnections.
		cards.Add(cardClass, card);
	}
	
	public static void ReadHero(TinyXmlReader reader) 
	{
		Hero hero = new Hero();
		int cardClass = -1;
		string heroAbilityDescription = null;
		int heroAbilityDescriptionKey = 0;
		// Only the id and the hero ability description come from the hero element; common card
		// fields are copied in by ReadCardConnections.
		while (reader.Read("hero")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("Card_idCard")) {
					cardClass = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Description")) {
					heroAbilityDescription = reader.content;
				}
				if(reader.tagName.Equals("DescriptionKey")) {
					heroAbilityDescriptionKey = int.Parse(reader.content);
				}
			}
		}
		hero.CardClass = cardClass;
		hero.OriginalCardClass = cardClass;
		hero.HeroAbilityDescription = heroAbilityDescription;
		hero.HeroAbilityDescriptionKey = heroAbilityDescriptionKey;
		heros.Add(cardClass, hero);
	}
	
	/// <summary>
	///  Read class information except connections to other classes
	/// </summary>
	public static void ReadAbility(TinyXmlReader reader) 
	{
		// The owner Spell is a placeholder; all parsed fields land on this temporary ability,
		// which is stored as is unless a hardcoded id replaces it.
		Ability ability = new Ability(new Spell()); // Dummy card
		int abilityID = -1;
		HardcodedAbilities.idHardcodedAbility idHAbility = HardcodedAbilities.idHardcodedAbility.None;
		while (reader.Read("ability")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idAbility")) {
					abilityID = int.Parse(reader.content);
				}
				if (reader.tagName.Equals("idHardcodedAbility")) {
					idHAbility = (HardcodedAbilities.idHardcodedAbility) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Description")) {
					ability.description = reader.content.Replace("&quot;", "\"");
				}
				if(reader.tagName.Equals("DescriptionKey")) {
					ability.descriptionKey = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("ResourceCost")) {
					ability.resourceCost = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DominationCost")) {
					ability.dominationCost = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Exhausts")) {
					ability.exhausts = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("Discards")) {
					ability.discards = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("OncePerTurn")) {
					ability.oncePerTurn = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("OncePerGame")) {
					ability.oncePerGame = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("RequiresSacrifice")) {
					ability.requiresSacrifice = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("TargetType_idTargetType")) {
					ability.targetType = (Ability.TARGET) int.Parse( reader.content);
				}
				if (reader.tagName.Equals("RecommendedTargetType")) {
					ability.recommendedTargetType = (Ability.TARGET) int.Parse( reader.content);
				}
				if(reader.tagName.Equals("Trigger_idTrigger")) {
					ability.trigger = (GameConstants.Trigger) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DominationGain")) {
					ability.dominationGain = int.Parse(reader.content);
				}
			}
		}
		
		// The enum value None means the plain parsed ability is kept.
		if (idHAbility != HardcodedAbilities.idHardcodedAbility.None)
		{
			// This ability has a hard coded behaviour class; Instantiate it and set the values read from XML

			Ability hCard = HardcodedAbilities.GetAbilityWithID(idHAbility);
			if (hCard == null) {
				throw new Exception("Invalid hardcoded ability id - abilityID: " + abilityID);
			}
			// Every parsed field is copied onto the hardcoded instance one by one, so a field
			// newly parsed above must also be added to this list or hardcoded abilities lose it.
			hCard.description = ability.description;
			hCard.descriptionKey = ability.descriptionKey;
			
			hCard.resourceCost = ability.resourceCost;
			hCard.dominationCost = ability.dominationCost;
			hCard.exhausts = ability.exhausts;
			hCard.discards = ability.discards;
			hCard.oncePerTurn = ability.oncePerTurn;
			hCard.oncePerGame = ability.oncePerGame;
			hCard.requiresSacrifice = ability.requiresSacrifice;
			hCard.targetType = ability.targetType;
			hCard.recommendedTargetType = ability.recommendedTargetType;
			hCard.trigger = ability.trigger;
			hCard.dominationGain = ability.dominationGain;
			ability = hCard;
		}
		
		// Whichever object was chosen is stored; ReadAbilityConnections later attaches effects to
		// it under the same id.
		abilities.Add(abilityID, ability);
	}
	
	
	/// <summary>
	///  Read class information except connections to other classes
	/// </summary>
	public static void ReadPlayerEffect(TinyXmlReader reader)
	{
		PlayerEffect playerEffect = new PlayerEffect();
		PlayerStats stats = new PlayerStats();
		
		int playerEffectID = -1;
		while (reader.Read("playereffect"))
		{
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idPlayerEffect")) {
					playerEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("EffectType_idEffectType")) {
					playerEffect.type = (PlayerEffect.TYPE) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DrawCards")) {
					playerEffect.drawCards = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DrawDiscardedCards")) {
					playerEffect.drawDiscardedCards = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DiscardCards")) {
					playerEffect.discardCards = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("RemoveDiscardedCards")) {
					playerEffect.removeDiscardedCards = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("MoveDiscardedCardsToDeck")) {
					playerEffect.moveDiscardedCardsToDeck = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("ShuffleDiscardedCardsToDeck")) {
					playerEffect.shuffleDiscardedCardsToDeck = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DiscardCardsFromDeck")) {
					playerEffect.discardFromDeck = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Domination")) {
					stats.domination = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Resources")) {
					stats.resources = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DeployNextToFriendlies")) {
					bool allow = Convert.ToBoolean(int.Parse(reader.content));
					// Stored as 1 for true and -1 for false, so "0" gives -1; when the tag is
					// absent the field keeps whatever PlayerStats starts with.
					stats.deployAdjacentFriendlies = allow ? 1 : -1;
				}
				if(reader.tagName.Equals("NextAbilityFree")) {
					bool nextAbilityfree = Convert.ToBoolean(int.Parse(reader.content));
					stats.nextCardFree =  nextAbilityfree ? 1 : -1;
				}
				if(reader.tagName.Equals("DeployUnitsForFree")) {
					stats.deployUnitsForFree = int.Parse(reader.content);
				}
			}
		}
		// The stats object becomes the effect's pEffect payload.
		playerEffect.pEffect = stats;
		
		
		playerEffects.Add(playerEffectID, playerEffect);
	}
	
	/// <summary>
	///  Read class information except connections to other classes
	/// </summary>
	public static void ReadNodeEffect(TinyXmlReader reader)
	{
		NodeEffect nodeEffect = new NodeEffect();
		NodeStats stats = new NodeStats(); // For creatures on this node
		
		int nodeEffectID = -1;
		while (reader.Read("nodeeffect"))
		{
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idNodeEffect")) {
					nodeEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("EffectType_idEffectType")) {
					nodeEffect.type = (NodeEffect.NODE_EFFECT_TYPE) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("LimitedToFriendliesOrEnemies_idFriendliesEnemies")) {
					nodeEffect.neLimitedTo = (NodeEffect.TARGET) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("CreatureEffectLimitedTo_idFriendliesEnemies")) {
					nodeEffect.ceLimitedTo = (NodeEffect.TARGET) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("NodeEffectArea_idNodeEffectArea")) {
					nodeEffect.area = (NodeEffect.AREA) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("LimitedToFaction")) {
					nodeEffect.limitedToFaction = (GameConstants.Faction) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DeployableForP1")) {
					stats.deployableForP1 = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("DeployableForP2")) {
					stats.deployableForP2 = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("DeployableForOwner")) {
					stats.deployableForOwner = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("OnlyEmpty")) {
					nodeEffect.onlyEmptyNodes = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("CanTarget")) {
					stats.canTarget = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("ControlledBy")) {
					stats.controlledBy = (Node.NodeOwner) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("DeployableForOwner")) {
					stats.deployableForOwner = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("ApplyCreatureEffectOnce")) {
					nodeEffect.applyCreatureEffectOnce = Convert.ToBoolean(int.Parse(reader.content));
				}
				if(reader.tagName.Equals("IsPersistentCreatureEffect")) {
					nodeEffect.isPersistentCreatureEffect = Convert.ToBoolean(int.Parse(reader.content));
				}
			}
		}
		// Only the node's own stats are stored here; the creature stats applied to creatures on
		// the node are linked in ReadNodeEffectConnections.
		nodeEffect.nodeEffect = stats;
		
		
		// A missing idNodeEffect stores the effect under -1; a repeated id throws
		// ArgumentException.
		nodeEffects.Add(nodeEffectID, nodeEffect);
	}
	
	/// <summary>
	///  Read class information except connections to other classes
	/// </summary>
	public static void ReadCreatureEffect(TinyXmlReader reader)
	{
		CreatureEffect cEffect = new CreatureEffect();
		// Unlike ReadCreature, Defaults is not called, so fields without a tag keep the values
		// CreatureStats is constructed with. Tags are split between these stats, later stored as
		// cEffect.effect, and fields on cEffect itself.
		CreatureStats stats = new CreatureStats();
		
		int creatureEffectID = -1;
		while (reader.Read("creatureeffect")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idCreatureEffect")) {
					creatureEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("EffectType_idEffectType")) {
					cEffect.type = (CreatureEffect.TYPE) int.Parse(reader.content);
				}
				if(reader.tagName.Equals("MovementPoints")) {
					stats.movementPoints = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Strength")) {
					stats.strength = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Stamina")) {
					stats.stamina = int.Parse(reader.content);
				} else if(reader.tagName.Equals("Toughness")) {
					stats.toughness = int.Parse(reader.content);
				} else if(reader.tagName.Equals("AttackBonus")) {
					stats.attackBonus = int.Parse(reader.content);
				} else if(reader.tagName.Equals("DefenseBonus")) {
					stats.defenseBonus = int.Parse(reader.content);
				} else if(reader.tagName.Equals("CanConquer")) {
					stats.canConquer = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("Exhausted")) {
					stats.exhausted = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("DamageTaken")) {
					stats.damageTaken = int.Parse(reader.content);
				} else if(reader.tagName.Equals("DamageTakenIfNotDestroyed")) {
					cEffect.damageTakenIfNotDestroyed = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("DestroyedEndOfTurn")) {
					// Convert.ToInt32 on a string parses like int.Parse but returns 0 for a null
					// string instead of throwing; both throw on non-numeric text.
					stats.destroyedEndOfTurn = Convert.ToInt32(reader.content);
				} else if(reader.tagName.Equals("IsDestroyed")) {
					cEffect.destroysTarget = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("IsRemoved")) {
					cEffect.removesTarget = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("RemoveWhenDestroyed")) {
					stats.removeWhenDestroyed = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("okIfInStronghold")) {
					cEffect.okIfInStronghold = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("MinimumStrength")) {
					cEffect.minimumStrength = int.Parse(reader.content);
				} else if(reader.tagName.Equals("MaximumStrength")) {
					cEffect.maximumStrength = int.Parse(reader.content);
				} else if(reader.tagName.Equals("LengthInTurns")) {
					cEffect.lengthInTurns = int.Parse(reader.content);
				} else if(reader.tagName.Equals("CanBeTargeted")) {
					stats.canBeTargeted = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanAttack")) {
					stats.canAttack = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CanUseAbility")) {
					stats.canUseAbility = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("QuickStrikeWhenAttacking")) {
					stats.actsFirstWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("QuickStrikeWhenDefending")) {
					stats.actsFirstWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("SlowStrikeWhenAttacking")) {
					stats.actsLastWhenAttacking = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("SlowStrikeWhenDefending")) {
					stats.actsLastWhenDefending = Convert.ToBoolean(int.Parse(reader.content));
				} else if(reader.tagName.Equals("CannotDealDamageForTurns")) {
					stats.cannotDealDamageForTurns = Convert.ToInt32(reader.content);
				} else if(reader.tagName.Equals("MaximumBaseCost")) {
					cEffect.maximumBaseCost = Convert.ToInt32(reader.content);
				} else if(reader.tagName.Equals("DrawCardsWhenDestroyed")) {
					stats.drawCardsWhenDestroyed = Convert.ToInt32(reader.content);
				} else if(reader.tagName.Equals("MinimumDamageTaken")) {
					cEffect.minimumDamageTaken = Convert.ToInt32(reader.content);
				} 
				
			}
		}
		// The stats object becomes the effect payload that ReadNodeEffectConnections reads back
		// through cEffect.effect.
		cEffect.effect = stats;
		
		creatureEffects.Add(creatureEffectID, cEffect);
	}
	
	public static void ReadMaps(TinyXmlReader reader) 
	{
		// The Definition text is stored unparsed; a missing idMap or Definition leaves the key -1
		// or the value null.
		int mapID = -1;
		string definition = null;
		while (reader.Read("maps")) {
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idMap")) {
					mapID = int.Parse(reader.content);
				} else if (reader.tagName.Equals("Definition")) {
					definition = reader.content;
				}
			}
		}
		maps.Add(mapID, definition);
	}


	/// <summary>
	///  Read all connections; Call after ReadClasses
	/// </summary>
	
	public static void ReadCardConnections(TinyXmlReader reader)
	{
		int cardID = -1;
		int abilityID = -1;
		while (reader.Read("card"))
		{
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idCard")) {
					cardID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("Ability_idAbility")) {
					abilityID = int.Parse(reader.content);
				}
			}
		}
		
		// An elite card element only served to register the elite mapping in ReadCard, so its
		// staged entry is dropped and no subclass object is completed; CreateEliteVersions builds
		// elite cards by cloning instead.
		if (IsElite(cardID))
		{
			// Discard elite versions as these are parsed before normal versions
			cards.Remove(cardID);
			return;
		}
		
		Ability ability = null;
		try {
			// -1 means the card has no main ability; an unknown id surfaces as an exception naming
			// the ability id instead of a bare KeyNotFoundException.
			if (abilityID != -1) {
				ability = abilities[abilityID];
			} 
		} catch (Exception) { 
			throw new Exception("Ability not found: "+ abilityID.ToString());
		}
		
		try {
			if (ability != null) {
				// The ability goes onto the staged card first, so it is carried over with the
				// others by CopyAbilitiesFrom below.
				cards[cardID].Ability = ability;
			}
		} catch (Exception) {
			throw new Exception("Card not found: "+ cardID.ToString());
		}
		
		// Connect class subclass to subclass variables - sigh
		Card singleCard;
		// Subclass tables are checked in creature, spell, hero order, and an id found in none of
		// them throws.
		if (creatures.ContainsKey(cardID)) {
			singleCard = creatures[cardID] as Card; 
		} else if (spells.ContainsKey(cardID)) {
			singleCard = spells[cardID] as Card; 
		} else if (heros.ContainsKey(cardID)) {
			singleCard = heros[cardID] as Card;
		} else {
			throw new Exception("Encountered unknown card id "+cardID);
		}
		// ReadCardHasPassiveAbility attached passive abilities to the staged card during the
		// second ReadClasses pass, which is why this step must follow both passes. The fields
		// after it are copied one by one, so a common field newly read in ReadCard must be added
		// here as well.
		singleCard.CopyAbilitiesFrom(cards[cardID]);
		singleCard.Description = cards[cardID].Description;
		singleCard.DescriptionKey = cards[cardID].DescriptionKey;
		singleCard.Faction = cards[cardID].Faction;
		singleCard.Name = cards[cardID].Name;
		singleCard.NameKey = cards[cardID].NameKey;
		singleCard.ResourceCost = cards[cardID].ResourceCost;
		singleCard.LoyaltyCost = cards[cardID].LoyaltyCost;
		singleCard.Rarity = cards[cardID].Rarity;
		singleCard.AI_AbilityEstimate = cards[cardID].AI_AbilityEstimate;
	}
	
	/// <summary>
	/// Nothing is linked for creature, spell, hero, player effect or creature effect elements in
	/// the second pass; creature node effects come from creature_has_nodeeffect rows instead.
	/// </summary>
	public static void ReadCreatureConnections(TinyXmlReader reader) 
	{
	}
	
	public static void ReadSpellConnections(TinyXmlReader reader) 
	{
	}
	
	public static void ReadHeroConnections(TinyXmlReader reader) 
	{
	}
	
	public static void ReadAbilityConnections(TinyXmlReader reader)
	{
		int abilityID = -1;
		int nodeEffectID = -1;
		int cEffectID = -1;
		int pEffectID = -1;
		
		while (reader.Read("ability"))
		{
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idAbility")) {
					abilityID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("NodeEffect_idNodeEffect")) {
					nodeEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("CreatureEffect_idCreatureEffect")) {
					cEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("PlayerEffect_idPlayerEffect")) {
					pEffectID = int.Parse(reader.content);
				}
			}
		}
		
		// Every ability exists after the first pass, so this lookup works wherever the element
		// sits in the file; an id absent from its table throws KeyNotFoundException. A value of -1
		// for an effect id leaves that slot untouched.
		Ability ability = abilities[abilityID];
		if (nodeEffectID != -1) {
			ability.nEffect = nodeEffects[nodeEffectID];
		}
		if (cEffectID != -1) {
			ability.cEffect = creatureEffects[cEffectID];
		}
		if (pEffectID != -1) {
			ability.pEffect = playerEffects[pEffectID];
		}
	}
	
	public static void ReadPlayerEffectConnections(TinyXmlReader reader)
	{
	}
	
	public static void ReadNodeEffectConnections(TinyXmlReader reader)
	{
		int nodeEffectID = -1;		
		int cEffectID = -1;
		while (reader.Read("nodeeffect"))
		{
			if (reader.isOpeningTag) {
				if(reader.tagName.Equals("idNodeEffect")) {
					nodeEffectID = int.Parse(reader.content);
				}
				if(reader.tagName.Equals("CreatureEffect_idCreatureEffect")) {
					cEffectID = int.Parse(reader.content);
				}
			}
		}
		
		// Node effects without a creature effect keep no creature stats from here.
		if (cEffectID != -1) {
			NodeEffect nodeEffect = nodeEffects[nodeEffectID];
			CreatureEffect cEffect = creatureEffects[cEffectID];
			// Only the stats payload is attached, not the CreatureEffect itself; the as cast
			// yields null if that payload is not CreatureStats.
			CreatureStats stats = cEffect.effect as CreatureStats;
			nodeEffect.creatureEffect = stats;
		}
	}
	
	public static void ReadCreatureEffectConnections(TinyXmlReader reader)
	{
	}
	
	public static void ReadCreatureHasNodeEffectConnections(TinyXmlReader reader)
	{
		int cardID = -1;
		int nEffectID = -1;
		while (reader.Read("creature_has_nodeeffect"))
		{
			if (reader.isOpeningTag)
			{
				if(reader.tagName.Equals("Creature_Card_idCard")) {
					cardID = int.Parse(reader.content);
				} else if (reader.tagName.Equals("NodeEffect_idNodeEffect")) {
					nEffectID = int.Parse(reader.content);
				}
			}
		}
		
		// Each row adds one node effect, so a creature named in several rows gets several; an
		// unknown creature or effect id throws KeyNotFoundException.
		Creature creature = creatures[cardID];
		creature.AddOrigNodeEffect(nodeEffects[nEffectID]);
	}
	
	public static void ReadCardHasPassiveAbility(TinyXmlReader reader) 
	{
		int cardID = -1;
		int abilityID = -1;
		while (reader.Read("card_has_passiveability"))
		{
			if (reader.isOpeningTag)
			{
				if(reader.tagName.Equals("Creature_Card_idCard")) {
					cardID = int.Parse(reader.content);
				} else if (reader.tagName.Equals("Ability_idAbility")) {
					abilityID = int.Parse(reader.content);
				}
			}
		}
		
		// The id comes from Creature_Card_idCard but is looked up in cards, which stages every
		// card type. The ability goes onto the staged card, not the subclass object;
		// CombineCardSubclasses later carries it over through CopyAbilitiesFrom.
		Card card = cards[cardID];
		Ability ability = abilities[abilityID];
		
		card.AddTriggeredAbility(ability);
	}
	
}

}
