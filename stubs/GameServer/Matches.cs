// Stands in for the game's server: quick-match queue, friend games by code, matches in play (hands, moves passed on through polls), ratings.
using System;
using System.Collections.Generic;
using System.Linq;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;
using GenericServer;

namespace GameServer
{
	public class Match
	{
		public Session[] seats = new Session[2]; // seat 0 plays P1 and has the odd turns, seat 1 plays P2
		public bool friend, over;
		public int seed, turn = 1;
		public string layout;
		public List<CardData>[] deck = { new List<CardData>(), new List<CardData>() };
		public List<CardData>[] hand = { new List<CardData>(), new List<CardData>() };
		public List<CardData>[] graveyard = { new List<CardData>(), new List<CardData>() };
	}

	public partial class Server
	{
		const int HandLimit = 8, AIWaitSeconds = 30, K = 32;
		readonly List<Session> quickQueue = new List<Session>();
		readonly Dictionary<int, Session> friendGames = new Dictionary<int, Session>();
		readonly HashSet<Session> aiMatches = new HashSet<Session>();

		Message HandleMatch(Session s, Message m)
		{
			switch (m)
			{
				case PollMessage x:
					s.events.RemoveAll(e => e.sequence <= x.sequence);
					return new PollReply { events = s.events.ToList() };
				case StillAliveMessage x: return new StillAliveReply();
				case WaitForQuickMatchMessage x:
					DeckData deck = OwnDeck(s, x.deckId);
					LeaveMatch(s);
					s.deck = deck;
					Session other = quickQueue.Find(o => o != s && sessions.ContainsKey(o.id));
					if (other == null)
					{
						quickQueue.Add(s);
					}
					else
					{
						quickQueue.Remove(other);
						StartMatch(other, s, false);
						other.Send(new MatchFoundMessage());
						s.Send(new MatchFoundMessage());
					}
					return new WaitForQuickMatchReply { maxWaitTime = AIWaitSeconds };
				case CancelWaitForQuickMatch x:
					if (!quickQueue.Remove(s) && s.match != null) throw new Refused("Match already found");
					return new ReplyMessage();
				case CreateFriendGameMessage x:
					s.deck = OwnDeck(s, x.deckId);
					LeaveMatch(s);
					int code;
					do { code = random.Next(10000, 100000); } while (friendGames.ContainsKey(code));
					friendGames[code] = s;
					return new CreateFriendGameReply { gameCode = code };
				case CancelFriendGameMessage x:
					if (s.match != null && !s.match.over) throw new Refused("Game already joined");
					LeaveMatch(s);
					return new ReplyMessage();
				case JoinFriendGameMessage x:
					Session creator;
					if (!friendGames.TryGetValue(x.gameCode, out creator) || creator == s) throw new Refused("Invalid game code");
					if (x.deckID != 0) // deck 0 only asks whether the code is good
					{
						s.deck = OwnDeck(s, x.deckID);
						LeaveMatch(s);
						friendGames.Remove(x.gameCode);
						StartMatch(creator, s, true);
						creator.Send(new MatchFoundMessage());
					}
					return new ReplyMessage();
				case InitPlayerMessage x:
					Match match = Playing(s);
					Session opponent = match.seats[1 - s.seat];
					return new InitPlayerReply { playerData = new[] { PlayerData(s.account, s.deck, opponent.account.rating), PlayerData(opponent.account, opponent.deck, s.account.rating) },
						playerId = (Player.PLAYER_ID)(s.seat + 1), gridType = 0, randomSeed = match.seed, boardLayout = match.layout };
				case CurrentHandMessage x: return new CurrentHandReply { cards = Playing(s).hand[s.seat].ToArray() };
				case DiscardedCardsMessage x: return new DiscardedCardsReply { p1cards = Playing(s).graveyard[0].ToArray(), p2cards = Playing(s).graveyard[1].ToArray() };
				case GameToOpponentMessage x: Move(s, x); return new ReplyMessage();
				case StartedAIMatchMessage x:
					LeaveMatch(s);
					aiMatches.Add(s);
					return new StartedAIMatchReply { playerData = PlayerData(s.account, s.deck, s.account.rating) };
				case FinishedAIMatchMessage x:
					if (!aiMatches.Remove(s)) throw new Refused("No AI match started");
					Rate(s.account, s.account.rating, x.winner == WinnerInfo._LOCAL);
					s.account.rankedMatches++;
					return new ReplyMessage();
			}
			return null;
		}

		DeckData OwnDeck(Session s, int deckId)
		{
			DeckData deck = s.account.decks.Find(d => d.deckId == deckId);
			if (deck == null) throw new Refused("Deck not found");
			return deck;
		}

		Match Playing(Session s)
		{
			if (s.match == null || s.match.over) throw new Refused("No match in play");
			return s.match;
		}

