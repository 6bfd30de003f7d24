/*
 * Members a map object exposes for an outline hint: type, position, scale and availability.
 */
using UnityEngine;

namespace Game.Services
{
	public interface IOutlineHintable
	{
		eHintType GetHintType();
		Vector3 GetOutlineHintPosition();
		float GetHintScale();
		bool IsOutlineAvailable();
	}
}
