/*
 * Holds only a reference to another GameObject and has no behaviour of its own.
 */
using UnityEngine;

namespace Game.Components {
	public class ProxyCollider : MonoBehaviour {

		public GameObject parent;

	}

}
