/*
 * Every server reply passes through _ServerReply. It deserializes the reply, adopts the session of
 * a LoginReply, and then either replays poll events or passes the reply to the request's last
 * delegate. Poll events newer than ConnectionManager.lastReceivedSequence are played as the
 * opponent's moves through PlayController.LocalInstance. OpponentCard and NodeAt turn the
 * messages' card data and coordinates into the local game's objects. A refused match message or a
 * move the local game rejects raises DesyncronizedEvent.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using GenericServer;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

// Reads each server reply: hands its fields to the caller's delegate, keeps the session, and plays poll events into the match.
public static class MessageReplyHandler
{
	/// <summary>
	/// The empty delegate lets the event be raised when nothing has subscribed.
	/// </summary>
	public static event Action DesyncronizedEvent = delegate {};

	public static void _ServerReply(ConnectionRequest request)
	{
		bool ok = request.DeserializeMessage();
		Message reply = request.ReplyMessage;
		// A delegate of type DelegateRequest is not called by this handler.
		Delegate caller = request.GetLastDelegate();
		if (caller is DelegateRequest)
		{
			caller = null;
		}

		if (ok && reply is LoginReply)
		{
			LoginReply login = (LoginReply)reply;
			// This goes back to 0 so that HandlePoll does not skip the new session's events as
			// already seen under an older session's higher sequence.
			ConnectionManager.lastReceivedSequence = 0;
			ConnectionManager.SessionId = login.sessionId;
			// A null name or e-mail in the reply keeps the value already held.
			if (login.username != null)
			{
				MainSupport.playerNick = login.username;
			}
			if (login.email != null)
			{
				MainSupport.accountName = login.email;
			}
		}

		if (request.IsPollRequest)
		{
			// the poll's own delegate is told of errors only
			if (ok)
			{
				HandlePoll(reply as PollReply);
			}
			else if (caller != null)
			{
				Call(caller, request.Error, null);
			}
			// Returning here keeps a successful poll reply from also reaching the caller below.
			return;
		}

		if (request.OriginalMessage is GameToOpponentMessage)
		{
			if (!ok)
			{
				// The server refused the move, so the opponent does not have it while the local
				// game does.
				DesyncronizedEvent();
			}
			else if (request.OriginalMessage is EndTurnMessage)
			{
				// the opponent's turn: its moves come through polls
				MessageCreator._StartPoll();
			}
		}

		if (caller != null)
		{
			// On failure only the error is passed and every other parameter gets its default; on
			// success the error is null.
			Call(caller, ok ? null : request.Error, ok ? reply : null);
		}
	}

	// Calls the delegate with the error and the reply's own fields, in order; missing ones get their default.
	static void Call(Delegate del, string error, Message reply)
	{
		ParameterInfo[] ps = del.Method.GetParameters();
		// DeclaredOnly takes just the concrete reply class's own fields, not the inherited error
		// field; for a RegisterReply and LoginHandler.RegisterReply(string error, string
		// newAccount), newAccount receives account.
		FieldInfo[] fields = reply == null ? new FieldInfo[0] :
			reply.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
		object[] args = new object[ps.Length];
		// The delegate must take at least one parameter, and that first parameter receives the
		// error string.
		args[0] = error;
		for (int i = 1; i < ps.Length; i++)
		{
			Type type = ps[i].ParameterType;
			object value = i - 1 < fields.Length ? fields[i - 1].GetValue(reply) : null;
			// A parameter with no field left, or whose type does not match the field at its
			// position, gets null or the value type's default, such as 0 for an int.
			if (value == null || !type.IsInstanceOfType(value))
			{
				value = type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			args[i] = value;
		}
		try
		{
			del.DynamicInvoke(args);
		}
		catch (TargetInvocationException e)
		{
			// This rethrows the delegate's own exception with its stack trace instead of the
			// reflection wrapper.
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	static void HandlePoll(PollReply poll)
	{
		// This is null when the reply is not a PollReply.
		if (poll == null)
		{
			return;
		}
		foreach (Message e in poll.events)
		{
			// Events already handled are skipped, so a resent list plays each move once.
			if (e.sequence <= ConnectionManager.lastReceivedSequence)
			{
				continue;
			}
			if (e is MatchFoundMessage)
			{
				ConnectionManager.lastReceivedSequence = e.sequence;
				StateMachine.Trigger(SM_EVENTS.StartOnlineGame);
				// Later events in this reply are left for a later poll, since the recorded
				// sequence stops at the match-found event.
				return;
			}
			Game game = Game.Instance;
			if (game == null || game.BoardLayout == null || !(PlayController.Instance is RemotePlayController))
			{
				return; // the match is not ready yet: the server sends it again with the next poll
			}
			// The sequence is recorded before the move, so a rejected move is not tried again; it
			// raises DesyncronizedEvent instead.
			ConnectionManager.lastReceivedSequence = e.sequence;
			if (!PlayOpponentMove(game, e))
			{
				DesyncronizedEvent();
			}
		}
	}

	// The opponent's move, played on the local game without sending it back to the server.
	static bool PlayOpponentMove(Game game, Message e)
	{
		Player.PLAYER_ID opponent = Game.OpponentOfPlayerID(game.LocalPlayerID);
		PlayController controller = PlayController.LocalInstance;

		if (e is DeployCreatureMessage)
		{
			DeployCreatureMessage m = (DeployCreatureMessage)e;
			return controller.DeployCreature(opponent, OpponentCard(game, opponent, m.card) as Creature, NodeAt(game, m.coordinate));
		}
		if (e is MoveCreatureMessage)
		{
			MoveCreatureMessage m = (MoveCreatureMessage)e;
			return controller.MoveCreature(opponent, game.Grid.GetCardWithID(m.cardId) as Creature, NodeAt(game, m.coordinate));
		}
		if (e is EndTurnMessage)
		{
			return controller.EndTurn(opponent);
		}
		if (e is ForfeitMessage)
		{
			// Polling stops before the forfeit is played, and a forfeit always counts as played.
			ConnectionManager._StopPoll();
			controller.Forfeit(opponent);
			return true;
		}
		if (e is ActivateAbilityMessage)
		{
			ActivateAbilityMessage m = (ActivateAbilityMessage)e;
			return controller.ActivateAbility(opponent, AbilityCard(game, opponent, m.card, m.sacrificeTargetId));
		}
		if (e is ActivateAbilityTargetNodeMessage)
		{
			ActivateAbilityTargetNodeMessage m = (ActivateAbilityTargetNodeMessage)e;
			return controller.ActivateAbilityWithTargetNode(opponent, AbilityCard(game, opponent, m.card, m.sacrificeTargetId), NodeAt(game, m.coordinate));
		}
		if (e is ActivateAbilityTargetCreatureMessage)
		{
			ActivateAbilityTargetCreatureMessage m = (ActivateAbilityTargetCreatureMessage)e;
			return controller.ActivateAbilityWithTargetCreature(opponent, AbilityCard(game, opponent, m.card, m.sacrificeTargetId),
				game.Grid.GetCardWithID(m.targetCardId) as Creature);
		}
		// Any other event type counts as played and raises no desync.
		return true;
	}

	static Node NodeAt(Game game, CoordinateData c)
	{
		return game.Grid.GetNode(c.x, c.y);
	}

	static Card AbilityCard(Game game, Player.PLAYER_ID opponent, CardData data, int sacrificeId)
	{
		Card card = OpponentCard(game, opponent, data);
		// A sacrifice id of 0 means no sacrifice; the choice is set on the card's ability before
		// the controller plays it.
		card.Ability.chosenSacrifice = sacrificeId != 0 ? game.Grid.GetCardWithID(sacrificeId) : null;
		return card;
	}

	// The card as the client knows it (board, hero, hand); a card it has not seen goes into the opponent's hand first.
	static Card OpponentCard(Game game, Player.PLAYER_ID opponent, CardData data)
	{
		Player player = game.PlayerWithID(opponent);
		// The card is looked up first on the board, then as the opponent's hero, then in the
		// opponent's hand.
		Card card = game.Grid.GetCardWithID(data.id);
		if (card == null && player.HeroCard != null && player.HeroCard.CardID == data.id)
		{
			card = player.HeroCard;
		}
		if (card == null)
		{
			card = player.HandCards.cards.Find(delegate(Card c) { return c.CardID == data.id; });
		}
		if (card == null)
		{
			// The copy is added to the hand so that later moves naming the same id find it there.
			card = CardManager.GetCopyOfCard(game, data.cardClass, data.id, opponent);
			player.HandCards.Add(card);
		}
		return card;
	}
}