		// Who plays first is drawn; each deck is shuffled and P1 draws its first hand.
		void StartMatch(Session a, Session b, bool friend)
		{
			Match m = new Match { friend = friend, seed = random.Next(), layout = NodeGrid.GetRandomLayout() };
			m.seats = random.Next(2) == 0 ? new[] { a, b } : new[] { b, a };
			for (int seat = 0; seat < 2; seat++)
			{
				Session s = m.seats[seat];
				s.match = m;
				s.seat = seat;
				int id = 100 + seat * 1000; // the heroes' ids are their PLAYER_ID
				foreach (CardCountData c in s.deck.cards)
				{
					for (int i = 0; i < c.count; i++) m.deck[seat].Add(new CardData(id++, c.cardClass));
				}
				Random shuffle = new Random(m.seed + seat);
				m.deck[seat] = m.deck[seat].OrderBy(c => shuffle.Next()).ToList();
			}
			Draw(m, 0, 7);
		}

		static void Draw(Match m, int seat, int count)
		{
			for (int i = 0; i < count && m.hand[seat].Count < HandLimit && m.deck[seat].Count > 0; i++)
			{
				m.hand[seat].Add(m.deck[seat][0]);
				m.deck[seat].RemoveAt(0);
			}
		}

		// A move of the player with the turn: the hand is kept, and the move goes to the opponent's polls.
		void Move(Session s, GameToOpponentMessage x)
		{
			Match m = Playing(s);
			int seat = s.seat;
			if (x is ForfeitMessage)
			{
				Relay(m, seat, x);
				EndMatch(m, 1 - seat);
				return;
			}
			if ((m.turn - 1) % 2 != seat) throw new Refused("Not your turn");
			CardData card = x is DeployCreatureMessage ? ((DeployCreatureMessage)x).card
				: x is ActivateAbilityMessage ? ((ActivateAbilityMessage)x).card
				: x is ActivateAbilityTargetNodeMessage ? ((ActivateAbilityTargetNodeMessage)x).card
				: x is ActivateAbilityTargetCreatureMessage ? ((ActivateAbilityTargetCreatureMessage)x).card : null;
			CardData held = card == null ? null : m.hand[seat].Find(c => c.id == card.id);
			if (held != null)
			{
				m.hand[seat].Remove(held);
				if (!(x is DeployCreatureMessage)) m.graveyard[seat].Add(held); // a spell
			}
			if (x is EndTurnMessage)
			{
				m.turn++;
				Draw(m, 1 - seat, m.turn == 2 ? 8 : 1);
			}
			Relay(m, seat, x);
		}

		static void Relay(Match m, int seat, GameToOpponentMessage x)
		{
			x.sessionId = 0;
			m.seats[1 - seat].Send(x);
		}

		void EndMatch(Match m, int winner)
		{
			m.over = true;
			Account w = m.seats[winner].account, l = m.seats[1 - winner].account;
			if (m.friend)
			{
				w.friendMatches++;
				l.friendMatches++;
				return;
			}
			double wr = w.rating;
			Rate(w, l.rating, true);
			Rate(l, wr, false);
			w.rankedMatches++;
			l.rankedMatches++;
		}

		// Elo: what a win or a loss against this rating is worth.
		static int RatingChange(double rating, double opponent, bool won)
		{
			double expected = 1 / (1 + Math.Pow(10, (opponent - rating) / 400));
			return (int)Math.Round(K * ((won ? 1 : 0) - expected));
		}

		static void Rate(Account a, double opponent, bool won)
		{
			a.rating += RatingChange(a.rating, opponent, won);
			a.ratingsDeviation = Math.Max(50, a.ratingsDeviation * 0.95);
			if (won) a.wins++; else a.losses++;
		}

		InitPlayerData PlayerData(Account a, DeckData deck, double opponent)
		{
			int win = RatingChange(a.rating, opponent, true), loss = -RatingChange(a.rating, opponent, false);
			int rank = Rank(a.rating, a);
			return new InitPlayerData { name = a.username, rating = (int)a.rating, level = SPConfig.GetLevelWithXP(a.experience),
				heroClass = deck != null ? deck.heroId : 0, deckSize = deck != null ? deck.cards.Sum(c => c.count) : 0, rank = rank,
				ratingChangeIfWon = win, ratingChangeIfLost = loss, rankChangeIfWon = rank - Rank(a.rating + win, a), rankChangeIfLost = Rank(a.rating - loss, a) - rank };
		}

		// A player who leaves the queue, a code or a match (by a new log-in or a new game) forfeits what was in play.
		void LeaveMatch(Session s)
		{
			quickQueue.Remove(s);
			aiMatches.Remove(s);
			foreach (int code in friendGames.Where(p => p.Value == s).Select(p => p.Key).ToList()) friendGames.Remove(code);
			if (s.match != null && !s.match.over)
			{
				Relay(s.match, s.seat, new ForfeitMessage());
				EndMatch(s.match, 1 - s.seat);
			}
			s.match = null;
		}
	}
}
