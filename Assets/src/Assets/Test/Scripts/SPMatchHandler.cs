/*
 * Turns deck selection into an immediate offline game: SynchronizeDeck stores the chosen save slot
 * and calls Start, which passes it to GridTest.StartOfflineGame.
 */
using System;
using GarbeRio.GameEngine;

public class SPMatchHandler : DeckSelectHandler 
{
    private int saveSlot;
    
    public SPMatchHandler(Action delStarting, Action<string> delStatusUpdate, Action delCancelled, Action<string> delError)
        : base(delStarting, delStatusUpdate, delCancelled, delError)
    {
    }
    
    protected override void Start()
    {
        GridTest.StartOfflineGame(false, saveSlot);
    }

    public override void SynchronizeDeck(int saveSlot)
    {
        this.saveSlot = saveSlot;
        Start();
    }
}
