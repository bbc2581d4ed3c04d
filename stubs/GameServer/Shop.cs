// Stands in for the game's server: the shop (products, boosters opened from the cards file by rarity, influence), selling, elite cards, vouchers.
using System;
using System.Collections.Generic;
using System.Linq;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GenericServer;

namespace GameServer
{
	public partial class Server
	{
		InfluenceProduct[] influenceProducts;
		BoosterProduct[] boosterProducts;
		List<DeckProduct> deckProducts;
		CardProduct[] cardProducts;
		List<PlaysetProduct> playsetProducts;
		readonly VendorPrices vendorPrices = new VendorPrices { prices = new[] { 1, 10, 5, 50, 20, 200 } }; // by rarity, normal then elite
		readonly Dictionary<string, int> vouchers = new Dictionary<string, int>(); // code -> influence, until redeemed

		// each booster's factions, as the game's shop names them in its description (Shop.MoveToBoosterSubstate)
		static readonly Dictionary<string, GameConstants.Faction[]> alliances = new Dictionary<string, GameConstants.Faction[]>
		{
			{ "primal", new[] { GameConstants.Faction.MYSTICS, GameConstants.Faction.COVENANT } },	// Servants of the Bear & Danann Faeriefolk
			{ "dominion", new[] { GameConstants.Faction.ALCHEMISTS, GameConstants.Faction.UBERMEN } },	// Zahir Apprentices & Vril Mob
			{ "nether", new[] { GameConstants.Faction.DRAGON, GameConstants.Faction.OSIRIS } },	// Dragon Enclave & Sons of Osiris
		};

		// Products from the cards file: a booster per alliance, a starter deck and a hero card per hero, a playset per faction.
		void MakeProducts()
		{
			influenceProducts = new[] { 500, 1200, 3000 }.Select((amount, i) => new InfluenceProduct
				{ productID = "influence_" + amount, amount = amount, bonus = amount / 500 * 100 - 100, color = "", price = new[] { "4.99", "9.99", "19.99" }[i] + " EUR" }).ToArray();
			boosterProducts = alliances.Keys.Select(a => new BoosterProduct { productID = "booster_" + a, name = a, alliance = a, price = 150,
				common = 7, uncommon = 3, rare = 1, eliteChanceNumerator = 1, eliteChanceDenominator = 10 }).ToArray();
			List<Card> heroes = CardManager.GetCardsMatching(c => c is Hero && !CardManager.IsElite(c.CardClass));
			deckProducts = heroes.Select(h => new DeckProduct { productID = "deck_" + h.CardClass, productIDKey = h.NameKey, descriptionKey = h.NameKey, price = 600,
				hero = h.CardClass, cards = DefaultCards(h.CardClass).SelectMany(c => Enumerable.Repeat(c.cardClass, c.count)).ToList() }).ToList();
			cardProducts = heroes.Select(h => new CardProduct { cardClass = h.CardClass, price = 300 }).ToArray();
			playsetProducts = Enum.GetValues(typeof(GameConstants.Faction)).Cast<int>().Select(f => new PlaysetProduct { cabal = f, price = 2500 }).ToList();
			for (int i = 0; i < 3; i++)
			{
				string code = "V" + random.Next(100000, 1000000);
				vouchers[code] = 500;
				Console.WriteLine("Voucher " + code + " gives 500 influence");
			}
		}

