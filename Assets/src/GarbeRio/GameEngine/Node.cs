/*
 * Each board cell keeps two sets of stats. Persistent stats change only through
 * ApplyAbilityEffect. Active stats are rebuilt from a copy of the persistent stats plus the node's
 * dynamic effects whenever the NeedsUpdate flag is set and GetActiveStats is read. Placing or
 * removing a creature, and adding or removing effects, set that flag. RefreshEffects then
 * refreshes the creature's stats before applying node effects to both the node and its occupant.
 * The player effects captured at construction feed resource and domination totals and per-turn
 * player bonuses for whoever owns the node.
 */
using System;
using System.Collections.Generic;
using Messages;

namespace GarbeRio.GameEngine
{
	public class Node
	{ 	 
		/// <summary>
		/// Set only by the AI branch of the copy constructor. Nodes built any other way leave it
		/// false.
		/// </summary>
		public bool 				AI_COPY; //Used for deep copying a node for the AI brute force process.
		private NodeGrid 			grid;
		/// <summary>
		/// Base stats. RefreshEffects and ResetActiveStats copy these into currentData, so changes
		/// made here survive every refresh.
		/// </summary>
		private NodeVariables 		persistentData;
		/// <summary>
		/// Derived stats, rebuilt from persistentData. Anything written here directly is lost on
		/// the next RefreshEffects.
		/// </summary>
		private NodeVariables 		currentData;
		private Creature 			creatureCard;
		/// <summary>
		/// Removable effects layered onto currentData during RefreshEffects. Neither copy
		/// constructor copies them, so a copied node starts with none.
		/// </summary>
		protected List<NodeEffect> 	dynNodeEffects = new List<NodeEffect>(); 
		private List<PlayerEffect>	origPlayerEffects = new List<PlayerEffect>();
		private List<NodeEffect>	origNodeEffects = new List<NodeEffect>();
		/// <summary>
		/// Starts true, so the first GetActiveStats call always runs RefreshEffects.
		/// </summary>
		private bool 				needsUpdate = true;
		/// <summary>
		/// Scratch flag owned by NodeGrid.AreNodesConnected, which resets it on every node before
		/// each search.
		/// </summary>
		public bool 				visited;
		
		//Used for node pre-existing effects on the map.
		public enum NodeOwner
		{
			P1 = 1,         // P1 owns the node
			P2 = 2,         // P2 owns the node
			NEUTRAL = 3
		}
		
		//Copy constructor
		public Node (Node copy) : this(copy, null, false) {}
		
		public Node(Node copy, Game game, bool AI_copy) 
		{
			// Both branches deep-copy the persistent stats. Only the AI branch keeps the source's
			// derived stats and effect results.
			persistentData = copy.persistentData.MakeCopy();

			// When copying a node:
			// A) as part of an AI Strategy simulation
			//		a.1) use a grid that matches the one from the game
			// 		a.2) copy the current stats as well.
			// B) not as part of a copy event
			//		b.1) don't set a grid, because it will be set by card setter field.
			//		b.2) use the base persistent stats
			if (AI_copy) 
			{
				AI_COPY = AI_copy;
				grid = game.Grid;
				currentData = copy.currentData.MakeCopy();
			}
			else 
			{
				// Shares the same Creature object rather than copying it. The AI path leaves this
				// null so NodeGrid.CopyGridNodesFrom can attach a copied creature that points back
				// at this node.
				creatureCard = copy.creatureCard;
				currentData = persistentData.MakeCopy();
			}

			foreach( PlayerEffect pe in copy.origPlayerEffects )
				origPlayerEffects.Add(new PlayerEffect(pe));

			foreach (NodeEffect ne in copy.origNodeEffects)
				origNodeEffects.Add (new NodeEffect(ne));
		}

        //Used only to make a debug node into the stronghold
        public Node(NodeVariables data, List<PlayerEffect> playerEffects)
        {
            // Only the player effects are taken here. The node-effect list stays empty.
            persistentData = data.MakeCopy();
            currentData = persistentData.MakeCopy();
            if (playerEffects != null)
            {
                foreach (PlayerEffect pe in playerEffects)
                    origPlayerEffects.Add(new PlayerEffect(pe));
            }
        }

        //Called when any card changes where it is on the board
        static public event Action<Card, Node> CardPlayedOnNodeEvent = delegate {};
        static public event Action<Card, Node> CardLeftNodeEvent = delegate {};
				
		/// <summary>
		/// Lazy read: stats are recomputed only when the dirty flag is set, so repeated reads
		/// between changes return the same cached object.
		/// </summary>
		public NodeVariables GetActiveStats() 
		{
			if( NeedsUpdate ) 
				RefreshEffects();
		
			return currentData;
		}
		
		public void ResetActiveStats () 
		{
			// Discards all applied effects without clearing NeedsUpdate or dynNodeEffects. The
			// next GetActiveStats call therefore only reapplies them if something else has marked
			// the node dirty.
			currentData = persistentData.MakeCopy();
		}
		
