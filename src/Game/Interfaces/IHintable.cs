/*
 * SimplebarEntity targets give the world position for their progress bar.
 */
using UnityEngine;

namespace Game.Interfaces
{
	public interface IHintable
	{
		Vector3 GetProgressBarPosition();
	}
}
