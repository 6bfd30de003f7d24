/*
 * Sends PunchHighlight to its own GameObject at random intervals of 7 to 15 seconds, counting each
 * interval down in Update and drawing a new one after every send.
 */
using UnityEngine;

namespace Game.Components
{
	public class AccidentallyHighlight : MonoBehaviour
	{
		private const float min_timeout_c = 7.0f;
		private const float max_timeout_c = 15.0f;
		
		[HideInInspector]
		public float timeout;
		
		public void Awake()
		{
			timeout = Random.Range(min_timeout_c, max_timeout_c);
		}
		
		public void Update()
		{
			timeout -= Time.deltaTime;
			
			if (timeout < 0)
			{
				gameObject.SendMessage("PunchHighlight");
				
				timeout = Random.Range(min_timeout_c, max_timeout_c);
			}
		}
	}
}
