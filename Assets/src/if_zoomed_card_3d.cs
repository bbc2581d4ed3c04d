/*
 * Fills in and fades a zoomed card view. Setting Card replaces any earlier full card sprite with a
 * new one under fadeParent, then runs InitializeStats. InitializeStats writes the translated name,
 * description and ability text, shows or hides strength, the elite cost background, the loyalty
 * cost pips and the hero faction icons, and positions them. FadeIn and FadeOut tween the texts
 * between clear and their display colors and fade the sprites, then pass on to the base class.
 * Awake must run before InitializeStats, because it fills the loyalty array and records the icons'
 * original scales.
 */
using UnityEngine;
using System.Collections.Generic;
using GarbeRio.GameEngine;

public class IfZoomedCard : IfZoomedObject 
{
    protected Card card;

    public SpriteText txtName;
    public SpriteText txtAbilityDescription;
    public SpriteText txtDescription;
    public SpriteText txtStrength;
    public SpriteText txtCost;

    // new stuff
    public GameObject spriteLoyaltyCostHolder;
    public PackedSprite heroFactionIcon;
    public PackedSprite heroFactionIcon2;

    // Cached references.
    public PackedSprite spriteLoyaltyCost1;
    public PackedSprite spriteLoyaltyCost2;
    public PackedSprite spriteLoyaltyCost3;
    public PackedSprite spriteStrengthBg;
    public PackedSprite spriteCostBgElite;

    /// <summary>
    /// The picture built from the current card; it is destroyed here whenever another card is
    /// assigned.
    /// </summary>
    GameObject cardPicture;

    public Vector3 heroFactionIconPosition;
    /// <summary>
    /// These hold the original scales from Awake, so the 0.8 shrink for two-icon heroes is taken
    /// from the original each time rather than compounding.
    /// </summary>
    private Vector3 heroFactionIconScale;
    private Vector3 heroFactionIcon2Scale;

    private Color costColorNonElite = Color.white;
    private Color costColorElite = new Color(0.09411765f, 0.20f, 0.21960784f);

    /// <summary>
    /// Pip i is shown when LoyaltyCost is at least i + 1.
    /// </summary>
    PackedSprite[] loyaltyCosts = new PackedSprite[3];
    private Color COLOR_RARE = new Color(0.07058824f, 0.42745098f, 0.7058824f);
    private Color COLOR_UNCOMMON = new Color(0.03529412f, 0.5254902f, 0.11764706f);
    private Color COLOR_COMMON = new Color(0.3137255f, 0.3137255f, 0.3137255f);
    private Color COLOR_DEFAULT = Color.black;

    void Awake () {
        // collect our loyalty cost symbols as an array;
        // also save some hand-held dot notation.
        loyaltyCosts[0] = spriteLoyaltyCost1;
        loyaltyCosts[1] = spriteLoyaltyCost2;
        loyaltyCosts[2] = spriteLoyaltyCost3;
        heroFactionIconScale = heroFactionIcon.transform.localScale;
        heroFactionIcon2Scale = heroFactionIcon2.transform.localScale;
    }

    /// <summary>
    /// This empty override means the base Start does not run for this class; setup happens when
    /// Card is set.
    /// </summary>
    protected override void Start () 
    {
    }

