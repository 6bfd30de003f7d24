/*
 * Draws a named icon at this object's position among the Scene view gizmos, skipping null or empty
 * names.
 */
using UnityEngine;

namespace Game.Components {
	public class GizmoIcon : MonoBehaviour {

		public string gizmoIcon;

		public void OnDrawGizmos()
		{
			if( ! string.IsNullOrEmpty(gizmoIcon) ) {
				Gizmos.DrawIcon(transform.position, gizmoIcon);
			}
		}

	}

}
