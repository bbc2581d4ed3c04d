using System;
using System.Collections.Generic;

namespace GarbeRio.GameEngine {
	public abstract class Card {

		public bool AI_COPY; //Used for deep copying a card for the AI brute force process.

		private int cardClass;	//The class of this card instance.
		private bool isElite;	//Elite hardcoded trait.
		private int originalCardClass; //The base card for this instance, if this card becomes a copy or a mimic this will store what the original was.
        public enum ClassChangeReason
        {
			UNKNOWN,
			/// <summary>
			/// NONE is an alias with the same value as UNKNOWN.
			/// </summary>
			NONE = UNKNOWN,
            CLONE,
            MIMIC
        }
        public ClassChangeReason reasonForClassChange = ClassChangeReason.UNKNOWN;

		private int cardID;		//The id of this card instance
		private int resourceCost; //The requisition cost
		private int loyaltyCost; //The loyalty cost
		protected int rarity;	//Hardcoded Rarity
		protected int abilityEstimate;

		protected Player.PLAYER_ID owner;	//The current owner of this card
		protected Player.PLAYER_ID originalOwner;	//The original owner of this card

		private string name;	//The name of this card instance
		private int nameKey;	//The translation key to find the name

		private string description;	//The description (including card effects at the end after a break) for this card instance
		private int descriptionKey;	//The translation key to find the description

		protected Game game;	//The game this card is being played in

		protected bool destroyed;	//Whether this card is destroyed.

		private Ability ability;	//The main ability on this card (cards can have a main and triggered abilities).

		private List<Ability> triggeredAbilities = new List<Ability>();//This is the triggered ability list.

		private GameConstants.Faction faction;	//The faction for this card instance

		//Used when a card is destroyed, it may need to clean up an event or something thats been subscribed
		static public event Action<Card> CardDestroyedEvent = delegate {};

		public Card() 
		{
			owner = Player.PLAYER_ID.P1;
		}

		public Card(Card c) : this(c, false) {}
		
		/// <summary>
		/// Card constructor that copies the essential data of a card.
		/// </summary>
		/// <param name="c">
		/// A <see cref="Card"/>
		/// </param>
		public Card(Card c, bool AI_copy) 
		{
			AI_COPY = AI_copy;
			cardClass = c.cardClass;
			originalCardClass = c.originalCardClass;
			cardID = c.cardID;
			faction = c.faction;
			description = c.description;
			descriptionKey = c.descriptionKey;
			resourceCost = c.resourceCost;
			loyaltyCost = c.loyaltyCost;
			rarity = c.rarity;
			abilityEstimate = c.abilityEstimate;
			name = c.name;
			isElite = c.isElite;
			nameKey = c.nameKey;
			CopyAbilitiesFrom(c);
			
			if (AI_copy && ability != null)
			{
				ability.AI_COPY			= AI_copy;
				ability.usedThisGame	= c.ability.usedThisGame;
				ability.usedThisTurn	= c.ability.usedThisTurn;
			}
			
			owner = c.owner;
			originalOwner = c.originalOwner;
		}
		/// <summary>
		/// Game property.  This allows you to set the game a card will be played in.
		/// </summary>
		public Game Game 
		{
			get { return game; }
			set { game = value; }
		}
		/// <summary>
		/// Card Owner property.
		/// </summary>
		public Player.PLAYER_ID Owner 
		{
			get { return owner; }
		}
		public Player.PLAYER_ID OriginalOwner 
		{
			get { return originalOwner; }
			set { originalOwner = value; }
		}
		
		/// <summary>
		/// CardName property.
		/// </summary>
		public string Name 
		{
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// Name Key Property.
		/// </summary>
		public int NameKey 
		{
			get { return nameKey; }
			set { nameKey = value; }
		}
		/// <summary>
		/// Description property.
		/// </summary>
		public string Description 
		{
			get { return description; }
			set { description = value; }
		}
		
		/// <summary>
		/// Description Key Property.
		/// </summary>
		public int DescriptionKey 
		{
			get { return descriptionKey; }
			set { descriptionKey = value; }
		}

		/// <summary>
		/// Appends to any existing triggered abilities without clearing them, so calling this twice
		/// duplicates them.
		/// </summary>
		public virtual void CopyAbilitiesFrom(Card card)
		{
			//Copy the card abilities
			if (card.ability != null) 
			{
				ability = card.Ability.Clone() as Ability;
				ability.card = this;
			}

			//Copy the triggered ability abilities
			foreach ( Ability triggeredAbility in card.triggeredAbilities ) 
			{
				Ability newTriggeredAbility = triggeredAbility.Clone() as Ability;
				newTriggeredAbility.card = this;
				this.AddTriggeredAbility(newTriggeredAbility);
			}
		}
		/// <summary>
		/// This is the public method that allows a card to add additional triggered abilities to a card
		/// after it has been constructed.
		/// </summary>
		/// <param name="ability">A <see cref="Ability"/></param>
		public void AddTriggeredAbility(Ability ability) {
			triggeredAbilities.Add(ability);
		}

		/// <summary>
		/// This clears all the ability and triggered abilities from the card.
		/// </summary>
		public virtual void ClearAllAbilities() {
			ability = null;
			triggeredAbilities.Clear();
		}

		/// <summary>
		/// This clears just abilities and any additional effects on the cards.
		/// </summary>
		public virtual void ClearAllAbilitiesAndEffects() {
			ClearAllAbilities();
		}
		
		/// <summary>
		/// This will return a summation of all the ability descriptions.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		public virtual string GetAbilityDescriptions() {
			// Each part ends with a space. Any positive dominationGain adds the same fixed text,
			// which matches key 2 in the translation-key list.
			string returnString = string.Empty;
			
			if( ability != null ) {
				returnString = Translations.GetString(ability.descriptionKey) + " ";
			}
			
			foreach( Ability triggeredAbility in triggeredAbilities ) {
				returnString += Translations.GetString(triggeredAbility.descriptionKey) + " ";
			}
			
            if (this.Ability != null && this.Ability.dominationGain > 0)
                returnString += "+2@ ";
				
			return returnString;
		}

