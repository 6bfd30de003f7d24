/*
 * Runs the overridable OnUpdate from Update only on frames where the Entity on the same GameObject
 * reports that it needs an update.
 */
using UnityEngine;

namespace Game
{
	public class BaseComponent : uFrame.Kernel.uFrameComponent
	{
		protected Entity entity;
		
		public virtual void Awake()
		{
			entity = GetComponent<Entity>();
		}
		
		public virtual void Update()
		{
			if (entity.IsNeedUpdate())
			{
				OnUpdate();
			}
		}
		
		public virtual void OnUpdate()
		{
		}
	}
}
