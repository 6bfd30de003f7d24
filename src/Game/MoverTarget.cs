/*
 * Waypoint types used by Mover. The base target is always complete and sits at the origin. A
 * position target is reached within 0.1 units on the XY plane. A path position target, on
 * completion, also finds its path point, sets the mover's map layer and sends OnPathCompleted to
 * each linked object.
 */
using UnityEngine;

using Game.Classes.Path;
using Game.Components;

namespace Game {
	public class MoverTarget {

		public virtual bool IsComplete(Vector3 position)
		{
			return true;
		}

		public virtual Vector3 GetPosition()
		{
			return Vector3.zero;
		}

		public virtual void Complete(Mover mover){}

	}

	public class MoverTargetPosition : MoverTarget {
		protected Vector3 position;

		public MoverTargetPosition(Vector3 position)
		{
			this.position = position;
		}

		public override bool IsComplete(Vector3 targetPosition)
		{
			// Z is ignored: e.g. (1,1,5) against (1,1.05,0) is 0.05 apart and therefore complete.
			return Vector2.Distance((Vector2)position, (Vector2)targetPosition) < 0.1f;
		}

		public override Vector3 GetPosition()
		{
			return position;
		}
	}

	public class MoverTargetPathPosition : MoverTargetPosition {
		private Path path;

		public MoverTargetPathPosition(Vector3 position, Path path) : base(position)
		{
			this.path = path;
		}

		public override void Complete(Mover mover)
		{

			base.Complete(mover);
			
			// Finds the path point at this waypoint's position; if there is none, the layer change
			// and events are skipped.
			var pathPoint = path.GetPoint(position);
			if(pathPoint != null) {
				
				mover.CompletePathPoint(pathPoint);

				for(int i = 0; i < pathPoint.objectWeakLinks.Length; i++) {
					// Receivers get a Hashtable with "point" and "mover"; objects without an
					// OnPathCompleted method are passed over.
					pathPoint.objectWeakLinks[i].SendMessage(
						"OnPathCompleted", 
						iTween.Hash("point", pathPoint, "mover", mover), 
						SendMessageOptions.DontRequireReceiver
					);
				}

			}
			
		}
	
	}

}