    protected void InitializeStats()
    {
        // A missing name only logs a warning and leaves the previous name text in place; the
        // description below works the same way.
        if (card.Name != null) {
            this.txtName.Text = Translations.GetString(card.NameKey);
        }
        else {
            Debug.LogWarning("Card name not found.");
        }
        if (card.Description != null) {
            txtDescription.Text = Translations.GetString(card.DescriptionKey);
        }
        else {
            Debug.LogWarning("Card description not found.");
        }

        //Strength
        Vector3 origTextDescriptionLocPos = txtDescription.transform.localPosition;
        // Cleared first because every later step appends to this text: the special feature, the
        // costs, the ability keys and, for heroes, the hero ability.
        txtAbilityDescription.Text = string.Empty;
        if (card is Creature) {
            Creature creature = card as Creature;
        
            if (creature.SpecialFeatureDescription != null) {        
                txtAbilityDescription.Text += Translations.GetString(creature.SpecialFeatureDescriptionKey) + "\n";
            }

            txtStrength.Text = (creature.GetPersistentStats() as CreatureStats).strength.ToString();
            txtStrength.Hide(false);
            spriteStrengthBg.Hide(false);

            txtDescription.transform.localPosition = new Vector3(2.2f, origTextDescriptionLocPos.y, origTextDescriptionLocPos.z);
        } else {
            txtStrength.Hide(true);
            spriteStrengthBg.Hide(true);

            txtDescription.transform.localPosition = new Vector3(0.0f, origTextDescriptionLocPos.y, origTextDescriptionLocPos.z);
        }

        // We need to null check here.
        if (spriteCostBgElite != null) {
            spriteCostBgElite.Hide(!card.IsElite);
        }

        // Costs are prefixed only for non-spell cards that have an ability. For example, resource
        // cost 2 and domination cost 1 give "2# 1@ : " before the ability text.
        if(card.Ability != null && !(card is Spell)){
            // Set when any cost was written, so the colon only follows costs.
            bool firstTime = false;
            if(card.Ability.resourceCost > 0){
                txtAbilityDescription.Text += card.Ability.resourceCost + "# ";
                firstTime = true;
            }
            if(card.Ability.dominationCost > 0){
                txtAbilityDescription.Text += card.Ability.dominationCost +"@ ";
                firstTime = true;
            }
            if(firstTime){
                txtAbilityDescription.Text += ": ";
            }
        }
        
        // get all the keys for our ability translations, and compile the string
        List<int> abilityDescriptionKeys = card.GetAbilityDescriptionTranslationKeys();
        foreach (var key in abilityDescriptionKeys)
        {
            // don't show empty keys
            if (key != 0)
            {
                txtAbilityDescription.Text += Translations.GetString(key) + " ";
            }
        }
        
        // Set the loyalty costs. 
        for (int i = 0; i < 3; i++) {
            if (card.LoyaltyCost >= i + 1) {
                // Set the loyalty cost.
                loyaltyCosts[i].PlayAnim(0, GetFactionAnimationFrame(card.Faction));
                loyaltyCosts[i].PauseAnim();
                loyaltyCosts[i].Hide(false);
            } else {
                loyaltyCosts[i].Hide(true);
            }
        }
        
        PositionLoyaltyCosts();

        if (card is Hero) {
            // Heroes of these three factions get two icons, placed 0.6 above and 0.6 below
            // heroFactionIconPosition and shrunk to 0.8 of their original scale. Other heroes get
            // one icon at that position and full scale. No hero shows cost text.
            if(card.Faction == GameConstants.Faction.PRIMAL ||
                card.Faction == GameConstants.Faction.DOMINION ||
                card.Faction == GameConstants.Faction.NETHER){

                if(card.Faction == GameConstants.Faction.PRIMAL){
                    heroFactionIcon.PlayAnim(0,0);
                    heroFactionIcon2.PlayAnim(0,3);
                }else if(card.Faction == GameConstants.Faction.DOMINION){
                    heroFactionIcon.PlayAnim(0,1);
                    heroFactionIcon2.PlayAnim(0,2);
                }else if(card.Faction == GameConstants.Faction.NETHER){
                    heroFactionIcon.PlayAnim(0,4);
                    heroFactionIcon2.PlayAnim(0,5);
                }

                // Position the icon and describe the hero.
                heroFactionIcon.transform.localPosition = heroFactionIconPosition + new Vector3(0.0f, 0.6f, 0.0f);
                heroFactionIcon2.transform.localPosition = heroFactionIconPosition - new Vector3(0.0f, 0.6f, 0.0f);
                heroFactionIcon.PauseAnim();
                heroFactionIcon2.PauseAnim();
                heroFactionIcon.Hide(false);
                heroFactionIcon2.Hide(false);                
                heroFactionIcon.transform.localScale = heroFactionIconScale * 0.8f;
                heroFactionIcon2.transform.localScale = heroFactionIcon2Scale * 0.8f;
                txtCost.Text = string.Empty;

                // Appends the ability description of the first hero in the full list that shares
                // this card's CardClass; if none matches, nothing is appended.
                foreach (Hero hero in CardManager.GetAllHeroes()) {
                    if ((card as Hero).CardClass == hero.CardClass) {
                        txtAbilityDescription.Text += Translations.GetString(hero.HeroAbilityDescriptionKey);
                        break;
                    }
                }

            }
            else{
                // Only the first icon's position, scale and frame are reset here, and the second
                // icon keeps whatever state it last had.
                heroFactionIcon.transform.localPosition = heroFactionIconPosition;
                heroFactionIcon.transform.localScale = heroFactionIconScale;
                heroFactionIcon.PlayAnim(0, GetFactionAnimationFrame(card.Faction));
                heroFactionIcon.PauseAnim();
                heroFactionIcon.Hide(false);
                txtCost.Text = string.Empty;
            }
        }else{
            // Non-hero cards show their resource cost, colored by elite status, and hide both
            // faction icons.
            txtCost.Text = card.ResourceCost.ToString();
            txtCost.SetColor(GetCostBGColor());
            heroFactionIcon.Hide(true);
            heroFactionIcon2.Hide(true);
        }
    }

    // Position loyalty costs.
    // position relative to the position of similar thing in the hand UI
    // instead of the card UI - it's slightly more elegant.
    void PositionLoyaltyCosts() {
        Transform loyaltyCostHolder = loyaltyCosts[0].transform.parent;
        Vector3 basePos = new Vector3(-8.45f, 12.7f, loyaltyCostHolder.localPosition.z);
        // For example, LoyaltyCost 3 puts the holder at the base position, while 1 adds 0.85 on x
        // (0.425 times 2), multiplied by the holder's world x scale.
        loyaltyCostHolder.localPosition = 
            basePos 
            + new Vector3(.425f * (3 - card.LoyaltyCost), 0f, 0f) * loyaltyCostHolder.lossyScale.x;
    }

