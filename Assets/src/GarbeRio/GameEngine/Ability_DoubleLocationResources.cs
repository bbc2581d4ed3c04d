namespace GarbeRio.GameEngine
{
    public class Ability_DoubleLocationResources : Ability
    {
        public Ability_DoubleLocationResources(Card owner) : base(owner)
        {

        }

        public Ability_DoubleLocationResources(Ability_DoubleLocationResources c) : base(c)
        {

        }

        public override bool ActivatePlayerAbility()
        {
            // Gives the owner extra resources equal to what they already hold at this creature's
            // location.
            Creature identityCard = card as Creature;
            if (identityCard.HostNode is Stronghold)
                return (false); // Invalid to cast this ability while in start

            // For example, 4 resources held here yields an effect of +4 resources.
            int playerResourcesForHost = identityCard.HostNode.GetResourceForPlayer(card.Owner);

            //*
            //* build an effect that gives players all these resources and do some magic to apply it.
            //*
            PlayerEffect effect = Customization.CreateResourceChange(playerResourcesForHost, 0);
            // The base call applies pEffect, so pEffect has to be set first.
            pEffect = effect;
            return (base.ActivatePlayerAbility());
        }

        public override object Clone()
        {
            return (new Ability_DoubleLocationResources(this));
        }
    }
}