		Message HandleShop(Account a, Message m)
		{
			switch (m)
			{
				case GetInfluenceMessage x: return new GetInfluenceReply { influence = a.influence };
				case GetVendorPricesMessage x: return new GetVendorPricesReply { vendorPrices = vendorPrices };
				case GetInfluenceProductsMessage x: return new GetInfluenceProductsReply { products = influenceProducts };
				case GetBoosterProductsMessage x: return new GetBoosterProductsReply { products = boosterProducts };
				case GetDeckProductsMessage x: return new GetDeckProductsReply { products = deckProducts };
				case GetCardProductsMessage x: return new GetCardProductsReply { products = cardProducts };
				case GetPlaysetProductsMessage x: return new GetPlaysetProductsReply { products = playsetProducts };
				case GetWebStoreUrlMessage x: throw new Refused("The web store is not available");
				// No payment is ever verified here: a real-money purchase is refused.
				case PurchasedInfluenceMunerisMessage x:
					return new PurchasedInfluenceReply { errorCode = StoreError.RECEIPT_INVALID, transactionIds = new List<string> { x.productId } };
				case PurchasedInfluenceMessage x:
					return new PurchasedInfluenceReply { errorCode = StoreError.RECEIPT_INVALID, transactionIds = new List<string> { x.signature } };
				case PurchaseCardMessage x:
					CardProduct card = cardProducts.FirstOrDefault(p => p.cardClass == x.cardClass);
					if (card == null) throw new Refused("Unknown product");
					Spend(a, card.price);
					AddCard(a, card.cardClass, 1);
					return new PurchaseReply { influence = a.influence };
				case PurchaseDeckMessage x:
					DeckProduct deck = deckProducts.Find(p => p.productID == x.productID);
					if (deck == null) throw new Refused("Unknown product");
					Spend(a, deck.price);
					AddCard(a, deck.hero, 1);
					foreach (int c in deck.cards) AddCard(a, c, 1);
					return new PurchaseReply { influence = a.influence };
				case PurchasePlaysetMessage x:
					PlaysetProduct playset = playsetProducts.Find(p => p.cabal == x.faction);
					if (playset == null) throw new Refused("Unknown product");
					Spend(a, playset.price);
					foreach (Card c in CardManager.GetCardsMatching(c => (int)c.Faction == x.faction && !(c is Hero) && !CardManager.IsElite(c.CardClass)))
					{
						AddCard(a, c.CardClass, CardStorage.MAX_COPIES_IN_DECK);
					}
					return new PurchaseReply { influence = a.influence };
				case PurchaseBoosterMessage x:
					BoosterProduct booster = boosterProducts.FirstOrDefault(p => p.productID == x.productID);
					if (booster == null) throw new Refused("Unknown product");
					Spend(a, booster.price);
					return new PurchaseBoosterReply { cards = OpenBooster(a, booster), influence = a.influence };
				case ChooseBoosterMessage x:
					if (a.boosterChosen) throw new Refused("Booster already chosen");
					a.boosterChosen = true;
					OpenBooster(a, boosterProducts[0]);
					return new ReplyMessage();
				case ChooseTutorialEliteMessage x:
					if (a.tutorialElite != 0) throw new Refused("Tutorial elite already chosen");
					a.tutorialElite = x.cardID;
					AddCard(a, CardManager.EliteVersionOf(CardManager.NormalVersionOf(x.cardID)), 1);
					return new ReplyMessage();
				case SellCardToVendorMessage x:
					AddCard(a, x.cardId, -1);
					a.influence += vendorPrices.GetPrice(RarityOf(x.cardId), CardManager.IsElite(x.cardId));
					return new SellCardToVendorReply();
				case ConvertToEliteMessage x:
					int have;
					a.pool.TryGetValue(x.cardId, out have);
					if (CardManager.IsElite(x.cardId) || have < CardStorage.ELITE_CONVERSION_COST) throw new Refused("Not enough cards to make an elite card");
					AddCard(a, x.cardId, -CardStorage.ELITE_CONVERSION_COST);
					AddCard(a, CardManager.EliteVersionOf(x.cardId), 1);
					return new ReplyMessage();
			}
			throw new Refused("Unknown message " + m.GetType().Name);
		}

		// Random cards of the booster's alliance by rarity; each may turn elite by the booster's chance.
		CardData[] OpenBooster(Account a, BoosterProduct booster)
		{
			List<CardData> cards = new List<CardData>();
			int[] counts = { booster.common, booster.uncommon, booster.rare };
			for (int rarity = 0; rarity < 3; rarity++)
			{
				List<Card> choice = OfRarity(rarity, alliances[booster.alliance].ToList());
				if (choice.Count == 0) choice = OfRarity(rarity, null);
				for (int i = 0; i < counts[rarity] && choice.Count > 0; i++)
				{
					int cardClass = choice[random.Next(choice.Count)].CardClass;
					if (random.Next(booster.eliteChanceDenominator) < booster.eliteChanceNumerator) cardClass = CardManager.EliteVersionOf(cardClass);
					AddCard(a, cardClass, 1);
					cards.Add(new CardData(cards.Count + 1, cardClass));
				}
			}
			return cards.ToArray();
		}

		Message RedeemVoucher(Account a, string code)
		{
			int influence;
			if (code == null || !vouchers.TryGetValue(code.Trim().ToUpperInvariant(), out influence)) throw new Refused("Invalid voucher code");
			vouchers.Remove(code.Trim().ToUpperInvariant());
			a.influence += influence;
			return new RedeemVoucherReply { description = influence + " influence added" };
		}
	}
}
