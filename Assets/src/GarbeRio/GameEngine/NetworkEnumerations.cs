/*
 * Declares deck validation results and deck kinds, where -1 means no type.
 */
namespace GarbeRio.GameEngine
{
	public enum DECK_ERROR
	{
		NONE = 0,
		NO_HERO,
		MORE_THAN_ONE_HERO,
		NOT_ENOUGH_CARDS,
		TOO_MANY_CARDS,
		DB_SAVING_FAILED
	}
	
	public enum DECK_TYPE
	{
		NULL = -1,
		CARD_POOL,
		DECK
	}
}
