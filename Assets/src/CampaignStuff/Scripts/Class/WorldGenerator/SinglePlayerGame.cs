/// <summary>
/// A lazily created singleton holds one single-player match's state: four offered scenarios, the
/// chosen enemy and a nullable win flag. Static flags track whether a game is under way and whether
/// play is offline. The offline flag is computed from the session id only when the instance is
/// created, so ResetState makes the next access recompute it. SetResult records the outcome and
/// awards XP only when online.
/// </summary>
public class SinglePlayerGame
{
	public static bool gameStarted = false;
	public bool? gameWon = null;
	public EnemyScenario[] currentScenarios = new EnemyScenario[4];
	public EnemyScenario chosenEnemy;

	private static SinglePlayerGame instance;

	public static bool offlineGame = true;

	private SinglePlayerGame()
	{

	}
	
	public static void Init()
	{
		instance = Instance;
	}
	
	public static SinglePlayerGame Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new SinglePlayerGame();
				// A session id of -1 marks the game as offline.
				offlineGame = (ConnectionManager.SessionId == -1);
			}
			return instance;
		}    
	}
	
	public static void ResetState()
	{
		instance = null;
		gameStarted = false;
	}

	public void SetResult(bool won, bool forfeit)
    {
        gameWon = won;

        if (offlineGame)
            return;
        if (won)
        {
            XPManager._GainedXP(GetXPGainFromScenario());
        }
        else
        {
            // A loss without forfeit earns a flat 50 XP; a forfeit earns nothing.
            if (forfeit == false)
                XPManager._GainedXP(50);
            else
                XPManager._GainedXP(0);
        }
	}

	public void ClearResults()
	{
		gameWon = null;
	}

	public int GetXPGainFromScenario()
	{
		int xp1 = SPConfig.XpFromWinning(chosenEnemy.level);
		// Each star above 3 adds 25 XP and each star below 3 subtracts 25, so 5 stars adds 50 and
		// 1 star subtracts 50. chosenEnemy must be set before this is called.
		int xp2 = 25 * (chosenEnemy.starRating - 3);
		int xp3 = EnemyScenario.GetScenarioBonus((int)chosenEnemy.scenarioType) * 15;
		int retval = xp1 + xp2 + xp3;
		return retval;
	}

	public void ClearScenarios()
	{
		for(int i=0;i<currentScenarios.Length;i++)
		{
			currentScenarios[i] = null;
		}
	}

	#region Static methods

	public static void PlayDeckSelected(int saveSlot)
	{
		EventReporter.ReportEvent("SINGLE_PLAYER_CHOSE_DECK", true, false, new string[] { "Deck Name", GarbeRio.GameEngine.CardManager.GetCopyOfCard(CardStorage.Instance.GetDeck(saveSlot).heroId).Name });
		GridTest.StartOfflineGame(false, saveSlot);
	}

	public static bool IsScenario(EnemyScenario.ScenarioType scenarioType)
	{
		// With no instance or no game started, this returns false before chosenEnemy is read.
		if(instance == null || SinglePlayerGame.gameStarted == false)
		{
			return false;
		}

		if(instance.chosenEnemy.scenarioType == scenarioType)
		{
			return true;
		}
		return false;
	}

	public static string GetLayout()
	{
		if(instance != null && SinglePlayerGame.gameStarted == true)
		{
			EnemyScenario.ScenarioType st = instance.chosenEnemy.scenarioType;
			return EnemyScenario.GetLayout(st);
		}
		return null;
	}

	public static int GetStarRatingForLevel(int enemyLevel)
	{
		if(enemyLevel >= 1 && enemyLevel <= 4)
		{
			return 1;
		}
		else if(enemyLevel >= 5 && enemyLevel <= 10)
		{
			return 2;
		}
		else if(enemyLevel >= 11 && enemyLevel <= 18)
		{
			return 3;
		}
		else if(enemyLevel >= 19 && enemyLevel <= 28)
		{
			return 4;
		}
		else if(enemyLevel >= 29 && enemyLevel <= 40)
		{
			return 5;
		}
        else if (enemyLevel >= 41 && enemyLevel <= 150)
        {
            return 5;
        }
		else
		{
			throw new System.Exception("Invalid enemy level " + enemyLevel);
		}
	}

	#endregion
}
