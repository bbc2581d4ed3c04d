/*
 * Builds the single-player opponent menu. On Start it reads the shared game state, clears stored
 * scenarios after a recorded victory, loads hero cards from the Heroes children and creates four
 * enemy tabs. Tabs either reuse scenarios kept in the game state or draw new ones from a shrinking
 * hero pool, so the same offers return until a win clears them. Picking a tab records the chosen
 * enemy and triggers the state machine. In simulation mode it instead rolls a result and passes it
 * to HandleGameResult.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;



public class SinglePlayerManager : MonoBehaviour {

	public static SinglePlayerManager Instance=null;

	void Awake()
	{
	}

	private SinglePlayerGame spg;
	/// <summary>
	/// Tab i sits at y = yOffset - i * EnemyTabHeight, so slot 2 is at 11.2 - 8.8334 = 2.3666.
	/// </summary>
	private const float EnemyTabHeight=4.4167f; // 5.3 * 5/6
	private const float yOffset = 11.2f;

	private EnemyTab[] enemyTabs = new EnemyTab[4];
	private GameObject[] heroGameObjects;
	private Hero[] heroes;
	private List<Hero> heroPool;

    private bool simulation = false;
    private static bool offlineModePopupShow = false;
	
	public Vector3 firstSlotPosition;
	
	void Start () {
        
		bool victory = true;
		
		spg = SinglePlayerGame.Instance;
		SinglePlayerGame.gameStarted = false;
		
		//Destroys the backup from game win result screen on main menue
		if(spg.gameWon != null && spg.gameWon == victory)
		{
			spg.ClearScenarios();
		}
		
		// Results are cleared on every start, so a recorded win clears the scenarios only once.
		spg.ClearResults();
		
        
		
		// Get heroes
		
		GameObject heroParent = this.transform.Find("Heroes").gameObject;
		int numHeroes = heroParent.transform.GetChildCount();
		heroGameObjects = new GameObject[numHeroes];
		heroes = new Hero[numHeroes];
		heroPool = new List<Hero>(numHeroes);
		
		int childIdx = 0;
		foreach(Transform child in heroParent.transform)
		{
			heroGameObjects[childIdx] = child.gameObject;
			string[] gnameParts = child.gameObject.name.Split(new char[] { '-' });
			// Each child name is split on '-', and the fourth part must parse as the hero card id;
			// fewer parts or non-numeric text throws here.
			int heroId = int.Parse(gnameParts[3]);
			heroes[childIdx] = CardManager.GetCopyOfCard(heroId) as Hero;
			childIdx++;
		}
		
		
		// Create tabs
		bool useTabType1 = false;
		// useTabType1 flips on each pass, so slots 0 and 2 use the normal prefab and slots 1 and 3
		// use the light one.
		for(int i=0;i<4;i++)
		{
			if(useTabType1 == false)
			{
				useTabType1 = true;

				GameObject prefabEnemyTab = Resources.Load("SP/EnemyTabNormal") as GameObject;
				GameObject enemyTab = Instantiate(prefabEnemyTab,new Vector3(0f, -i*EnemyTabHeight + yOffset, -0.1f), Quaternion.identity) as GameObject;
				enemyTab.SetActiveRecursively(false);
				UIButton enemyTabButton = enemyTab.GetComponent<UIButton>();
				enemyTabButton.AddValueChangedDelegate(EnemySelected);
				enemyTabButton.Data = i; // slot for scenario. We keep track of which hero goes in which slot
				
				EnemyTab et = enemyTab.GetComponent<EnemyTab>();
				enemyTabs[i] = et;
			}
			else if(useTabType1 == true)
			{
				GameObject prefabEnemyTab = Resources.Load("SP/EnemyTabLight") as GameObject;
				GameObject enemyTab = Instantiate(prefabEnemyTab,new Vector3(0f, -i*EnemyTabHeight + yOffset, -0.1f), Quaternion.identity) as GameObject;
				enemyTab.SetActiveRecursively(false);
				UIButton enemyTabButton = enemyTab.GetComponent<UIButton>();
				enemyTabButton.AddValueChangedDelegate(EnemySelected);
				enemyTabButton.Data = i; // slot for scenario. We keep track of which hero goes in which slot
				
				EnemyTab et = enemyTab.GetComponent<EnemyTab>();
				enemyTabs[i] = et;
				useTabType1 = false;
			}

		}
		
		InitScenarioTabs();
        Instance = this;

		OpenOfflineTutorialPopup();
	} 
	
	
	
	// Inits all of the scenario tabs
	private void InitScenarioTabs()
	{
		ClearEnemyTabs();
		
		PopulateHeroPool();
		PopulateEnemyList();
	}
	
	private void PopulateHeroPool()
	{
		heroPool.Clear();
		for(int i=0;i<heroes.Length;i++)
		{
			heroPool.Add(heroes[i]);
		}
	}
	
	
	// Populates current enemies
	private void PopulateEnemyList()
	{
		// Slots fill in order. At level 5 the tabs get levels 4, 5, 5, then 6 or 7 on a coin flip.
		// At level 1 only three slots are filled. Near the cap the last slot may stay empty, so no
		// tab goes above level 150.
		int slot = 0;
		int level = XPManager.Instance.currentLevel;
		
		if(level >= 2)
		{
			// Level -1 scenario
			InitEnemyTab(ref slot, level-1);
		}
		// Two scenarios at the current level
		InitEnemyTab(ref slot,level);
		InitEnemyTab(ref slot,level);
		// Level +1, or +2 scenario
		float rand = Random.Range(0f, 1f);
		if(rand < 0.5 && level <= 149)
		{
			InitEnemyTab(ref slot,level+1);
		}
		else if(level <= 148)
		{
			InitEnemyTab(ref slot,level+2);
		}
	}
	
	private void InitEnemyTab(ref int slot, int level)
	{
		
		// A scenario already stored for the slot is reused. Only empty slots draw a new scenario
		// and hero.
		if(spg.currentScenarios[slot] == null)
		{

			EnemyScenario.ScenarioType st = EnemyScenario.GetRandomScenario(level);
			// Get a valid random hero from pool
			int idx = UnityEngine.Random.Range(0, heroPool.Count);
			Hero h = heroPool[idx];
			// Removing the drawn hero keeps two tabs from showing the same hero. The pool must
			// have a hero for each new slot: on an empty list Range returns 0 and the index
			// throws.
			heroPool.RemoveAt(idx);
			// Match gameobject to hero;
			int heroIdx = -1;
			for(int i=0;i<heroes.Length;i++)
			{
				if(heroes[i] == h)
				{
					heroIdx = i;
					break;
				}
			}
			if(heroIdx == -1)
			{
				// Returning here skips slot++, so the next call fills the same slot.
				return;
			}
			GameObject heroGameObject = CardToPrefab.GetMiniCardInstanceForMenus(heroes[heroIdx],false,true);
			enemyTabs[slot].Init(st, h, level, heroIdx, heroGameObject);
			spg.currentScenarios[slot] = enemyTabs[slot].scenario;
		}
		else
		{
			// Load from existing scenario
			EnemyScenario es = spg.currentScenarios[slot];
			enemyTabs[slot].Init(es, heroGameObjects[es.heroIndex]);
		}
		slot++;
		
	}
	
	
	private void ClearEnemyTabs()
	{
		for(int i=0;i<heroGameObjects.Length;i++)
		{
			heroGameObjects[i].transform.parent = null;
			heroGameObjects[i].SetActiveRecursively(false);
		}
		spg.chosenEnemy = null;
	}
	
	
	private void EnemySelected(IUIObject obj)
	{
		int slot = (int) ((IEZDragDrop)obj).Data;
		SinglePlayerGame.gameStarted = true;
		spg.chosenEnemy = enemyTabs[slot].scenario;
        EventReporter.ReportEvent("SINGLE_PLAYER_CHOSE_OPPONENT", true, false, new string[] { "Opponent Hero Name", spg.chosenEnemy.hero.Name });
        if (!this.simulation)
        {
            StateMachine.Trigger(SM_EVENTS.AIOpponentSelected);
        }
        else
        {
            // Below 0.6 the result is a win and below 0.9 a loss. The remaining 10% keeps the
            // earlier gameWon, which must then be non-null for .Value.
            float rand = UnityEngine.Random.Range(0f, 1f);
            if (rand < 0.6)
            {
                spg.gameWon = true;
            }
            else if (rand < 0.9)
            {
                spg.gameWon = false;
            }
            else
            {
                
            }
            this.HandleGameResult(spg.gameWon.Value, 600);
        }

       
		
	}
	
	public void HandleGameResult(bool victory, int XPGained)
	{
		// Any victory counts as winning trophies. In simulation the tabs are rebuilt first, and
		// then the stored scenarios are cleared.
		bool wonFirstScenarioOnly = false;
		
		if(victory)
		{
			wonFirstScenarioOnly = true;
		}

		bool wonTrophies = false;
		if(wonFirstScenarioOnly)
			wonTrophies = true;

        if (wonTrophies && simulation)
        {
            this.InitScenarioTabs();
        }

        //Destroys the backup from game win result screen on main menue
		if(wonTrophies)
		{
			spg.ClearScenarios();
		}
	}
	
	
	
	public void OpenScenarioInfoPopup()
	{
		string s = Translations.GetString(1151);
		SimplePopup._PopupSmall().Initialize(null,string.Empty,s,true, -35f,false,false,true,true);
	}
	
	public void InvokeSecondScenarioInfoPopup(bool response)
	{
		UIManager.instance.LockInput();
		// Input stays locked for the 0.3 second delay and is unlocked when the second popup opens.
		Invoke("OpenSecondScenarioInfoPopup", 0.3f);
	}
	
	public void OpenSecondScenarioInfoPopup()
	{
		UIManager.instance.UnlockInput(false);
		string s = Translations.GetString(1152);
		SimplePopup._PopupSmall().Initialize(null,string.Empty,s,true, -35f,false,false,true,true);
	}

	private void OpenOfflineTutorialPopup()
	{
		if(SinglePlayerGame.offlineGame && !offlineModePopupShow)
		{
			string s = Translations.GetString(1165);
			SimplePopup._PopupSmall().Initialize(null,string.Empty,s,true, -35f,false,false,true,true);

			// Because the flag is static, the offline notice is shown once even when the menu
			// reloads.
			offlineModePopupShow = true;
		}
	}
}
