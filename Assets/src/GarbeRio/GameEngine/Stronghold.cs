using System.Collections.Generic;

namespace GarbeRio.GameEngine
{
    public class Stronghold : Node
    {
        //Used only to make a debug node into the stronghold
        public Stronghold(NodeVariables data, List<PlayerEffect> playerEffects) : base(data, playerEffects) { }

        public Stronghold(Stronghold copy) : base(copy) { }

        public Stronghold(Stronghold copy, Game game, bool AI_copy) : base(copy, game, AI_copy) {}
        
        /// <summary>
        /// Works on a copy with nodeEffect stripped, so only the creature part applies and the
        /// caller's effect is left intact.
        /// </summary>
        protected override void ApplyEffect(NodeEffect ne)
        {
            //A stronghold doesn't pay attention to regular node effects such as attack boost
            NodeEffect strongholdEffect = new NodeEffect(ne);
            strongholdEffect.nodeEffect = null;
            base.ApplyEffect(strongholdEffect);
        }

        /// <summary>
        /// Ability effects never change a stronghold's persistent stats.
        /// </summary>
        public override void ApplyAbilityEffect(NodeEffect ne)
        {
            //Do nothing
        }
    }
}
