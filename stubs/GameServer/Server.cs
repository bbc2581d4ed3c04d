// Stands in for the game's server: accounts, sessions, decks and card pool, experience, leaderboard, and the answer to each message.
using System;
using System.Collections.Generic;
using System.Linq;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GenericServer;

namespace GameServer
{
	// A refusal: its text goes back as the error reply.
	public class Refused : Exception
	{
		public Refused(string text) : base(text) {}
	}

	public class Account
	{
		public int id;
		public string email, username, password, facebookId, referralCode;
		public bool passwordSet = true, referrerSet, defaultDeckChosen, boosterChosen, skippedTutorial;
		public int influence = 1000, experience, wins, losses, rankedMatches, friendMatches, influenceSpent, tutorialElite, platform;
		public double rating = 1500, ratingsDeviation = 350;
		public DateTime created = DateTime.UtcNow;
		public Dictionary<int, int> pool = new Dictionary<int, int>();
		public List<DeckData> decks = new List<DeckData>();
		public List<int> tutorialsDone = new List<int>();
		public List<RewardCards> rewards = new List<RewardCards>();
	}

	public class Session
	{
		public int id;
		public Account account;
		public List<Message> events = new List<Message>();
		public int lastEvent;
		public Match match;
		public int seat; // 0 = P1, 1 = P2
		public DeckData deck;

		public void Send(Message e)
		{
			e.sequence = ++lastEvent;
			events.Add(e);
		}
	}

	public partial class Server
	{
		readonly object gate = new object();
		readonly Random random = new Random();
		readonly List<Account> accounts = new List<Account>();
		readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
		int nextSession = 1000, nextDeckId = 1;

		public Server(string cardsXml)
		{
			CardManager.Initialize(cardsXml);
			MakeProducts();
		}

		public string Answer(string data)
		{
			Message request = null, reply;
			try
			{
				request = MessageDeserializer.deserialize(data);
				lock (gate)
				{
					reply = Handle(request);
				}
			}
			catch (Refused e)
			{
				reply = new ReplyMessage(e.Message);
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				reply = new ReplyMessage("Server error: " + e.Message);
			}
			if (request != null && !(reply is PollReply))
			{
				reply.sequence = request.sequence;
			}
			return MessageSerializer.serialize(reply);
		}

