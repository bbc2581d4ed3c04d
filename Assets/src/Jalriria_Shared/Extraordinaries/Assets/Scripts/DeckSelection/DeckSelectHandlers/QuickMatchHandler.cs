/*
 * Quick-match variant of the deck selection flow. Start requests a match with the synchronised
 * deck's id. A successful reply starts polling, updates the status and passes the server's AI wait
 * time to the UI. Cancel sends a cancel request and moves to CANCELLING, and the reply either
 * returns the handler to NORMAL or resumes waiting.
 */
using System;
using UnityEngine;
using GarbeRio;

public class QuickMatchHandler : DeckSelectHandler {

	Action<int> delegateAITimer;

	public QuickMatchHandler(Action delStarting, Action<string> delStatusUpdate, Action delCancelled, Action<string> delError, Action<int> delAITimer ) : base(delStarting, delStatusUpdate, delCancelled, delError)
	{
		if (delAITimer == null)
			throw new ArgumentNullException("null delegate not allowed");

		delegateAITimer = delAITimer;
	}
	
	protected override void Start ()
	{
		MessageCreator._QuickMatch(QuickMatchReply, chosenDeck.deckId);
	}

	private void QuickMatchReply(string error, int AIwaitTime)
	{
		if (error == null)
		{
			MessageCreator._StartPoll(PollException);
			currentState = STATE.WAITING_FOR_MATCH;
			delegateStatusUpdate(Translations.GetString("UI_MATCH_IN_PROGRESS"));
			delegateAITimer(AIwaitTime);
		}
		else
		{
			// ERROR allows SelectDeck to start the whole flow again.
			currentState = STATE.ERROR;
			delegateError(error);
		}
	}

	public override void Cancel()
	{
		if (currentState != STATE.WAITING_FOR_MATCH)
			return;

		base.Cancel ();
		EventReporter.ReportEvent ("ONLINE_MATCH_PRESSED_BACK_WHILE_WAITING");

		// The request goes out before the state becomes CANCELLING. The reply handler then sets
		// the final state.
		MessageCreator._CancelQuickMatch(QuickMatchCancelled);
		currentState = STATE.CANCELLING;
	}

	private void QuickMatchCancelled(string error)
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
			// Cancel failed, so polling, which base.Cancel stopped, is restarted and the handler
			// waits for a match again.
			MessageCreator._StartPoll(PollException);
			currentState = STATE.WAITING_FOR_MATCH;
		}
	}

	protected override void PollException(string e)
	{
		base.PollException (e);
	}
}
