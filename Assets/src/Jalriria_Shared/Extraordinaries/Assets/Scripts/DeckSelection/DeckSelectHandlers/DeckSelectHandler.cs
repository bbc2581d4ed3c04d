/*
 * Abstract base for choosing a deck and entering an online match. SelectDeck checks the slot,
 * reports the choice and asks the server to synchronise the deck. The Synchronized callback saves
 * the returned deck, remembers its slot, moves to WAITING_FOR_MATCH and calls the subclass's Start
 * to request the actual match. currentState gates which calls take effect. Subclasses own cancel
 * and poll replies and report progress through the four UI callbacks.
 */
using System;
using UnityEngine;
using GarbeRio;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.GameEngine;

public abstract class DeckSelectHandler
{
	/// <summary>
	/// Starts at 1, so the constructor must set NORMAL explicitly; a default of 0 would match no
	/// member.
	/// </summary>
	protected enum STATE
	{
		NORMAL = 1,
		DECK_SYNC,
		WAITING_FOR_MATCH,
		CANCELLING,
		READY_TO_START,
		ERROR,
	};

	protected Action delegateStarting;
	protected Action<string> delegateStatusUpdate;
	protected Action delegateCancelled;
	protected Action<string> delegateError;

	protected DeckData chosenDeck;
	
	protected STATE currentState;

	public DeckSelectHandler(Action delStarting, Action<string> delStatusUpdate, Action delCancelled, Action<string> delError)
	{
		// All four callbacks are invoked later without null checks, so a missing one fails here
		// rather than mid-flow.
		if (delStarting == null || delStatusUpdate == null || delCancelled == null || delError == null)
			throw new ArgumentNullException("null delegate not allowed");

		delegateStarting = delStarting;
		delegateStatusUpdate = delStatusUpdate;
		delegateCancelled = delCancelled;
		delegateError = delError;

		currentState = STATE.NORMAL;
	}

	public void SelectDeck(int saveSlot)
	{

		// Only an idle or failed handler accepts a new selection, which prevents a second request
		// while syncing, waiting or cancelling.
		if (currentState != STATE.NORMAL && currentState != STATE.ERROR)
			return;

		delegateStarting();
	
		CardStorage cs = CardStorage.Instance;


		// delegateStarting has already fired, so on an invalid deck the UI gets an error call
		// after it. currentState is not changed and stays NORMAL or ERROR, so a retry is allowed.
		if (!(cs.IsDeckValidForPlaying(saveSlot)))
		{
			delegateError(Translations.GetString("UNKNOWN_ERROR_NOTIFICATION"));
			return;
		}

		EventReporter.ReportEvent("ONLINE_MATCH_CHOSE_DECK", true, false,
		                          "Deck Name", CardManager.GetCopyOfCard(CardStorage.Instance.GetDeck(saveSlot).heroId).Name);

		SynchronizeDeck(saveSlot);
	}

	public virtual void SynchronizeDeck(int saveSlot)
	{
		

		CardStorage cs = CardStorage.Instance;
		chosenDeck = cs.GetDeck(saveSlot);

		// An empty save slot is treated as a programming error and throws, instead of going
		// through delegateError.
		if (chosenDeck == null)
			throw new Exception("Selected deck is null");

		bool isDeckModified = cs.IsDeckModified(saveSlot);

		MessageCreator._SynchroniseDeck(Synchronized, chosenDeck, isDeckModified);

		currentState = STATE.DECK_SYNC;
	}

	private void Synchronized(string error, DeckData deck)
	{
		// A reply that arrives while cancelling is discarded and only reports the cancellation.
		if (currentState == STATE.CANCELLING)
		{
			delegateCancelled();
			return;
		}

		if (error == null)
		{
			delegateStatusUpdate(Translations.GetString("UI_FINDING_GAME"));
			
			CardStorage cs = CardStorage.Instance;
			// The deck returned by the server replaces chosenDeck, so the subclass's Start sends
			// the synchronised deck's deckId.
			cs.SaveSynchronisedDeck(deck);
			chosenDeck = deck;

			SaveManager.SetChosenDeck(deck.saveSlot);

			currentState = STATE.WAITING_FOR_MATCH;

			Start();
		}
		else
		{
			// Sync failure returns to NORMAL, letting SelectDeck be called again.
			delegateError(Translations.GetString("UI_ERROR_CONNECT_SERVER"));
			currentState = STATE.NORMAL;
		}
	}

	protected abstract void Start();
	
	/// <summary>
	/// Only stops polling and updates the status text; subclasses send the actual cancel request
	/// and move the state on.
	/// </summary>
	public virtual void Cancel()
	{
		if (currentState != STATE.WAITING_FOR_MATCH)
			return;

		delegateStatusUpdate(Translations.GetString("UI_CANCELLING_MATCH"));
		ConnectionManager._StopPoll();
	}
	
	protected virtual void PollException(string e)
	{
		ConnectionManager._StopPoll();
		// ERROR lets SelectDeck start again after a poll failure.
		currentState = STATE.ERROR;
		delegateError(e);
	}
}