		Message Handle(Message m)
		{
			switch (m)
			{
				case LoginMessage x: return LogIn(Find(x.email), x.password);
				case RegisterMessage x: return Register(x.email, x.password, null, null, x.platform);
				case SocialRegisterMessage x: return Register(x.email, x.password == null ? null : MessageCreator.HashString(x.password), x.username, x.userId, 0);
				case SocialLoginAndRegisterEmailMessage x: return SocialLogIn(x);
				case LogMessage x: Console.WriteLine("client log: " + x.message); return new ReplyMessage();
			}
			Session s;
			if (!sessions.TryGetValue(((ToServerMessage)m).sessionId, out s))
			{
				throw new Refused("Session expired");
			}
			Account a = s.account;
			switch (m)
			{
				case GetUserInfoAndCardsMessage x:
					return new GetUserInfoAndCardsReply { idUser = a.id, email = a.email, username = a.username, rating = a.rating, ratingsDeviation = a.ratingsDeviation,
						wins = a.wins, losses = a.losses, influence = a.influence, SPexperience = a.experience, cardPool = Pool(a), decks = a.decks,
						defaultDeckChosen = a.defaultDeckChosen, boosterChosen = a.boosterChosen, tutorialElite = a.tutorialElite, skippedTutorial = a.skippedTutorial,
						tutorialsDone = a.tutorialsDone, rewardCards = a.rewards, referralCode = a.referralCode, referrerSet = a.referrerSet, facebookId = a.facebookId,
						registerPlatform = a.platform, rankedMatches = a.rankedMatches, friendMatches = a.friendMatches, influenceSpent = a.influenceSpent,
						isPasswordSetByUser = a.passwordSet };
				case GetUserInformation x:
					return new GetUserInformationReply { idUser = a.id, email = a.email, username = a.username, rating = a.rating, ratingsDeviation = a.ratingsDeviation,
						wins = a.wins, losses = a.losses, influence = a.influence, SPexperience = a.experience, referralCode = a.referralCode, rewardCards = a.rewards };
				case GetUserIDMessage x: return new GetUserIDReply { userId = a.id };
				case GetAccountCreatedMessage x: return new GetAccountCreatedReply { creationDate = (int)(DateTime.UtcNow - a.created).TotalDays };
				case SetUserNameMessage x: SetUserName(a, x.username, x.email); return new ReplyMessage();
				case SetPasswordMessage x:
					SetUserName(a, x.username == a.username ? null : x.username, x.email == a.email ? null : x.email);
					a.password = x.password;
					a.passwordSet = true;
					return new ReplyMessage();
				case SetFacebookIdMessage x:
					if (!a.passwordSet) throw new Refused("User has not set password");
					if (accounts.Exists(o => o != a && o.facebookId == x.userId)) throw new Refused("Facebook account already linked to another user");
					a.facebookId = x.userId;
					return new SetFacebookIdReply();
				case RemoveFacebookIdMessage x: a.facebookId = null; return new SetFacebookIdReply();
				case SetReferrerMessage x: return SetReferrer(a, x.referrerCode);
				case RedeemVoucherMessage x: return RedeemVoucher(a, x.voucher);
				case SetUserSkippedTutorialMessage x: a.skippedTutorial = true; return new SetUserSkippedTutorialReply { success = true };
				case SetUserCompletedTutorialMessage x: if (!a.tutorialsDone.Contains(x.tutorialId)) a.tutorialsDone.Add(x.tutorialId); return new SetUserCompletedTutorialReply();

				case SynchroniseDeckMessage x: return new SynchroniseDeckReply { deck = x.modified || Deck(a, x.deck) == null ? SaveDeck(a, x.deck) : Deck(a, x.deck) };
				case SaveDeckMessage x: return new SaveDeckReply { deck = SaveDeck(a, x.deck) };
				case DeleteDeckMessage x:
					DeckData gone = Deck(a, x.deck);
					if (gone == null) throw new Refused("Deck not found");
					a.decks.Remove(gone);
					return new DeleteDeckReply { deck = gone };
				case GetDecksAndCardPoolMessage x: return new GetDecksAndCardPoolReply { cardPool = Pool(a), decks = a.decks };
				case ChooseDefaultDeckMessage x: return ChooseDefaultDeck(a, x.heroId);

				case GetExperienceMultiplierMessage x: return new GetExperienceMultiplierReply { multiplier = Multiplier(a) };
				case SetPlayerExperience x: return SetExperience(a, x.oldExperience, x.newExperience);
				case RewardCardProductPricesMessage x: return new RewardCardProductPricesReply { prices = rewardPrices };
				case UnlockRewardCardMessage x: return new UnlockRewardCardReply { cardclass = ChangeReward(a, x.level, x.rarity, true) };
				case RedrawRewardCardMessage x: return new RedrawRewardCardReply { cardclass = ChangeReward(a, x.level, x.rarity, false) };
				case AcceptRewardCardsMessage x: return AcceptRewards(a, x.level);
				case GetLeaderboardsMessage x: return Leaderboard(a, x.peopleNearMe, x.fromRank);
				case GetRankMessage x: return new GetRankReply { rank = Rank(a.rating, a), rating = (int)a.rating };
			}
			Message answer = HandleMatch(s, m);
			return answer ?? HandleShop(a, m);
		}

		Account Find(string emailOrName)
		{
			return accounts.Find(o => string.Equals(o.email, emailOrName, StringComparison.OrdinalIgnoreCase) || o.username == emailOrName);
		}

		LoginReply LogIn(Account a, string password)
		{
			if (a == null) throw new Refused("User not found");
			if (a.password != password) throw new Refused("Wrong password");
			foreach (Session old in sessions.Values.Where(o => o.account == a).ToList())
			{
				LeaveMatch(old);
				sessions.Remove(old.id);
			}
			Session s = new Session { id = nextSession++, account = a };
			sessions[s.id] = s;
			return new LoginReply { sessionId = s.id, username = a.username, email = a.email };
		}

		Message SocialLogIn(SocialLoginAndRegisterEmailMessage x)
		{
			Account a = accounts.Find(o => o.facebookId != null && o.facebookId == x.userId);
			if (a == null)
			{
				Register(x.email, null, null, x.userId, 0);
				a = accounts[accounts.Count - 1];
			}
			return LogIn(a, a.password);
		}

		RegisterReply Register(string email, string password, string username, string facebookId, int platform)
		{
			if (facebookId == null && !Validation._EmailFormat(email ?? "")) throw new Refused("Invalid email address");
			if (email != null && Find(email) != null) throw new Refused("Email address is already in use!");
			Account a = new Account { id = accounts.Count + 1, email = email, password = password, facebookId = facebookId, platform = platform, passwordSet = password != null };
			// the e-mail's local part as a name that the game's user-name rule lets through (Validation._UserNameFormat), room left for a number
			string name = username ?? (email != null ? new string(email.Split('@')[0].Select(c => char.IsLetterOrDigit(c) ? c : '_').Take(14).ToArray()) : "player");
			a.username = name;
			for (int i = 2; accounts.Exists(o => o.username == a.username); i++)
			{
				a.username = name + i;
			}
			a.referralCode = "R" + a.id.ToString("D5");
			accounts.Add(a);
			return new RegisterReply { account = email ?? a.username };
		}

