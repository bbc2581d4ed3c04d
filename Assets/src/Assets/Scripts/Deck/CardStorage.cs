using System;
using System.Collections.Generic;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using UnityEngine;

/// <summary>
/// The player's card pool and decks (by save slot): kept in memory, saved locally through SaveManager
/// and synchronised with the server through MessageCreator.
/// </summary>
public class CardStorage
{
	public enum CardType
	{
		All,
		AllExceptHero,
		Creature,
		Hero,
		Spell
	}

	// normal cards given for one elite card
	public const int ELITE_CONVERSION_COST = 10;
	// copies of a card (normal and elite together) a deck may hold, as EditorCardPoolEdit allows
	public const int MAX_COPIES_IN_DECK = 3;

	/// <summary>
	/// Created on first use and shared by every caller.
	/// </summary>
	private static CardStorage instance;

	private Dictionary<int, int> cardPool = new Dictionary<int, int>();
	private Dictionary<int, DeckData> decks = new Dictionary<int, DeckData>();
	// slots saved locally since the server last had them
	private HashSet<int> modifiedSlots = new HashSet<int>();
	// decks deleted locally and not yet deleted on the server
	private Dictionary<int, DeckData> deletedDecks = new Dictionary<int, DeckData>();

	public static CardStorage Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CardStorage();
			}
			return instance;
		}
	}

	#region Cards

	/// <summary>
	/// Null for a card class that CardManager does not know.
	/// </summary>
	public Card GetCard(int cardClass)
	{
		try
		{
			return CardManager.GetCopyOfCard(cardClass);
		}
		catch (KeyNotFoundException)
		{
			return null;
		}
	}

	public CardType GetCardType(Card card)
	{
		if (card is Hero)
			return CardType.Hero;
		if (card is Creature)
			return CardType.Creature;
		if (card is Spell)
			return CardType.Spell;
		// All stands for a card that is neither hero, creature nor spell.
		return CardType.All;
	}

	public bool IsTypeOfCard(int cardClass, CardType cardType)
	{
		CardType type = GetCardType(CardManager.GetReferenceCard(cardClass));
		if (cardType == CardType.All)
			return true;
		if (cardType == CardType.AllExceptHero)
			return type != CardType.Hero;
		return type == cardType;
	}

	/// <summary>
	/// The faction that shares a deck with the given one; an alliance gives its second faction.
	/// </summary>
	public GameConstants.Faction FactionPair(GameConstants.Faction faction)
	{
		switch (faction)
		{
		case GameConstants.Faction.ALCHEMISTS: return GameConstants.Faction.UBERMEN;
		case GameConstants.Faction.UBERMEN: return GameConstants.Faction.ALCHEMISTS;
		case GameConstants.Faction.MYSTICS: return GameConstants.Faction.COVENANT;
		case GameConstants.Faction.COVENANT: return GameConstants.Faction.MYSTICS;
		case GameConstants.Faction.OSIRIS: return GameConstants.Faction.DRAGON;
		case GameConstants.Faction.DRAGON: return GameConstants.Faction.OSIRIS;
		// No case returns PRIMAL, DOMINION or NETHER, so their pairing runs one way only.
		case GameConstants.Faction.PRIMAL: return GameConstants.Faction.UBERMEN;
		case GameConstants.Faction.DOMINION: return GameConstants.Faction.COVENANT;
		case GameConstants.Faction.NETHER: return GameConstants.Faction.DRAGON;
		}
		return faction;
	}

	#endregion

	#region Card pool

	/// <summary>
	/// A copy of the pool: card class -> count.
	/// </summary>
	public Dictionary<int, int> GetCardPool()
	{
		// A copy, so callers cannot change the pool without saving it.
		return new Dictionary<int, int>(cardPool);
	}

	// throws KeyNotFoundException when the card is not in the pool
	public int GetCardCountFromPool(int cardClass)
	{
		return cardPool[cardClass];
	}

	public int GetCardCountFromPoolNoEx(int cardClass)
	{
		int count;
		cardPool.TryGetValue(cardClass, out count);
		return count;
	}

	public void AddCardToPool(int cardClass)
	{
		ChangePoolCount(cardClass, 1);
		SavePool();
	}

	public void IncrementCountInPoolFor(int cardClass)
	{
		AddCardToPool(cardClass);
	}

	public void DecrementCountInPoolFor(int cardClass)
	{
		ChangePoolCount(cardClass, -1);
		SavePool();
		FitDecksToPool(cardClass);
	}

	/// <summary>
	/// Takes ELITE_CONVERSION_COST normal copies and gives one elite copy. With 12 copies, 2 normal
	/// and 1 elite remain; with fewer than 10 the normal entry is removed.
	/// </summary>
	public void ConvertedToElite(int cardClass)
	{
		ChangePoolCount(cardClass, -ELITE_CONVERSION_COST);
		ChangePoolCount(CardManager.EliteVersionOf(cardClass), 1);
		SavePool();
		FitDecksToPool(cardClass);
	}

	// A card gone from the pool (sold, made elite) leaves the decks that held more copies than remain.
	private void FitDecksToPool(int cardClass)
	{
		int left = GetCardCountFromPoolNoEx(cardClass);
		foreach (DeckData deck in decks.Values)
		{
			CardCountData card = deck.cards.Find(c => c.cardClass == cardClass);
			if (card == null || card.count <= left)
				continue;
			card.count = left;
			if (left == 0)
				deck.cards.Remove(card);
			deck.lastEdited = DateTime.Now;
			modifiedSlots.Add(deck.saveSlot);
			SaveManager.SaveDeck(deck);
		}
	}

	/// <summary>
	/// A count that falls to zero or below removes the key, so the pool never holds counts under 1.
	/// </summary>
	private void ChangePoolCount(int cardClass, int change)
	{
		int count = GetCardCountFromPoolNoEx(cardClass) + change;
		if (count > 0)
			cardPool[cardClass] = count;
		else
			cardPool.Remove(cardClass);
	}

	/// <summary>
	/// The whole pool is written each time.
	/// </summary>
	private void SavePool()
	{
		List<CardCountData> list = new List<CardCountData>();
		foreach (KeyValuePair<int, int> card in cardPool)
		{
			list.Add(new CardCountData(card.Key, card.Value));
		}
		SaveManager.SaveCardPool(list);
	}

	#endregion

	#region Loading

	/// <summary>
	/// The pool and decks from the server. A deck saved locally after the server's copy, or never uploaded, is kept.
	/// </summary>
	public void InitializeCards(List<CardCountData> pool, List<DeckData> serverDecks)
	{
		cardPool.Clear();
		if (pool != null)
		{
			foreach (CardCountData card in pool)
			{
				// Counts add up, so repeated classes in the server list are summed.
				ChangePoolCount(card.cardClass, card.count);
			}
		}
		SavePool();

		Dictionary<int, DeckData> newDecks = new Dictionary<int, DeckData>();
		if (serverDecks != null)
		{
			foreach (DeckData deck in serverDecks)
			{
				newDecks[deck.saveSlot] = deck;
			}
		}

		// Cleared first, because only the local decks kept below are unsynchronised.
		modifiedSlots.Clear();
		List<DeckData> localDecks = SaveManager.LoadAllDecks() ?? new List<DeckData>();
		foreach (DeckData local in localDecks)
		{
			DeckData server;
			bool onServer = newDecks.TryGetValue(local.saveSlot, out server);
			// A local deck is kept if it was never uploaded (deckId < 0) and the server lacks its
			// slot, or if it was edited after the server copy. A local deck that had an id but is
			// gone from the server is deleted. Otherwise the server copy wins.
			if ((!onServer && local.deckId < 0) || (onServer && local.lastEdited > server.lastEdited))
			{
				newDecks[local.saveSlot] = local;
				modifiedSlots.Add(local.saveSlot);
			}
			else if (!onServer)
			{
				SaveManager.DeleteDeck(local.saveSlot);
			}
		}

		decks = newDecks;
		// Deletions not yet sent are dropped along with the old decks.
		deletedDecks.Clear();
		// Every merged deck is saved again so the device matches memory; a null card list becomes
		// empty.
		foreach (DeckData deck in decks.Values)
		{
			if (deck.cards == null)
				deck.cards = new List<CardCountData>();
			SaveManager.SaveDeck(deck);
		}
	}

	/// <summary>
	/// The pool and decks saved on this device by the last session.
	/// </summary>
	public void LoadCardsForOfflineMode()
	{
		cardPool.Clear();
		List<CardCountData> pool = SaveManager.LoadCardPool();
		if (pool != null)
		{
			foreach (CardCountData card in pool)
			{
				ChangePoolCount(card.cardClass, card.count);
			}
		}

		decks.Clear();
		modifiedSlots.Clear();
		deletedDecks.Clear();
		List<DeckData> localDecks = SaveManager.LoadAllDecks() ?? new List<DeckData>();
		foreach (DeckData deck in localDecks)
		{
			decks[deck.saveSlot] = deck;
			// Offline, only never-uploaded decks are marked as modified.
			if (deck.deckId < 0)
				modifiedSlots.Add(deck.saveSlot);
		}
	}

	public void DownloadCardsFromServer()
	{
		// A negative session id means no session; nothing is requested.
		if (ConnectionManager.SessionId < 0)
			return;

		MessageCreator._GetDecksAndCardPool(delegate(string error, List<CardCountData> pool, List<DeckData> serverDecks)
		{
			// On error the cards in memory stay as they were.
			if (error != null)
			{
				Debug.Log("Downloading cards failed: " + error);
				return;
			}
			InitializeCards(pool, serverDecks);
		});
	}

	#endregion

	#region Decks

	public DeckData GetDeck(int saveSlot)
	{
		DeckData deck;
		decks.TryGetValue(saveSlot, out deck);
		return deck;
	}

	/// <summary>
	/// A copy of the deck in the slot for editing, or a new empty deck without a hero.
	/// </summary>
	public DeckData GetOrCreateDeck(int saveSlot)
	{
		DeckData deck = GetDeck(saveSlot);
		// A copy, so edits do not touch the stored deck until it is saved.
		if (deck != null)
			return CopyDeck(deck);

		deck = new DeckData();
		// deckId -1 marks a deck never uploaded; heroId -1 means no hero is chosen.
		deck.deckId = -1;
		deck.saveSlot = saveSlot;
		deck.heroId = -1;
		deck.lastEdited = DateTime.Now;
		deck.cards = new List<CardCountData>();
		return deck;
	}

	public List<DeckData> GetDeckList()
	{
		List<DeckData> list = new List<DeckData>(decks.Values);
		list.Sort((a, b) => a.saveSlot - b.saveSlot);
		return list;
	}

	public bool IsSaveSlotAvailable(int saveSlot)
	{
		return !decks.ContainsKey(saveSlot);
	}

	/// <summary>
	/// Whether the edited deck differs from the one saved in its slot.
	/// </summary>
	public bool IsDeckChanged(DeckData deck)
	{
		DeckData saved = GetDeck(deck.saveSlot);
		if (saved == null)
			return deck.heroId >= 0 || (deck.cards != null && deck.cards.Count > 0);
		if (saved.heroId != deck.heroId)
			return true;
		return !SameCards(saved.cards, deck.cards);
	}

	// whether the deck was saved locally since the server last had it
	public bool IsDeckModified(int saveSlot)
	{
		return modifiedSlots.Contains(saveSlot);
	}

	/// <summary>
	/// A hero, at least the minimum number of cards, no hero among them, and no more copies of a card
	/// (normal and elite together) than the editor allows.
	/// </summary>
	public bool IsDeckValidForPlaying(int saveSlot)
	{
		DeckData deck = GetDeck(saveSlot);
		if (deck == null || deck.heroId < 0 || deck.cards == null)
			return false;

		int total = 0;
		Dictionary<int, int> copies = new Dictionary<int, int>();
		foreach (CardCountData card in deck.cards)
		{
			if (IsTypeOfCard(card.cardClass, CardType.Hero))
				return false;
			// Counted under the normal version, so elite and normal copies share the limit: 2
			// normal and 2 elite make 4, over 3.
			int normal = CardManager.NormalVersionOf(card.cardClass);
			int count;
			copies.TryGetValue(normal, out count);
			copies[normal] = count + card.count;
			if (copies[normal] > MAX_COPIES_IN_DECK)
				return false;
			total += card.count;
		}
		// Only the non-hero cards count toward the minimum.
		return total >= GameConstants.MIN_NUMBER_OF_CARDS_IN_DECK;
	}

	public void SaveDeckLocally(DeckData deck)
	{
		DeckData saved = CopyDeck(deck);
		// This time is compared with the server's lastEdited in InitializeCards.
		saved.lastEdited = DateTime.Now;
		decks[saved.saveSlot] = saved;
		modifiedSlots.Add(saved.saveSlot);
		SaveManager.SaveDeck(saved);
	}

	/// <summary>
	/// Stores the deck as the server has it.
	/// </summary>
	public void SaveSynchronisedDeck(DeckData deck)
	{
		DeckData saved = CopyDeck(deck);
		decks[saved.saveSlot] = saved;
		modifiedSlots.Remove(saved.saveSlot);
		SaveManager.SaveDeck(saved);
	}

	public void DeleteDeckLocally(int saveSlot)
	{
		DeckData deck = GetDeck(saveSlot);
		if (deck == null)
			return;
		decks.Remove(saveSlot);
		modifiedSlots.Remove(saveSlot);
		// Only decks the server has (deckId >= 0) wait for deletion there; others just vanish.
		if (deck.deckId >= 0)
			deletedDecks[saveSlot] = deck;
		SaveManager.DeleteDeck(saveSlot);
	}

	/// <summary>
	/// Sends the deck in the slot to the server, or its deletion. Returns false when nothing was sent
	/// (offline, or nothing to tell the server); otherwise del gets the server's answer.
	/// </summary>
	public bool UploadDeck(DelegateResult del, int saveSlot)
	{
		if (ConnectionManager.SessionId < 0)
			return false;

		DeckData deck = GetDeck(saveSlot);
		if (deck != null)
		{
			MessageCreator._SaveDeck(delegate(string error, DeckData serverDeck)
			{
				// The server's copy replaces the local one and clears the modified mark; on error
				// the slot stays modified.
				if (error == null && serverDeck != null)
					SaveSynchronisedDeck(serverDeck);
				del(error);
			}, deck);
			return true;
		}

		DeckData deleted;
		if (deletedDecks.TryGetValue(saveSlot, out deleted))
		{
			MessageCreator._DeleteDeck(delegate(string error, DeckData serverDeck)
			{
				// The pending deletion is forgotten only when the server confirms it.
				if (error == null)
					deletedDecks.Remove(saveSlot);
				del(error);
			}, deleted);
			return true;
		}
		return false;
	}

	private static DeckData CopyDeck(DeckData deck)
	{
		DeckData copy = new DeckData();
		copy.deckId = deck.deckId;
		copy.saveSlot = deck.saveSlot;
		copy.heroId = deck.heroId;
		copy.lastEdited = deck.lastEdited;
		copy.cards = new List<CardCountData>();
		if (deck.cards != null)
		{
			foreach (CardCountData card in deck.cards)
			{
				copy.cards.Add(new CardCountData(card.cardClass, card.count));
			}
		}
		return copy;
	}

	/// <summary>
	/// Compares summed counts per class, so order and split entries do not matter; null equals
	/// empty.
	/// </summary>
	private static bool SameCards(List<CardCountData> a, List<CardCountData> b)
	{
		Dictionary<int, int> counts = new Dictionary<int, int>();
		if (a != null)
		{
			foreach (CardCountData card in a)
			{
				int count;
				counts.TryGetValue(card.cardClass, out count);
				counts[card.cardClass] = count + card.count;
			}
		}
		if (b != null)
		{
			foreach (CardCountData card in b)
			{
				int count;
				counts.TryGetValue(card.cardClass, out count);
				counts[card.cardClass] = count - card.count;
			}
		}
		foreach (int count in counts.Values)
		{
			if (count != 0)
				return false;
		}
		return true;
	}

	#endregion
}
