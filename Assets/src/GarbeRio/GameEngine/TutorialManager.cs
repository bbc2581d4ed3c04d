namespace GarbeRio.GameEngine
{
	/// <summary>
	/// Which tutorial runs now, which ones are done (kept through SaveManager), and the flags of a running tutorial.
	/// </summary>
	public class TutorialManager
	{
		// The values 1..7 are the Help menu's tutorial list (HelpScrollList) and SinglePlayerDecks' tutorial decks.
		public enum TutorialProgress
		{
			FIRST_SCREEN = 0,
			RULES_1 = 1,
			RULES_2 = 2,
			RULES_3 = 3,
			SHOP_STARTER = 4,
			AI_STARTER = 5,
			SHOP_BOOSTER = 6,
			MY_COLLECTION = 7,
			UNDONE = 8,
			DONE = 9
		}

		// The order in which a new player goes through them.
		public static readonly TutorialProgress[] Chain = {
			TutorialProgress.RULES_1, TutorialProgress.RULES_2, TutorialProgress.RULES_3,
			TutorialProgress.SHOP_STARTER, TutorialProgress.AI_STARTER, TutorialProgress.SHOP_BOOSTER };

		private static TutorialManager _instance;
		private static bool gameStarted;

		public static bool startedFromMenu;
		public static bool shopTutorialStarted;
		public static bool playerWon;

		public TutorialScenario chosenEnemy;
		private TutorialProgress currentTutorial;

		public static TutorialManager Instance
		{
			get
			{
				if (_instance == null)
				{
					// The constructor reads saved progress, so the first access after Release
					// starts again from SaveManager.
					_instance = new TutorialManager();
				}
				return _instance;
			}
		}

		public static void Release()
		{
			_instance = null;
			GameStarted = false;
			startedFromMenu = false;
			shopTutorialStarted = false;
		}

		/// A tutorial match is on; the engine's tutorial rules (Customization) follow it.
		public static bool GameStarted
		{
			get { return gameStarted; }
			set
			{
				gameStarted = value;
				// Passing false never touches Instance, so Release can reset this without building
				// a new manager. UNDONE clears all three tutorial flags.
				TutorialProgress t = value ? Instance.CurrentTutorial : TutorialProgress.UNDONE;
				Customization.tutorialGameStarted = value;
				Customization.tutorialOne = t == TutorialProgress.RULES_1;
				Customization.tutorialTwo = t == TutorialProgress.RULES_2;
				Customization.tutorialThree = t == TutorialProgress.RULES_3;
			}
		}

		private TutorialManager()
		{
			currentTutorial = NextInChain();
			// Reaching this point means nothing was skipped and RULES_1 is not done. With no bits
			// set at all, a new player sees FIRST_SCREEN first.
			if (currentTutorial == TutorialProgress.RULES_1 && SaveManager.GetTutorialsDone() == 0)
			{
				currentTutorial = TutorialProgress.FIRST_SCREEN;
			}
		}

		public TutorialProgress CurrentTutorial
		{
			get { return currentTutorial; }
			set { currentTutorial = value; }
		}

		public bool IsOneOfTheFirstThreeTutorials
		{
			get
			{
				return currentTutorial == TutorialProgress.RULES_1 || currentTutorial == TutorialProgress.RULES_2
					|| currentTutorial == TutorialProgress.RULES_3;
			}
		}

		public bool IsTutorialDone(TutorialProgress tutorial)
		{
			if (tutorial == TutorialProgress.DONE)
			{
				// DONE has no bit of its own. It counts as done once NextInChain finds nothing
				// left, which includes a saved skip.
				return NextInChain() == TutorialProgress.DONE;
			}
			// Bit n stands for the tutorial with value n. RULES_1 and RULES_2 done give 2 + 4 = 6.
			return (SaveManager.GetTutorialsDone() & (1 << (int)tutorial)) != 0;
		}

		/// The current tutorial was played to its end: kept, told to the server (offline, kept only here), and the next one of the chain chosen
		/// (a tutorial started from the Help menu returns there instead).
		public void Completed()
		{
			SaveManager.SetTutorialsDone(SaveManager.GetTutorialsDone() | (1 << (int)currentTutorial));
			if (ConnectionManager.SessionId != -1)
			{
				MessageCreator._UserCompletedTutorial(ServerReply, (int)currentTutorial);
			}
			if (!startedFromMenu)
			{
				currentTutorial = NextInChain();
			}
		}

		/// The player quit the tutorial (the in-game menu's quit, or Skip on the tutorial screen).
		public void UserSkippedTutorial()
		{
			// A tutorial replayed from the menu is never saved as skipped.
			if (startedFromMenu)
			{
				return;
			}
			SaveManager.SetTutorialSkipped(true);
			if (ConnectionManager.SessionId != -1)
			{
				MessageCreator._UserSkippedTutorial(ServerReply);
			}
			currentTutorial = TutorialProgress.DONE;
		}

		private TutorialProgress NextInChain()
		{
			if (SaveManager.GetTutorialSkipped())
			{
				return TutorialProgress.DONE;
			}
			foreach (TutorialProgress t in Chain)
			{
				// Walks the chain in Chain order, not by value. If only RULES_2 is done, RULES_1
				// is still returned. MY_COLLECTION is never chosen here.
				if ((SaveManager.GetTutorialsDone() & (1 << (int)t)) == 0)
				{
					return t;
				}
			}
			return TutorialProgress.DONE;
		}

		private static void ServerReply(string error)
		{
			if (error != null)
			{
				// Only logged; the bit was already saved locally in Completed.
				UnityEngine.Debug.LogWarning("Tutorial progress not sent: " + error);
			}
		}
	}
}