		void SetUserName(Account a, string username, string email)
		{
			if (username != null)
			{
				if (username.Length < 3) throw new Refused("Username too short");
				if (username.Length > 16) throw new Refused("Username too long");
				if (!username.All(c => char.IsLetterOrDigit(c) || c == '_')) throw new Refused("Invalid characters in username");
				if (accounts.Exists(o => o != a && o.username == username)) throw new Refused("Username already in use");
			}
			if (email != null)
			{
				if (!Validation._EmailFormat(email)) throw new Refused("Invalid email address");
				if (accounts.Exists(o => o != a && string.Equals(o.email, email, StringComparison.OrdinalIgnoreCase))) throw new Refused("Email address is already in use!");
				a.email = email;
			}
			if (username != null) a.username = username;
		}

		Message SetReferrer(Account a, string code)
		{
			Account referrer = accounts.Find(o => o.referralCode == code);
			if (referrer == null || referrer == a) throw new Refused("Invalid referral code");
			if (a.referrerSet) throw new Refused("Referrer already set");
			a.referrerSet = true;
			int reward = RandomCard(0);
			AddCard(a, reward, 1);
			AddCard(referrer, reward, 1);
			return new SetReferrerReply { rewardClass = reward };
		}

		static List<CardCountData> Pool(Account a)
		{
			return a.pool.Where(p => p.Value > 0).Select(p => new CardCountData(p.Key, p.Value)).ToList();
		}

		static void AddCard(Account a, int cardClass, int count)
		{
			int had;
			a.pool.TryGetValue(cardClass, out had);
			if (had + count < 0) throw new Refused("Card not in card pool");
			a.pool[cardClass] = had + count;
		}

		static DeckData Deck(Account a, DeckData deck)
		{
			return deck == null ? null : a.decks.Find(d => deck.deckId > 0 ? d.deckId == deck.deckId : d.saveSlot == deck.saveSlot);
		}

		// Kept as sent when its cards are in the pool and it keeps the deck rules; a new deck gets its id.
		DeckData SaveDeck(Account a, DeckData deck)
		{
			if (deck == null) throw new Refused("No deck");
			int total = 0;
			foreach (CardCountData c in deck.cards)
			{
				int had;
				a.pool.TryGetValue(c.cardClass, out had);
				if (c.count > had) throw new Refused("Deck has cards that are not in the card pool");
				if (c.count > CardStorage.MAX_COPIES_IN_DECK) throw new Refused("Too many copies of a card");
				total += c.count;
			}
			int hero;
			a.pool.TryGetValue(deck.heroId, out hero);
			if (hero < 1) throw new Refused("Hero not in card pool");
			DeckData old = Deck(a, deck);
			if (old != null) a.decks.Remove(old);
			DeckData saved = new DeckData { deckId = old != null ? old.deckId : nextDeckId++, saveSlot = deck.saveSlot, heroId = deck.heroId,
				lastEdited = DateTime.UtcNow, cards = deck.cards.Select(c => new CardCountData(c.cardClass, c.count)).ToList() };
			a.decks.Add(saved);
			return saved;
		}

		// The hero and three copies of its faction's common cards (then any commons) up to the least deck size.
		List<CardCountData> DefaultCards(int heroId)
		{
			GameConstants.Faction faction = CardManager.GetReferenceCard(heroId).Faction;
			List<Card> commons = OfRarity(0, null).OrderBy(c => c.Faction == faction ? 0 : 1).ThenBy(c => c.CardClass).ToList();
			List<CardCountData> cards = new List<CardCountData>();
			for (int i = 0, total = 0; i < commons.Count && total < GameConstants.MIN_NUMBER_OF_CARDS_IN_DECK; i++, total += 3)
			{
				cards.Add(new CardCountData(commons[i].CardClass, 3));
			}
			return cards;
		}

		Message ChooseDefaultDeck(Account a, int heroId)
		{
			if (!(CardManager.GetReferenceCard(heroId) is Hero)) throw new Refused("Not a hero");
			if (a.defaultDeckChosen) throw new Refused("Default deck already chosen");
			a.defaultDeckChosen = true;
			List<CardCountData> cards = DefaultCards(heroId);
			AddCard(a, heroId, 1);
			foreach (CardCountData c in cards) AddCard(a, c.cardClass, c.count);
			DeckData deck = SaveDeck(a, new DeckData { saveSlot = a.decks.Count, heroId = heroId, cards = cards });
			return new ChooseDefaultDeckReply { deck = deck, cardPool = Pool(a) };
		}

		int RandomCard(int rarity)
		{
			List<Card> cards = OfRarity(rarity, null);
			return cards[random.Next(cards.Count)].CardClass;
		}

