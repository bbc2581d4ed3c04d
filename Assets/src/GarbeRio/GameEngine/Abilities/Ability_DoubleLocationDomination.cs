namespace GarbeRio.GameEngine
{
    public class Ability_DoubleLocationDomination : Ability
    {
        public Ability_DoubleLocationDomination(Card owner) : base(owner)
        {

        }

        public Ability_DoubleLocationDomination(Ability_DoubleLocationDomination c) : base(c)
        {

        }

        public override bool ActivatePlayerAbility()
        {
            // Gives the owner extra domination equal to what they already hold at this creature's
            // location.
            Creature identityCard = card as Creature;
            if (identityCard.HostNode is Stronghold)
                return (false); // Invalid to cast this ability while in start

            // For example, 3 domination held here yields an effect of +3 domination.
            int playerDomForHost = identityCard.HostNode.GetDominationForPlayer(card.Owner);

            //*
            //* build an effect that gives players all this domination in resources and do some magic to apply it.
            //*
            PlayerEffect effect = Customization.CreateResourceChange(0, playerDomForHost);
            // The base call applies pEffect, so pEffect has to be set first.
            pEffect = effect;
            return (base.ActivatePlayerAbility());
        }

        public override object Clone()
        {
            return (new Ability_DoubleLocationDomination(this));
        }
    }
}