		public NodeVariables GetPersistentStats () 
		{
			return persistentData;
		}

		public Creature Card 
		{ 
			get { return creatureCard; }
			// When events are suppressed, the creature is still stored but neither event fires and
			// NeedsUpdate is not set.
			set 
			{ 	
				if (AIExtensions.OkToFireEvents())
				{
					if( value != null ) 
					{
						CardPlayedOnNodeEvent(value, this);
						NeedsUpdate = true;
					}
					else			 
					{
						// Raised before the field is overwritten, so handlers receive the creature
						// that is leaving.
						CardLeftNodeEvent(creatureCard, this);
						NeedsUpdate = true;
					}
				}
				
				creatureCard = value; 
			}
		}
		
		public NodeGrid Grid 
		{ 
			get { return grid; }
			set { grid = value; }
		}
 	
		public void AddEffect (NodeEffect effect) {
			dynNodeEffects.Add(effect);
			NeedsUpdate = true;
		}
		
		public void RemoveEffect (NodeEffect effect) 
		{
			dynNodeEffects.Remove(effect);
			NeedsUpdate = true;
		}
 
		public void RefreshEffects () {
		    // Starting from a fresh copy means additive effects never stack across refreshes.
		    currentData = persistentData.MakeCopy();
			
			// Refresh the card first so that any Zak Coba effects will have been calculated first.
			// Otherwise, the Zak Coba's empty node effects will be removed.
			if( creatureCard != null )
				creatureCard.RefreshActiveStats();
			
			// Effects are applied from the end of the sorted list toward its start, so the effect
			// that sorts first is applied last. Walking backward also lets RemoveEffect drop the
			// current entry without skipping the next one.
			dynNodeEffects.Sort();
			
		    for (int i = dynNodeEffects.Count-1; i >= 0; --i)
		    {
                NodeEffect ne = dynNodeEffects[i];
				
				ApplyEffect(ne);
		    }
 
		    // Cleared after the loop, so removals of one-shot effects made during this pass do not
		    // leave the node marked dirty.
		    NeedsUpdate = false;
		}
 
		public bool NeedsUpdate 
		{
		  	get { return needsUpdate; }
		  	set { needsUpdate = value; }
		}
 
        /// <summary>
        /// Shared filter logic: the node-stat part compares the effect source's owner with the
        /// node's persistent owner. The creature part compares it with the creature's owner. A null
        /// limit matches everyone.
        /// </summary>
        protected virtual void ApplyEffect(NodeEffect ne) {
      		// Quick stop if only targetting empty nodes and node has a card
            if( ne.onlyEmptyNodes && this.Card != null ) 
	      		return;                
            
            if (ne.type == NodeEffect.NODE_EFFECT_TYPE.ADDITIVE) 
            {
                if (ne.nodeEffect != null)
                {
                	if( ((ne.neLimitedTo == NodeEffect.TARGET.FRIENDLIES) && (ne.EffectParent.Owner == (Player.PLAYER_ID)Customization.NodePersistentOwner(this))) ||
                	    ((ne.neLimitedTo == NodeEffect.TARGET.ENEMIES) && (ne.EffectParent.Owner != (Player.PLAYER_ID)Customization.NodePersistentOwner(this))) ||
                	   ((ne.neLimitedTo == null)))
	                 	currentData.ApplyAdditive(ne.nodeEffect);
                }
                
                if((ne.creatureEffect != null) && (creatureCard != null))
                {
                	if( ((ne.ceLimitedTo == NodeEffect.TARGET.FRIENDLIES) && (creatureCard.Owner == ne.EffectParent.Owner)) ||
                		((ne.ceLimitedTo == NodeEffect.TARGET.ENEMIES) && (creatureCard.Owner != ne.EffectParent.Owner)) || 
                		(ne.ceLimitedTo == null))
                	{
                		// Deployed-only effects are skipped for creatures whose WasDeployed is
                		// false.
                		if(!ne.onlyDeployedCreature || (ne.onlyDeployedCreature && creatureCard.WasDeployed) )
                		{
			                	if( ne.isPersistentCreatureEffect )
									creatureCard.ApplyAbilityEffectAdditive(ne.creatureEffect);
								else
									creatureCard.ApplyEffectAdditive(ne.creatureEffect);
		                	}
		                
	                	// The one-shot removal sits inside the ownership check but outside the
	                	// deployed check. It happens once an occupant passes the ownership filter,
	                	// even if the effect itself was skipped.
	                	if( ne.applyCreatureEffectOnce )
	                	{
			        		RemoveEffect(ne);
			        	}
	                }
                }
                
            }
            else if (ne.type == NodeEffect.NODE_EFFECT_TYPE.REPLACE) 
            {
                if (ne.nodeEffect != null)
                {
                	if( ((ne.neLimitedTo == NodeEffect.TARGET.FRIENDLIES) && (ne.EffectParent.Owner == (Player.PLAYER_ID)Customization.NodePersistentOwner(this))) ||
                	    ((ne.neLimitedTo == NodeEffect.TARGET.ENEMIES) && (ne.EffectParent.Owner != (Player.PLAYER_ID)Customization.NodePersistentOwner(this))) ||
                	   ((ne.neLimitedTo == null)))
	                 	currentData.ApplyReplacing(ne.nodeEffect);
                }
                  
                if((ne.creatureEffect != null) && (creatureCard != null))
                {
                	if( ((ne.ceLimitedTo == NodeEffect.TARGET.FRIENDLIES) && (creatureCard.Owner == ne.EffectParent.Owner)) ||
                	    ((ne.ceLimitedTo == NodeEffect.TARGET.ENEMIES) && (creatureCard.Owner != ne.EffectParent.Owner)) ||
                	    (ne.ceLimitedTo == null))
                   	{
                   		if(!ne.onlyDeployedCreature || (ne.onlyDeployedCreature && creatureCard.WasDeployed) )
                   		{
						   	if( ne.isPersistentCreatureEffect )
								creatureCard.ApplyAbilityEffectReplacing(ne.creatureEffect);
							else
								creatureCard.ApplyEffectReplacing(ne.creatureEffect);
	                	}
		                
	                	if( ne.applyCreatureEffectOnce )
	                	{
			        		RemoveEffect(ne);
			        	}
	                }
                }
            }
            else
                throw new NotImplementedException("Unknown effect type.");
        }
 