		// Rarity 0 is common, 1 uncommon, 2 rare: the cards file's own rarities of the cards other than heroes, lowest first.
		List<int> rarities;

		List<Card> OfRarity(int rarity, List<GameConstants.Faction> factions)
		{
			if (rarities == null)
			{
				rarities = CardManager.GetCardsMatching(c => !(c is Hero)).Select(c => c.Rarity).Distinct().OrderBy(r => r).ToList();
			}
			return CardManager.GetCardsByRarity(rarities[Math.Min(rarity, rarities.Count - 1)], factions, null, false).Where(c => !(c is Hero)).ToList();
		}

		int RarityOf(int cardClass)
		{
			OfRarity(0, null);
			return Math.Max(0, rarities.IndexOf(CardManager.GetReferenceCard(cardClass).Rarity));
		}

		// Each level reached gives a common card; the uncommon and rare ones are bought open.
		Message SetExperience(Account a, int oldXP, int newXP)
		{
			if (newXP < oldXP) throw new Refused("Experience cannot go down");
			newXP = oldXP + (int)((newXP - oldXP) * Multiplier(a)); // the client sends the gain before its multiplier, which the server applies
			List<RewardCards> got = new List<RewardCards>();
			int from = SPConfig.GetLevelWithXP(Math.Max(oldXP, a.experience));
			a.experience = Math.Max(a.experience, newXP);
			for (int level = from + 1; level <= SPConfig.GetLevelWithXP(a.experience); level++)
			{
				RewardCards r = new RewardCards { level = level, common = RandomCard(0) };
				a.rewards.Add(r);
				got.Add(r);
			}
			return new SetPlayerExperienceReply { rewardCards = got };
		}

		static float Multiplier(Account a)
		{
			return (DateTime.UtcNow - a.created).TotalDays < 3 ? 1.5f : 1f;
		}

		readonly RewardCardProductPrices rewardPrices = new RewardCardProductPrices { unlockUncommon = 50, unlockRare = 100, redrawCommon = 10, redrawUncommon = 20, redrawRare = 40 };

		int ChangeReward(Account a, int level, int rarity, bool unlock)
		{
			int i = a.rewards.FindIndex(r => r.level == level);
			if (i < 0) throw new Refused("No reward for this level");
			RewardCards reward = a.rewards[i];
			int? slot = rarity == 0 ? reward.common : rarity == 1 ? reward.uncommon : reward.rare;
			if (unlock == (slot != null)) throw new Refused(unlock ? "Card already unlocked" : "Card not unlocked");
			int[] prices = unlock ? new[] { 0, rewardPrices.unlockUncommon, rewardPrices.unlockRare } : new[] { rewardPrices.redrawCommon, rewardPrices.redrawUncommon, rewardPrices.redrawRare };
			Spend(a, prices[rarity]);
			int card = RandomCard(rarity);
			if (rarity == 0) reward.common = card;
			else if (rarity == 1) reward.uncommon = card;
			else reward.rare = card;
			a.rewards[i] = reward;
			return card;
		}

		Message AcceptRewards(Account a, int level)
		{
			int i = a.rewards.FindIndex(r => r.level == level);
			if (i < 0) throw new Refused("No reward for this level");
			RewardCards reward = a.rewards[i];
			a.rewards.RemoveAt(i);
			foreach (int? c in new[] { reward.common, reward.uncommon, reward.rare })
			{
				if (c != null) AddCard(a, c.Value, 1);
			}
			return new AcceptRewardCardsReply { rewardCards = reward };
		}

		void Spend(Account a, int price)
		{
			if (a.influence < price) throw new Refused("Not enough influence");
			a.influence -= price;
			a.influenceSpent += price;
		}

		int Rank(double rating, Account self)
		{
			return accounts.Count(o => o != self && o.rating > rating) + 1;
		}

		// Twenty rows from the asked rank (or around the player's own), then the player's own row last.
		Message Leaderboard(Account a, bool nearMe, int fromRank)
		{
			List<Account> ranked = accounts.OrderByDescending(o => o.rating).ThenBy(o => o.id).ToList();
			int from = nearMe ? Math.Max(0, ranked.IndexOf(a) - 10) : Math.Max(0, fromRank - 1);
			List<LeaderboardPlayerData> rows = ranked.Skip(from).Take(20).Select(Row).ToList();
			rows.Add(Row(a));
			return new GetLeaderboardsReply { leaderboard = rows };
		}

		LeaderboardPlayerData Row(Account o)
		{
			return new LeaderboardPlayerData { rank = Rank(o.rating, o), name = o.username, rating = (float)o.rating, SPexperience = o.experience, matches = o.wins + o.losses };
		}
	}
}
