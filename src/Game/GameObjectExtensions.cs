using UnityEngine;

namespace Game
{
	/// <summary>
	/// Entry points are the MapEntity's entryPoints, local offsets turned into world points; an
	/// object without the asked one gives its own position.
	/// </summary>
	public static class GameObjectExtensions
	{
		public static bool HaveEntryPoint(this GameObject go, int index)
		{
			MapEntity entity = go.GetComponent<MapEntity>();
			return entity != null && index >= 0 && index < entity.entryPoints.Length;
		}

		public static Vector3 GetEntryPoint(this GameObject go, int index)
		{
			if (!go.HaveEntryPoint(index))
			{
				return go.transform.position;
			}
			return go.transform.TransformPoint(go.GetComponent<MapEntity>().entryPoints[index]);
		}

		public static Vector3 GetEntryPoint(this Component component, int index)
		{
			return component.gameObject.GetEntryPoint(index);
		}

		/// <summary>
		/// Switches every T on the object and its children, inactive ones too.
		/// </summary>
		public static void ToggleComponents<T>(this GameObject go, bool enabled) where T : Component
		{
			foreach (T component in go.GetComponentsInChildren<T>(true))
			{
				Behaviour behaviour = component as Behaviour;
				if (behaviour != null)
				{
					behaviour.enabled = enabled;
				}
				Renderer renderer = component as Renderer;
				if (renderer != null)
				{
					renderer.enabled = enabled;
				}
			}
		}
	}
}
