/*
 * Play mode of a sound: once, or repeating.
 */
namespace Game.Services
{
	public enum eSoundMode
	{
		ONESHOT,
		REPEAT
	}
}
