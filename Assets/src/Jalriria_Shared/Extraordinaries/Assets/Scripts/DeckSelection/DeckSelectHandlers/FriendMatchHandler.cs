/*
 * Friend-match variant of the deck selection flow. After the deck is synchronised, Start either
 * joins the game whose code is in FriendMatch.joinCode or creates a new game. On creation it polls
 * and shows the server-issued code. Cancel sends a cancel request and keeps the handler in
 * CANCELLING until the reply either ends the wait or restores it.
 */
using System;
using UnityEngine;
using GarbeRio;

public class FriendMatchHandler : DeckSelectHandler {

	Action<int> delegateGameCode;

	public FriendMatchHandler(Action delStarting, Action<string> delStatusUpdate, Action delCancelled, Action<string> delError, Action<int> delCode ) : base(delStarting, delStatusUpdate, delCancelled, delError)
	{
		if (delCode == null)
			throw new ArgumentNullException("null delegate not allowed");
		
		delegateGameCode = delCode;
	}
	
	protected override void Start()
	{
		// FriendMatch.joining and joinCode are shared static state, set elsewhere before this
		// handler runs.
		if (FriendMatch.joining)
			MessageCreator._JoinFriendGame(JoinGame, chosenDeck.deckId, FriendMatch.joinCode);
		else
			MessageCreator._CreateFriendGame(CreateGame, chosenDeck.deckId);
	}

	private void CreateGame(string error, int gameCode)
	{
		if (error == null)
		{
			MessageCreator._StartPoll(PollException);
			// Storing the code in FriendMatch.joinCode lets other code read it, and the UI also
			// receives it through delegateGameCode.
			FriendMatch.joinCode = gameCode;
			delegateStatusUpdate(Translations.GetString("UI_WAIT_FOR_GAME_CODE"));
			delegateGameCode(gameCode);
			currentState = STATE.WAITING_FOR_MATCH;
		}
		else
		{
			// On error the state is not changed; Synchronized has already set WAITING_FOR_MATCH
			// before calling Start.
			delegateError(error);
		}
	}

	private void JoinGame(string error)
	{
		// A successful join hands over to the state machine directly, with no polling or state
		// change here.
		if (error == null)
			StateMachine.Trigger(SM_EVENTS.StartOnlineGame);
		else
			delegateError(error);
	}

	public override void Cancel ()
	{
		if (currentState != STATE.WAITING_FOR_MATCH)
			return;

		base.Cancel ();
		EventReporter.ReportEvent ("FRIEND_PRESSED_BACK_WHILE_WAITING");

		// Set before the request, so a late deck-sync reply in Synchronized is treated as
		// cancelled.
		currentState = STATE.CANCELLING;
		MessageCreator._CancelFriendGame(MatchCancelled);
	}

	private void MatchCancelled(string error)
	{
		if (error == null)
		{
			delegateCancelled();
			currentState = STATE.NORMAL;
		}
		else
		{
			Debug.Log(error);
			delegateStatusUpdate(error);
			// Cancel failed, so polling, which base.Cancel stopped, is restarted and waiting
			// resumes.
			MessageCreator._StartPoll(PollException);
			currentState = STATE.WAITING_FOR_MATCH;
		}
	}

	protected override void PollException(string e)
	{
		base.PollException (e);
	}
}
