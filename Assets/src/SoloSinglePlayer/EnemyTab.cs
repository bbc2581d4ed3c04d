/*
 * Fills one enemy tab in the single-player screen. Awake finds the named child labels and the face
 * anchor. Either Init overload then stores an EnemyScenario, writes the hero name, scenario name
 * and level into the labels, reparents the hero image under the anchor and activates the whole
 * tab.
 */
using UnityEngine;
using System;

public class EnemyTab : MonoBehaviour {
    #region Configuration Variables
    private SpriteText scenarioLabel;
    private SpriteText heroLevelLabel;
    private SpriteText heroNameLabel;
    private Transform heroImagePosition;
    #endregion

    #region Public Variables
    [HideInInspector]
    public EnemyScenario scenario;
    #endregion

    #region Unity Scene Methods
    void Awake() {
        // The children "ScenarioLabel", "HeroNameLabel", "HeroLevelLabel" and "EnemyFace" are
        // found by name, so the prefab's child names must match these strings.
        scenarioLabel = base.transform.FindChild("ScenarioLabel").gameObject.GetComponent<SpriteText>();
        heroNameLabel = base.transform.FindChild("HeroNameLabel").
        gameObject.GetComponent<SpriteText>();
        heroLevelLabel = base.transform.FindChild("HeroLevelLabel").
        gameObject.GetComponent<SpriteText>();
        heroImagePosition = base.transform.FindChild("EnemyFace").gameObject.transform;
        if (scenarioLabel == null || heroNameLabel == null || heroLevelLabel == null)
        {
            throw new Exception("Enemy tab Label(s) were missing!");
        }
    }
    #endregion
    #region Public Methods

    public void Init(EnemyScenario.ScenarioType scenarioType, GarbeRio.GameEngine.Hero hero, int level, int heroIndex, GameObject heroImage)
    {
        // This overload computes the star rating from the level and builds a new scenario, while
        // the other overload reuses a scenario given to it.
        int starRating = SinglePlayerGame.GetStarRatingForLevel(level);
        scenario = new EnemyScenario(scenarioType, hero, level, starRating, heroIndex);
        heroNameLabel.Text = Translations.GetString(hero.NameKey).ToUpper();
        scenarioLabel.Text = EnemyScenario._GetScenarioName(scenarioType);
        heroLevelLabel.Text = string.Format(Translations.GetString(Translations.LEVEL_TEXT), level);
        SetHeroImage(heroImage);
        
        gameObject.SetActiveRecursively(true);
    }
	
    public void Init(EnemyScenario scenario, GameObject heroImage)
	{
        this.scenario = scenario;
        heroNameLabel.Text = Translations.GetString(scenario.hero.NameKey).ToUpper();
        scenarioLabel.Text = scenario.GetScenarioName();
        heroLevelLabel.Text = string.Format(Translations.GetString(Translations.LEVEL_TEXT), scenario.level);
        SetHeroImage(heroImage);
		
        gameObject.SetActiveRecursively(true);
    }

    #endregion
    #region Private Methods
    private void SetHeroImage(GameObject heroImage)
    {
        // The image is parented to the anchor and then moved to the anchor's world position, so it
        // sits exactly on it.
        heroImage.transform.parent = heroImagePosition;
        heroImage.transform.position = heroImagePosition.position;
    }
    #endregion
}
