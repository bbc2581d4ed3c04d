/*
 * Sets a Unity particle system's emission rate, start size and start lifetime from a PARTICLE
 * value, for tutorial highlight effects. HANDCARD gets an emission rate of 75 and every other
 * value gets 200. The switch then sets size and lifetime per value. HANDCARD_RESOURCE_HAX and
 * HERO_BUTTON have no case, so for them only the emission rate changes and size and lifetime keep
 * whatever the particle system already had.
 */
using GarbeRio;

public class TutorialParticles {

	public enum PARTICLE
	{
		/// <summary>
		/// Numbering starts at 1, so a default PARTICLE of 0 matches no case in SetupParticles and
		/// only gets the emission rate of 200.
		/// </summary>
		END_TURN = 1,
		CARD_RESOURCE,
		CARD_POWER,
		CARD_FASTATK,
		CARD_SLOWATK,
		CARD_TOUGHNESS,
		CARD_LOYALTY,
		CARD_GREY_LOYALTY,
		HANDCARD_LOYALTY,
		HERO_LOYALTY,
		MINICARD,
		HANDCARD,
		NODE_STRONGHOLD,
		NODE_RESOURCE,
		HANDCARD_RESOURCE_HAX,
		HERO_BUTTON,
		SHOP_BUTTON,
	}
	
	
	public static void SetupParticles(UnityEngine.ParticleSystem ps, PARTICLE size)
	{
		// HANDCARD is the one value with the lower rate, paired below with the largest size of 5
		// and the longest lifetime of 3.5.
		if(size == PARTICLE.HANDCARD)
		{
			ps.emissionRate = 75f;
		}
		else
		{
			ps.emissionRate = 200f;
		}
		// A value without a case, including 0 or any cast integer outside the enum, falls through
		// without error and leaves startSize and startLifetime untouched.
		switch(size)
		{
		case PARTICLE.END_TURN:
			ps.startSize = 2f;
			ps.startLifetime = 1.6f;
			break;
		case PARTICLE.CARD_RESOURCE:
			ps.startSize = 2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.CARD_POWER:
			ps.startSize = 2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.CARD_FASTATK:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.CARD_SLOWATK:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.CARD_TOUGHNESS:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.CARD_LOYALTY:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
			
		case PARTICLE.CARD_GREY_LOYALTY:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.HANDCARD_LOYALTY:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.HERO_LOYALTY:
			ps.startSize = 1.2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.MINICARD:
			ps.startSize = 3f;
			ps.startLifetime = 2f;
			break;
		case PARTICLE.HANDCARD:
			ps.startSize = 5f;
			ps.startLifetime = 3.5f;
			break;
		case PARTICLE.NODE_RESOURCE:
			ps.startSize = 2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.NODE_STRONGHOLD:
			ps.startSize = 2f;
			ps.startLifetime = 0.4f;
			break;
		case PARTICLE.SHOP_BUTTON:
			ps.startSize = 3f;
			ps.startLifetime = 1f; 
			break;
			
		}
	}
}
