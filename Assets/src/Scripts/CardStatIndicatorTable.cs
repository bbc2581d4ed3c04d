/*
 * Drives the small on-table card overlay for a creature: strength and net health text, speed and
 * toughness badges, loyalty pips, the resource sprite, and a ring of miniature card icons for
 * lasting effects on the creature. Awake finds the child sprites by name and hides the badges;
 * Init records where the strength text sits. Refresh then runs the base refresh, UpdateIcons and
 * UpdateConstantEffects in that order. Every effect icon is built once, kept in its own field and
 * reused, and is destroyed and nulled when its condition ends.
 */
using System.Collections.Generic;
using UnityEngine;
using GarbeRio.GameEngine;
using Messages.GameEngineMessages;
using Messages.UnityMessages;

public class CardStatIndicatorTable : CardStatIndicatorCommon
{
    #region Variables
    /// <summary>
    /// Child sprites found by name in Awake; any of them stays null when the child is missing, so
    /// the null checks guard against that.
    /// </summary>
    protected PackedSprite healthSprite;
    protected PackedSprite fastAttackSprite;
    protected PackedSprite slowAttackSprite;
    protected PackedSprite toughnessSprite;

    public bool showHealth = true;

    /// <summary>
    /// Colours appended to the strength text ahead of the health number: staminaColor when health
    /// is positive, damageColor otherwise.
    /// </summary>
    private Color staminaColor = new Color(142 / 255.0f, 1f, 32 / 255.0f);
    private Color damageColor = new Color(1f, 32 / 255.0f, 32 / 255.0f);

    /// <summary>
    /// Effect icons, each a miniature card instance parented to this object and shown at quarter
    /// scale; null means the icon is not shown.
    /// </summary>
    private GameObject strokeEffect;
    private GameObject infestEffect;
    private GameObject bogEffect;
    private GameObject cloneEffect;
    private GameObject mimicEffect;
    private GameObject rakshasaEffect;
    private GameObject diyuEffect;
    private GameObject oasisEffect;
    private GameObject clingEffect;
    private GameObject bladesEffect;
    private GameObject cloudsEffect;
    private GameObject kingEffect;
    private GameObject embalmerEffect;

    private Vector3 toughnessOrigPos;
    private Vector3 strengthOrigPos;
    /// <summary>
    /// Strength text position used while the health sprite is visible, 0.45 units right of
    /// strengthOrigPos.
    /// </summary>
    private Vector3 strengthCompensatedPos;

    /// <summary>
    /// When true and the loyalty indicators already exist, UpdateLoyalty leaves them as they are.
    /// </summary>
    private bool dontUpdateLoyalty;
    #endregion
	
    #region Init
    /// <summary>
    /// Badges start hidden so nothing shows until UpdateIcons has read the creature's stats; the
    /// toughness badge's starting position is the base that UpdateIcons offsets from.
    /// </summary>
    void Awake()
    {
        fastAttackSprite = null;
        slowAttackSprite = null;
        toughnessSprite = null;
		
        Transform hp = transform.FindChild("Health");
        if (hp != null)
        {
            healthSprite = hp.gameObject.GetComponent<PackedSprite>();
        }
        Transform fast = transform.FindChild("FastAttack");
        if (fast != null)
        {
            fastAttackSprite = fast.gameObject.GetComponent<PackedSprite>();
        }
        Transform slow = transform.FindChild("SlowAttack");
        if (slow != null)
        {
            slowAttackSprite = slow.gameObject.GetComponent<PackedSprite>();
        }
        Transform toughness = transform.FindChild("Toughness");
        if (toughness != null)
        {
            toughnessSprite = toughness.gameObject.GetComponent<PackedSprite>();
        }
		
        if (fastAttackSprite != null)
        {
            fastAttackSprite.Hide(true);
        }
        if (slowAttackSprite != null)
        {
            slowAttackSprite.Hide(true);
        }
        if (toughnessSprite != null)
        {
            toughnessSprite.Hide(true);
            toughnessOrigPos = toughnessSprite.transform.localPosition;
        }
    }

    /// <summary>
    /// Both strength positions are recorded before base.Init runs; UpdateStrength switches the text
    /// between them depending on whether health is shown.
    /// </summary>
    protected override void Init()
    {
        strengthOrigPos = strengthText.transform.localPosition;
        strengthCompensatedPos = strengthOrigPos + new Vector3(0.45f, 0f, 0f);

        base.Init();
    }
    #endregion
	
