/*
 * RELAX is 0, so a profile with no stored mode reads as RELAX.
 */
namespace Game.Classes
{
	public enum eGameMode
	{
		RELAX = 0,
		CHALLENGE,
		SUPERHARD
	}
}