		/// <summary>
		/// This will return a summation of all the ability description Translations keys.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/>
		/// </returns>
		public virtual List<int> GetAbilityDescriptionTranslationKeys() {
			List<int> returnList = new List<int>();
			
			if( ability != null ) {
				returnList.Add(ability.descriptionKey);
			}
			
			foreach( Ability triggeredAbility in triggeredAbilities ) {
				returnList.Add(triggeredAbility.descriptionKey);
			}
				
			if (this.Ability != null && this.Ability.dominationGain > 0)
                returnList.Add (2);

			return returnList;
		}

		/// <summary>
		/// The is the Loyalty Cost for a card, which is the amount of units that are destroyed when the card is played.
		/// </summary>
		public int LoyaltyCost 
		{
			get { return loyaltyCost; }
			set { loyaltyCost = value; }
		}
		
		/// <summary>
		/// Whether a mimic or destroy other target rules apply.
		/// </summary>
		public bool IsElite 
		{
			get { return isElite; }
			set { isElite = value; }
		}
		
		
		/// <summary>
		/// The is the Resource Cost for a card, which is the amount of resources it takes to play this card.
		/// </summary>
		public int ResourceCost 
		{
			get { return resourceCost; }
			set { resourceCost = value; }
		}

		public int Rarity 
		{
			get { return rarity; }
			set { rarity = value; }
		}

		public int AI_AbilityEstimate
		{
		    get { return abilityEstimate; }
		    set { abilityEstimate = value; }
		}

		/// <summary>
		/// This returns the unique rating for this card.
		/// </summary>
		public virtual int Rating {
			// ToString reads this, so ToString throws on any subclass that does not override
			// Rating.
			get { throw new NotImplementedException("must use overridden methods in Spell and Creature class instead."); }
		}
		
		/// <summary>
		/// This will return a true or false indicating whether this card has been destroyed.
		/// </summary>
		/// <returns>
		/// A <see cref="System.Boolean"/>
		/// </returns>
		public bool IsDestroyed {
			get { return destroyed; }
		}
		
		/// <summary>
		/// This will transfer the card to another player.
		/// </summary>
		/// <param name="newOwner"></param>
		public virtual void NewOwner( Player.PLAYER_ID newOwner )
		{
			// Acting only on a real change keeps the P1/P2 trigger swap from being undone by a
			// repeated call.
			if( owner != newOwner )
			{
				owner = newOwner;
				
				//Call to Swap the owners of the abilities
				if(this.ability != null)
					ability.SwapOwner();
				
				foreach( Ability a in triggeredAbilities )
				{
					a.SwapOwner();
				}
			}
		}
		
		/// <summary>
		/// This method is used to trigger any 
		/// </summary>
		/// <param name="trigger"></param>
		public virtual void Trigger( GameConstants.Trigger trigger ) {
			// A destroyed card reacts only to DESTROYED.
			if( destroyed && trigger != GameConstants.Trigger.DESTROYED )
				return;
				
			foreach( Ability triggeredAbility in triggeredAbilities ) {
				if( triggeredAbility.trigger != null && triggeredAbility.trigger == trigger ) {
					triggeredAbility.Activate();
				}
			}
		}
		