	protected override void UpdateStrength()
    {
        if (Card == null) return;
        if (!(Card is Creature)) return;

        // A null strength is shown as -1.
        txtStrength = (((Card as Creature).GetActiveStats() as CreatureStats).strength ?? -1).ToString();
		
        if (!(Card is Creature))
        {
            healthSprite.Hide(true);
            return;
        }

        CreatureStats crt = (CreatureStats)((Card as Creature).GetActiveStats());
        // Net health is stamina minus damage taken, e.g. stamina 3 and damage 1 gives 2, shown as
        // "+2", while stamina 1 and damage 2 gives -1, shown with no plus sign; 0 hides the health
        // sprite.
        int heal = (crt.stamina.Value - crt.damageTaken.Value);
        if (heal == 0 || !showHealth)
        {
            healthSprite.Hide(true);
            // With no health text the strength returns to its recorded position; otherwise it
            // moves right to make room for the health sprite.
            strengthText.transform.localPosition = strengthOrigPos;
        }
        else
        {
            if (heal > 0)
            {
                txtStrength += staminaColor;
                txtStrength += "+";
            }
            else
            {
                txtStrength += damageColor;
            }
            txtStrength += heal.ToString();
            healthSprite.Hide(false);
            strengthText.transform.localPosition = strengthCompensatedPos;
        }
        strengthText.Text = txtStrength;
    }
    
	/// <summary>
	/// Expects Card to be a Creature, because the cast result is used without a check. A badge
	/// shows when either the attacking or the defending flag is true, and the toughness badge shows
	/// only for toughness above zero.
	/// </summary>
	public void UpdateIcons()
    {
        bool shw = true;
        CreatureStats stats = (CreatureStats)((Card as Creature).GetActiveStats());
        // Fast
        if (fastAttackSprite != null)
        {
            if (stats.actsFirstWhenAttacking == shw || stats.actsFirstWhenDefending == shw)
            {
                fastAttackSprite.Hide(false);
            }
            else
            {
                fastAttackSprite.Hide(true);
            }
        }
        // Slow
        if (slowAttackSprite != null)
        {
            if (stats.actsLastWhenAttacking == shw || stats.actsLastWhenDefending == shw)
            {
                slowAttackSprite.Hide(false);
            }
            else
            {
                slowAttackSprite.Hide(true);
            }
        }
        // Shield
        if (toughnessSprite != null)
        {
            if (stats.toughness != null && stats.toughness > 0)
            {
                toughnessSprite.Hide(false);
            }
            else
            {
                toughnessSprite.Hide(true);
            }
        }

        // Reads the health sprite's current visibility, as last set by UpdateStrength, and shifts
        // the toughness badge right by half the health sprite's width when it is shown.
        float offset = 0f;
        if (!healthSprite.IsHidden())
        {
            offset = healthSprite.width / 2;
        }
        if (toughnessSprite != null)
        {
            toughnessSprite.transform.localPosition = toughnessOrigPos + new Vector3(offset, 0f, 0f);
        }
    }
    
	public override void Refresh()
    {
        base.Refresh();
        UpdateIcons();
        UpdateConstantEffects();
    }

    public void RefreshResources()
    {
        UpdateRes();
    }

    /// <summary>
    /// Looks up the "Resource" child on every call and makes its sprite visible.
    /// </summary>
    protected void UpdateRes()
    {
        resourceSprite = transform.FindChild("Resource").gameObject.GetComponent<PackedSprite>();
        resourceSprite.Hide(false);
    }
	
	/// <summary>
	/// Rebuilds the indicators through CreateLoyaltyIndicators, then lights the first LoyaltyCost
	/// of them with the card's faction frame; pausing keeps each one on that frame.
	/// </summary>
	protected override void UpdateLoyalty()
    {
        if (indicatorsExist && dontUpdateLoyalty)
        {
            return;
        }

        CreateLoyaltyIndicators();

        for (int fill = 0; fill < Card.LoyaltyCost; ++fill)
        {
            loyaltyIndicators[fill].PlayAnim("enabled", GetFactionAnimationFrame(Card.Faction));
            loyaltyIndicators[fill].PauseAnim();
        }
    }