        /// <summary>
        /// Writes straight into the persistent stats, so the change outlives RefreshEffects. Unlike
        /// ApplyEffect, an unknown type is silently ignored.
        /// </summary>
        public virtual void ApplyAbilityEffect(NodeEffect ne) 
        {
            if( ne.type == NodeEffect.NODE_EFFECT_TYPE.ADDITIVE) 
                persistentData.ApplyAdditive(ne.nodeEffect);
            else if( ne.type == NodeEffect.NODE_EFFECT_TYPE.REPLACE) 
                persistentData.ApplyReplacing(ne.nodeEffect);
    
            NeedsUpdate = true;
        }
        
        public void ApplyPlayerEffectsForPlayer(Game game, Player player)
        {
        	// Nothing is granted unless the node's current owner matches the given player.
        	Player.PLAYER_ID? pid = (Player.PLAYER_ID?)Customization.NodeOwner(this);
        	
        	if( pid != player.PlayerID || pid == null)
        		return;
        	
        	if( origPlayerEffects.Count == 0 )
        		return;
        	
        	foreach( PlayerEffect pe in origPlayerEffects )
        	{
        		// A single PlayerEffect either draws cards or applies its stat effect. When
        		// drawCards is positive, pEffect is not applied.
        		if( pe.drawCards > 0 )
        		{
        			game.PlayController.DrawCards(((Player.PLAYER_ID)pid), pe.drawCards);
        		}
        		else if( pe.pEffect != null )
        		{	
        		    // Player effects are pretty much static, but we can send node data here
        		    // if there is ever a player effect that interacts with node effects.
        		    // Then one would want to access the currnetData stats in this mix
        			player.ApplyPlayerEffect(pe, this);
        		}
        	}
        }
        
		/// <summary>
		/// Sums the resources of the node's player effects for its owner, treating a null amount as
		/// zero. For example, effects with resources 2 and null give 2. Any other player gets 0.
		/// </summary>
		public int GetResourceForPlayer(Player.PLAYER_ID PlayerID)
        {
        	if((Player.PLAYER_ID)Customization.NodeOwner(this) != PlayerID)
        		return 0;
        	
        	int cnt = 0;
        	
        	foreach( PlayerEffect pe in origPlayerEffects)
        	{
        		cnt += (pe.pEffect as PlayerStats).resources??0;
        	}
        	
        	return cnt;
        }
        
        public int GetDominationForPlayer(Player.PLAYER_ID PlayerID)
        {
        	if((Player.PLAYER_ID)Customization.NodeOwner(this) != PlayerID)
        		return 0;
        	
        	int cnt = 0;
        	
        	foreach( PlayerEffect pe in origPlayerEffects)
        	{        		
        		cnt += (pe.pEffect as PlayerStats).domination??0;
        	}
        	
        	return cnt;
        }

        public override string ToString()
        {
            string TheString = string.Empty;

            if(Card != null) 
                TheString += Card.Name + "\n";

            TheString += "Persistent info: \n" + persistentData.ToString();
            TheString += "\n\n";
            // GetActiveStats may run RefreshEffects, so printing a node can change its cached
            // state.
            TheString += "Active info: \n" + GetActiveStats().ToString();
            TheString += "\n\n";

            TheString += "Number of active effects: " + dynNodeEffects.Count;
            TheString += "\n";

            return TheString;
        }				
	}
}