		/// <summary>
		/// Upon setting the instance to destroyed it runs a few key validations to make sure it's the right time
		/// to destroy the card and post the proper event to let other effects know, like feedback effects from 
		/// hardcoded or legacy trips.
		/// </summary>
		public virtual void Destroyed() {
			// Idempotent. The flag is set first, so re-entrant calls return at once. The class is
			// reset before the card reaches the graveyard, so the graveyard holds the original
			// class.
			if(destroyed)
				return;
				
			//Indicate that this card has been destroyed
			destroyed = true;

			//If we were a mimic, set us back
			CardClass = OriginalCardClass;				

			//Throw a static event so objects can clean-themselves up like SC Dynamo
			AddToGraveyard();
			if (AIExtensions.OkToFireEvents())
				CardDestroyedEvent(this);
		}

		public virtual void AddToGraveyard() {
			// Goes to the original owner's graveyard, even for a card whose control changed.
			game.PlayerWithID(originalOwner).AddToGraveyard(this);
		}

		/// <summary>
		/// The same as Destroyed but without adding the card to the graveyard, for cards already
		/// placed there.
		/// </summary>
		public virtual void AddedToGraveyard() {
			if(destroyed)
				return;
				
			//Indicate that this card has been destroyed
			destroyed = true;

			//If we were a mimic, set us back
			CardClass = OriginalCardClass;				

			//Throw a static event so objects can clean-themselves up like SC Dynamo
			if (AIExtensions.OkToFireEvents())
				CardDestroyedEvent(this);
		}

		public virtual void Revived() {
			// Only clears the flag; a class reset on destruction stays reset.
			if(destroyed) {
				destroyed = false;
			}
		}
		
		/// <summary>
		/// This public method is implemented mainly for Spells, but is placed 
		/// on all Card classes in the event that is has to be overridden by other cards
		/// like a health altering virus.
		/// </summary>
		/// <returns>
		/// A <see cref="bool"/> indicating whether the ability can be activated, virus may change the cost first and then activate.
		/// </returns>
		public virtual bool PrepareForAbilityActivation() {
			return true;
		}
		
		/// <summary>
		/// This is the card id of the specific card instance.
		/// </summary>
		public int CardID 
		{
			get { return cardID; }
			set { cardID = value; }
		}
		
		/// <summary>
		/// This is the class assigned to this card in the card database.
		/// </summary>
		public virtual int CardClass 
		{
			get { return cardClass; }
			set	{ cardClass = value; }
		}
		
		/// <summary>
		/// This is the card class that is initialized when this card is constructed.  If this card becomes a copy each copy is 
		/// linked via the original card and that class id is stored here.
		/// </summary>
		public int OriginalCardClass 
		{
			get { return originalCardClass; }
			set	{ originalCardClass = value; }
		}
		
		/// <summary>
		/// This is the card main ability.
		/// </summary>
		public Ability Ability 
		{
			get { return ability; }
			set	{ ability = value; }
		}
		
		/// <summary>
		/// This is the card triggered ability.
		/// </summary>
		public Ability TriggeredAbility 
		{
			get { return (triggeredAbilities != null && triggeredAbilities.Count > 0) ? triggeredAbilities[0] : null; }
		}
		
		/// <summary>
		/// This is the faction of the card.
		/// </summary>
		public GameConstants.Faction Faction 
		{
			get { return faction; }
			set	{ faction = value; }
		}
		
		public override bool Equals(object obj) {
			if( object.ReferenceEquals(this, obj) )
				return true;
				
			// Equality is by cardID, so a card and its copies compare equal.
			return this.cardID == (obj as Card).cardID ? true : false;
		}
		
		public override int GetHashCode() 
		{
			// Matches Equals, which also compares only cardID.
			return cardID;
		}
		
		public static bool AreSameClass(int a, int b)
        {
            // Equal ids, or ids whose normal versions match, count as the same class.
            if (a == b)
                return true;
			else
				return CardManager.NormalVersionOf(a) == CardManager.NormalVersionOf(b);
        }

        /// <summary>
        /// This is used only when a card moves to the graveyard. It has to reset the copy back to the original card
        /// </summary>
        public virtual Card ResetCardToOriginalState()
        {
            // Non-creatures come back unchanged. A creature comes back as a different instance
            // built from OriginalCardClass, keeping CardID and OriginalOwner.
            if (!(this is Creature))
                return this;

			Card newCard = CardManager.GetCopyOfCard(game, OriginalCardClass, CardID, OriginalOwner);
			
			return newCard;
        }
        
		public override string ToString()
		{
			string result = "CardID: " + cardID + "\n";
			result +=  "CardClass: " + cardClass + " ";
			result +=  "OriginalCardClass: " + originalCardClass + " ";
			result += "Rating: " + Rating + "\n";			
			
			result += "Owner: " + owner + "\n";
			result += "OriginalOwner: " + originalOwner + "\n";

			result += "Name: " + name + "\n";
			result += "NameKey: " + nameKey + "\n";
			result += "Description: " + description + "\n";
			result += "DescriptionKey: " + descriptionKey + "\n";

			return result;
		}
		
		public virtual object Clone() {
			// Subclasses must override this; the base version always throws.
			throw new Exception("Should not be called!");
		}
	}
}