    /// <summary>
    /// Works in three independent groups: tired or bog/infest, then clone/mimic/rakshasa, then the
    /// cling through clouds chain. In each group the first matching branch places its icon. Each
    /// placed icon takes the current ring slot, and NextPosition then moves the slot on, so icons
    /// from different groups never overlap.
    /// </summary>
    protected void UpdateConstantEffects()
    {
        const bool shw = true;
        // Active stats carry the current modified values; persistent stats serve as the baseline
        // for the movement and strength comparisons.
        CreatureStats ctv = (CreatureStats)((Card as Creature).GetActiveStats());
        CreatureStats cps = (CreatureStats)((Card as Creature).GetPersistentStats());

        // First icon slot above the card; later slots come from rotating this vector.
        Vector3 iconPos = new Vector3(0.6f, 1.7f, -0.1f);
        
        // Tired
        if (!(ctv.canUseAbility ?? true) && ctv.movementPoints == 0)
        {
            if (strokeEffect == null)
            {
                strokeEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.TrickStroke), true);
                strokeEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                strokeEffect.transform.parent = transform;
            }
            strokeEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (strokeEffect != null)
        {
            Destroy(strokeEffect);
            strokeEffect = null;
        }

        // Bog && Infest
        else if (ctv.movementPoints == 0 && (cps.movementPoints ?? 0) > 0)
        {
            List<Node> adjs = Card.Game.Grid.AdjacentNodesTo((Card as Creature).HostNode);
            // Infest is chosen when no adjacent node holds an opponent-owned Pushling; otherwise
            // the Pushling card is shown as the bog icon.
            if (adjs.TrueForAll(N => N.Card == null || !(Card.AreSameClass(N.Card.CardClass, CardClass.Pushling) && !(N.Card.Owner == Card.Owner))))
            { // Infest: Replaces bog
                if (infestEffect == null)
                {
                    infestEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.TrickInfest), true);
                    infestEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    infestEffect.transform.parent = transform;
                }
                infestEffect.transform.localPosition = iconPos;
                NextPosition(ref iconPos);
                // Remove bog
                if (bogEffect != null)
                {
                    Destroy(bogEffect);
                    bogEffect = null;
                }
            }
            else if (infestEffect != null)
            {
                Destroy(infestEffect);
                infestEffect = null;
            }
            else
            { // Bog
                if (bogEffect == null)
                {
                    bogEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.Pushling), true);
                    bogEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    bogEffect.transform.parent = transform;
                }
                bogEffect.transform.localPosition = iconPos;
                NextPosition(ref iconPos);
            }
        }
        else if (bogEffect != null || infestEffect != null)
        {
            Destroy(bogEffect);
            bogEffect = null;
            Destroy(infestEffect);
            infestEffect = null;
        }

        // Clone && Mimic && Rakshasa
        if (Card.OriginalCardClass != Card.CardClass)
        { // Is clone, mimic or Rakshasa
            if (Card.AreSameClass(Card.OriginalCardClass, CardClass.CloneCreature))
            { // Clone
                if (cloneEffect == null)
                {
                    cloneEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.CloneCreature), true);
                    cloneEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    cloneEffect.transform.parent = transform;
                }
                cloneEffect.transform.localPosition = iconPos;
                NextPosition(ref iconPos);
            }
            else if (cloneEffect != null)
            {
                Destroy(cloneEffect);
                cloneEffect = null;
            }
            else if (Card.AreSameClass(Card.OriginalCardClass, CardClass.MimicCreature))
            { // Mimic
                if (mimicEffect == null)
                {
                    mimicEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.MimicCreature), true);
                    mimicEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    mimicEffect.transform.parent = transform;
                }
                mimicEffect.transform.localPosition = iconPos;
                NextPosition(ref iconPos);
            }
            else if (mimicEffect != null)
            {
                Destroy(mimicEffect);
                mimicEffect = null;
            }
            else if (Card.AreSameClass(Card.OriginalCardClass, CardClass.RakshasaIllusionist))
            { // Rakshasa
                if (rakshasaEffect == null)
                {
                    rakshasaEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.RakshasaIllusionist), true);
                    rakshasaEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    rakshasaEffect.transform.parent = transform;
                }
                rakshasaEffect.transform.localPosition = iconPos;
                NextPosition(ref iconPos);
            }
            else if (rakshasaEffect != null)
            {
                Destroy(rakshasaEffect);
                rakshasaEffect = null;
            }
        }
        else if (cloneEffect != null || mimicEffect != null || rakshasaEffect != null)
        { // Remove clone, mimic or Rakshasa
            Destroy(cloneEffect);
            cloneEffect = null;
            Destroy(mimicEffect);
            mimicEffect = null;
            Destroy(rakshasaEffect);
            rakshasaEffect = null;
        }

        // Cling || Oasis || King || Embalmer || Hell
        if ((ctv.drawCardsWhenDestroyed ?? 0) == 3)
        { // Cling
            if (clingEffect == null)
            {
                clingEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.CreatureGreed), true);
                clingEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                clingEffect.transform.parent = transform;
            }
            clingEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (!(ctv.canConquer ?? true) && (ctv.strength - cps.strength) >= 2 && !Card.AreSameClass(Card.CardClass,CardClass.TitanCreature) && !Card.AreSameClass(Card.CardClass, CardClass.Encantado))
        { // Oasis
            if (oasisEffect == null)
            {
                oasisEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.CreatureOasis), true);
                oasisEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                oasisEffect.transform.parent = transform;
            }
            oasisEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (ctv.destroyedEndOfTurn != null)
        { // King
            if (kingEffect == null)
            {
                kingEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.UnburyUndead), true);
                kingEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                kingEffect.transform.parent = transform;
            }
            kingEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if ((ctv.removeWhenDestroyed ?? false) == shw)
        { // Embalmer
            if (embalmerEffect == null)
            {
                embalmerEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.TrickApophis), true);
                embalmerEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                embalmerEffect.transform.parent = transform;
            }
            embalmerEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (!(ctv.canConquer ?? true) && !Card.AreSameClass(Card.CardClass, CardClass.TitanCreature) && !Card.AreSameClass(Card.CardClass, CardClass.Encantado)
            && !Card.AreSameClass(Card.CardClass, CardClass.MimicCreature) && !Card.AreSameClass(Card.CardClass, CardClass.CloneCreature))
        { // Hell
            if (diyuEffect == null)
            {
                diyuEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.TrickDiyu), true);
                diyuEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                diyuEffect.transform.parent = transform;
            }
            diyuEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (ctv.canUseAbility == shw && Card.Ability != null && (Card.Ability.TotalResourceCost() - CardManager.GetCopyOfCard(Card.CardClass).Ability.resourceCost) >= 2 )
        { // Blades
            if (bladesEffect == null)
            {
                bladesEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.Affliction), true);
                bladesEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                bladesEffect.transform.parent = transform;
            }
            bladesEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (ctv.cannotDealDamageForTurns != null && (ctv.cannotDealDamageForTurns ?? 0) > 0)
        { // Clouds
            if (cloudsEffect == null)
            {
                cloudsEffect = CardToPrefab.GetMiniCardInstanceForMenus(CardManager.GetCopyOfCard(CardClass.Ache), true);
                cloudsEffect.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                cloudsEffect.transform.parent = transform;
            }
            cloudsEffect.transform.localPosition = iconPos;
            NextPosition(ref iconPos);
        }
        else if (clingEffect != null || oasisEffect != null || kingEffect != null || embalmerEffect != null || diyuEffect != null ||
                 bladesEffect != null || cloudsEffect != null)
        {
            Destroy(clingEffect);
            clingEffect = null;
            Destroy(oasisEffect);
            oasisEffect = null;
            Destroy(kingEffect);
            kingEffect = null;
            Destroy(embalmerEffect);
            embalmerEffect = null;
            Destroy(diyuEffect);
            diyuEffect = null;
            Destroy(bladesEffect);
            bladesEffect = null;
            Destroy(cloudsEffect);
            cloudsEffect = null;
        }
    }

    /// <summary>
    /// Rotates the slot 36 degrees clockwise about the z axis and leaves z unchanged, so ten steps
    /// complete a circle. For example, (0.6, 1.7, -0.1) becomes about (1.49, 1.02, -0.1).
    /// </summary>
    private void NextPosition(ref Vector3 oldPosition)
    {
        Matrix4x4 tr = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(-36, Vector3.forward), Vector3.one);
        oldPosition = tr.MultiplyVector(oldPosition);
    }

    /// <summary>
    /// Null when Card is not a Creature.
    /// </summary>
    private Creature GetCreature
    {
        get { return Card as Creature; }
    }
}