    Color GetRarityColor() {
        switch (card.Rarity) {
            case 0: // common
                return COLOR_COMMON;
            case 1: // uncommon
                return COLOR_UNCOMMON;
            case 2: // rare
                return COLOR_RARE;
            // Any rarity outside 0 to 2 falls back to black.
            default:
                return COLOR_DEFAULT;
        }
    }

    Color GetCostBGColor() {
        return card.IsElite ? costColorElite : costColorNonElite;
    }

    public override void FadeIn(float time) { 
        // Each text starts from clear. Name and cost end on the same rarity and elite colors that
        // InitializeStats and RefreshColor use, so faded-in text matches text set directly.
        iTweenHelper.TweenToColor(txtName.gameObject, Color.clear, GetRarityColor(), time, 0f);
        iTweenHelper.TweenToColor(txtDescription.gameObject, Color.clear, Color.black, time, 0f);
        iTweenHelper.TweenToColor(txtAbilityDescription.gameObject, Color.clear, Color.black, time, 0f);
        iTweenHelper.TweenToColor(txtCost.gameObject, Color.clear, GetCostBGColor(), time, 0f);

        iTweenHelper.FadeInGameObject(this.txtStrength.gameObject, time, 0f);
        iTweenHelper.FadeInGameObject(this.spriteLoyaltyCostHolder, time, 0f);
        iTweenHelper.FadeInGameObject(this.spriteStrengthBg.gameObject, time, 0f);
        iTweenHelper.FadeInGameObject(this.heroFactionIcon.gameObject, time, 0f);
        iTweenHelper.FadeInGameObject(this.heroFactionIcon2.gameObject, time, 0f);

        if (spriteCostBgElite != null) {
            iTweenHelper.FadeInGameObject(this.spriteCostBgElite.gameObject, time, 0f, 1f, false);
        }

        base.FadeIn(time);                 
    }

    public override void FadeOut(float time) {       
        // This mirrors FadeIn, tweening each text from its display color to clear over the same
        // time.
        iTweenHelper.TweenToColor(txtName.gameObject, GetRarityColor(), Color.clear, time, 0f);
        iTweenHelper.TweenToColor(txtDescription.gameObject, Color.black, Color.clear, time, 0f);
        iTweenHelper.TweenToColor(txtAbilityDescription.gameObject, Color.black, Color.clear, time, 0f);
        iTweenHelper.TweenToColor(txtCost.gameObject, GetCostBGColor(), Color.clear, time, 0f);

        iTweenHelper.FadeOutGameObject(this.txtStrength.gameObject, time, 0f);
        iTweenHelper.FadeOutGameObject(this.spriteLoyaltyCostHolder, time, 0f);
        iTweenHelper.FadeOutGameObject(this.spriteStrengthBg.gameObject, time, 0f);
        iTweenHelper.FadeOutGameObject(this.heroFactionIcon.gameObject, time, 0f);
        iTweenHelper.FadeOutGameObject(this.heroFactionIcon2.gameObject, time, 0f);

         if (spriteCostBgElite != null) {
            iTweenHelper.FadeOutGameObject(this.spriteCostBgElite.gameObject, time, 0f, 0f, false);
         }

        base.FadeOut(time);                 
    }

    // Used to fix color - Unity color changes while we are editing objects.
    public void RefreshColor() {
        this.txtName.Color = GetRarityColor();
        this.txtDescription.Color = Color.black;
        this.txtAbilityDescription.Color = Color.black;
    }

    public virtual Card Card {
        get { return card; }
        set {            
            card = value;

            // The earlier picture is destroyed before the new one is built, so reassigning Card
            // keeps only one picture.
            if (this.cardPicture != null)
            {
                Destroy(this.cardPicture);
                this.cardPicture = null;
            }
            this.cardPicture = CardToPrefab.GetFullCardSprite(card);
            // The new sprite sits at the origin of fadeParent with unit scale, so it follows that
            // parent's transform.
            this.cardPicture.transform.parent = this.fadeParent;
            this.cardPicture.transform.localPosition = Vector3.zero;
            this.cardPicture.transform.localScale = Vector3.one;
            
           // Text, icons and pips are rebuilt on every assignment, after the picture.
           InitializeStats();
        }
    }


    /// <summary>
    /// Maps a faction's enum value to a sprite frame by subtracting one, then two more when the
    /// result is above 5. For example, value 3 gives 2, and value 8 gives 7, then 5. It is used for
    /// the loyalty pips and the single hero icon.
    /// </summary>
    protected int GetFactionAnimationFrame(GameConstants.Faction faction) {
        int ret = (int)faction - 1;
        if (ret > 5) {
            ret -= 2;
        }
        return ret;
    }

}
