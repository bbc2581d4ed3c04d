/*
 * Shows the end-of-match result. HandleGameOverEvent stores the winner and victory type, reports
 * an analytics event and picks the result and result_reason codes. When the UI mode becomes
 * GAME_OVER, the Show coroutine waits for fights and animations to end. In online games it also
 * waits for the server's XP value through UpdateXP. It then hands everything to the ResultScreen,
 * or to the tutorial controller in tutorials. Player data comes from MainSupport at Start and can
 * be replaced through UpdateDataSources or OpponentData before Show reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarbeRio.GameEngine;
using static GarbeRio.GameEngine.Player;
using GarbeRio.Extraordinaries.Server;
using GarbeRio.Extraordinaries;
using UnityEngine;

public class IfGameOverScreen : MonoBehaviour
{
    GarbeRio.GameEngine.Game.VictoryType victoryType;
    /// <summary>
    /// Keeps Show from displaying the result twice if GAME_OVER is entered more than once.
    /// </summary>
    bool showing = false;
    PLAYER_ID winner;
    InitPlayerData myData;
    InitPlayerData opponentData;
    int XPGained;
    /// <summary>
    /// Set by UpdateXP once the server value has arrived; Show polls it.
    /// </summary>
    bool XPGainedUpdated;
    bool LeveledUp;

    int result = 1;
    /// <summary>
    /// result_reason stays 1 if the game-over event reports a victory type that none of the cases
    /// below handle.
    /// </summary>
    int result_reason = 1;

    void Start()
    {
        MainGameUIController.UIModeChanged += HandleUIModeChanged;
        Game.Instance.GameOverEvent += HandleGameOverEvent;
        
        // Can be null here; Show substitutes an empty InitPlayerData.
        this.myData = MainSupport.MyData;
    }


    void OnDisable()
    {
        MainGameUIController.UIModeChanged -= HandleUIModeChanged;
        if(Game.Instance != null)
            Game.Instance.GameOverEvent -= HandleGameOverEvent;
    }


    void HandleUIModeChanged(MainGameUIController.UI_MODE newMode,
                             MainGameUIController.UI_MODE oldMode)
    {
        if(newMode == MainGameUIController.UI_MODE.GAME_OVER)
            StartCoroutine(Show());
    }


    void HandleGameOverEvent(PLAYER_ID aWinner,
                             Game.VictoryType vt)
    {
        winner = aWinner;
        victoryType = vt;

        // Each victory type maps to an analytics event and a result_reason code. Timeouts report
        // MATCH_TIMED_OUT either way but keep separate codes. For example, a local Domination win
        // reports MATCH_WON with reason Domination and sets result_reason 1184 and result 1294.
        if(aWinner == Game.Instance.LocalPlayerID)
        {
            switch(vt)
            {
                case Game.VictoryType.Conquer:
                    EventReporter.ReportEvent("MATCH_WON", true, false,
                                              "Reason", "Conquest");
                    result_reason = 1186;
                    break;
                case Game.VictoryType.Domination:
                    EventReporter.ReportEvent("MATCH_WON", true, false,
                                              "Reason", "Domination");
                    result_reason = 1184;
                    break;
                case Game.VictoryType.Forfeit:
                    EventReporter.ReportEvent("MATCH_WON", true, false,
                                              "Reason", "Forfeit");
                    result_reason = 1304;
                    break;
                case Game.VictoryType.Time_Out:
                    EventReporter.ReportEvent("MATCH_TIMED_OUT", true, false);
                    result_reason = 1183;
                    break;
                default:
                    break;
            }
        }        
        else
        {
            switch(vt)
            {
                case Game.VictoryType.Conquer:
                    EventReporter.ReportEvent("MATCH_LOST", true, false,
                                              "Reason", "Conquest");
                    result_reason = 1293;
                    break;
                case Game.VictoryType.Domination:
                    EventReporter.ReportEvent("MATCH_LOST", true, false,
                                              "Reason", "Domination");
                    result_reason = 1292;
                    break;
                case Game.VictoryType.Forfeit:
                    EventReporter.ReportEvent("MATCH_LOST", true, false,
                                              "Reason", "Forfeit");
                    result_reason = 1187;
                    break;
                case Game.VictoryType.Time_Out:
                    EventReporter.ReportEvent("MATCH_TIMED_OUT", true, false);
                    result_reason = 1188;
                    break;
                default:
                    break;
            }
        }
        // Lost_Connection matches no case above, so it reaches default in either branch and gets
        // its code here regardless of who won.
        if(vt == Game.VictoryType.Lost_Connection)
        {
            result_reason = 1197;
        }

        // result depends only on whether the local player won.
        if(aWinner == Game.Instance.LocalPlayerID)
        {
            result = 1294;
        }
        else
        {
            result = 1295;
        }
    }


    IEnumerator Show()
    {

        // Nothing is displayed while a fight is still running; this is checked once per frame.
        while(MainGameUIController.Instance.OngoingFight)
            yield return new WaitForEndOfFrame();

        UIManager.instance.LockInput();

        // A second run exits here, after input has already been locked.
        if(showing)
            yield break;

        showing = true;

        bool localPlayerWon = winner == Game.Instance.LocalPlayerID;

        // The result screen is found by its instantiated clone name; if it is not in the scene, rs
        // is null and the next line throws.
        GameObject rs = GameObject.Find("ResultScreen(Clone)");
        ResultScreen resultScreen = rs.transform.GetComponentInChildren<ResultScreen>();

        // Missing player data is replaced by empty instances so the rating and rank fields below
        // can be read.
        if(myData == null)
            myData = new InitPlayerData();
        if(opponentData == null)
            opponentData = new InitPlayerData();

        XPGained = 0;
        // XPManager's XPGained is nullable; no value counts as 0 XP.
        if(XPManager.Instance.XPGained != null)
        {
            XPGained = (int)XPManager.Instance.XPGained;
        }
        // wait until animations are done to avoid conflicts with XP levelup
        while(MainGameUIController.Instance.OngoingAnimation
              && Game.Instance.Type != GarbeRio.GameEngine.Game.GameType.TUTORIAL)
            yield return new WaitForSeconds(0.5f);

        LeveledUp = false;
        XPGainedUpdated = false;
        // Only online, non-tutorial games wait for the server's XP; offline and tutorial games
        // keep the local value and LeveledUp stays false.
        if(!SinglePlayerGame.offlineGame && Game.Instance.Type != Game.GameType.TUTORIAL)
        {
            // wait for the true value of the XP gain
            LoaderIcon loader = LoaderIcon.Get();
            loader.SetFeedbackText(Translations.GetString(1182), false);
            StartCoroutine(UpdateXP());

            // Polled every frame, with the loader's feedback text showing until UpdateXP sets the
            // flag.
            while(!XPGainedUpdated)
                yield return new WaitForEndOfFrame();
            loader.Disable(2);
        }

        // Single-player games show the result without rating data; offline ones pass 0 XP and no
        // level-up.
        if(SinglePlayerGame.gameStarted)
        {
            if(SinglePlayerGame.offlineGame)
                resultScreen.BringIn(result, result_reason, localPlayerWon, true, true, 0, false);
            else
                resultScreen.BringIn(result, result_reason, localPlayerWon, true, false, XPGained, LeveledUp);
        }
        else if(Game.Instance.Type == Game.GameType.TUTORIAL)
        {
            // The outcome is stored for the tutorial manager, and the tutorial UI then takes over;
            // no ResultScreen is brought in for tutorials.
            TutorialManager.playerWon = localPlayerWon;
            
            if(TutorialManager.Instance.CurrentTutorial == TutorialManager.TutorialProgress.AI_STARTER)
            {
                if(localPlayerWon)
                    TutorialUIController.Instance.Tutorial5Ending();
                else
                    TutorialUIController.Instance.Tutorial5Failed();
            }
            else
                TutorialUIController.Instance.SetTutorialUI();
        }
        else if(Game.Instance.Type != Game.GameType.FRIEND_MATCH)
        {
            // A real win shows the local player's if-won changes and the opponent's if-lost
            // changes. A loss, or any disconnect even when won, uses the opposite pair.
            if(localPlayerWon && victoryType != Game.VictoryType.Lost_Connection)
            {
                resultScreen.BringIn(result, result_reason, localPlayerWon,
                                     myData.ratingChangeIfWon, myData.rankChangeIfWon,
                                     opponentData.rank, opponentData.ratingChangeIfLost,
                                     opponentData.rankChangeIfLost, XPGained, LeveledUp);
            }
            else
            {
                resultScreen.BringIn(result, result_reason, localPlayerWon,
                                     myData.ratingChangeIfLost, myData.rankChangeIfLost,
                                     opponentData.rank, opponentData.ratingChangeIfWon,
                                     opponentData.rankChangeIfWon, XPGained, LeveledUp);
            }
        }
        else
        {
            // Friend matches pass zero for every rating and rank change and then show the
            // opponent's current rating and rank; both branches make the same calls.
            if(localPlayerWon && victoryType != Game.VictoryType.Lost_Connection)
            {
                resultScreen.BringIn(result, result_reason, localPlayerWon, 0, 0, 0, 0, 0, XPGained, LeveledUp);
                resultScreen.UpdateOpponentData(opponentData.rating, opponentData.rank);
            }
            else
            {
                resultScreen.BringIn(result, result_reason, localPlayerWon, 0, 0, 0, 0, 0, XPGained, LeveledUp);
                resultScreen.UpdateOpponentData(opponentData.rating, opponentData.rank);
            }
        }
    }


    IEnumerator UpdateXP()
    {
        // The level is taken before Refresh so it can be compared with the level after the server
        // reply.
        int oldCurrentLevel = SPConfig.GetLevelWithXP(XPManager.Instance.Experience);

        // update XP as soon as possible
        StartCoroutine(XPManager.Instance.Refresh(false));
        Debug.Log("XP gain sent to server: "+XPGained);

        // wait for the true value of the XP gain
        while(XPManager.Instance.waitingForRewardResults)
            yield return null;

        // The server multiplier is applied to the locally sent gain and truncated. For example, 30
        // XP at 1.5 gives 45, and 25 at 1.5 gives 37.5, cut to 37.
        int trueXPGain = (int)(XPGained*XPManager.Instance.multiplier);
        Debug.Log("XP gain after server: "+trueXPGain);

        // check for level up
        if(oldCurrentLevel < SPConfig.GetLevelWithXP(XPManager.Instance.Experience))
            LeveledUp = true;

        XPGained = trueXPGain;
        // Set last, so Show reads XPGained and LeveledUp only after both are final.
        XPGainedUpdated = true;
    }


    void click(bool response)
    {
        // Stops any coroutine this component started, such as Show, UpdateXP or the XP refresh,
        // before the state machine moves on.
        StopAllCoroutines();

        // Only a local AI game started as a single-player game goes to OfflineGame; every other
        // case fires GameOver.
        switch(Game.Instance.Type)
        {
            case Game.GameType.LOCAL_AI:
                if(SinglePlayerGame.gameStarted)
                    StateMachine.Trigger(SM_EVENTS.OfflineGame);
                else
                    StateMachine.Trigger(SM_EVENTS.GameOver);
                break;
            default:
                StateMachine.Trigger(SM_EVENTS.GameOver);
                break;
        }
    }

    #region public getters & setters
    public InitPlayerData OpponentData
    {
        get { return opponentData; }
        set { this.opponentData = value; }
    }
    #endregion

    #region data update
    /// <summary>
    /// Replaces both data sets that Show reads; this takes effect only if called before Show
    /// reaches the result screen.
    /// </summary>
    public void UpdateDataSources(InitPlayerData newMyData, InitPlayerData newOpponentData)
    {
        this.myData = newMyData;
        this.opponentData = newOpponentData;
    }
    #endregion
}
