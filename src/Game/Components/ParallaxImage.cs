/*
 * Turns an Image into a parallax layer. Each frame its rect offsets move against the mouse
 * position by up to 20 units and ease toward that goal at speed 2.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Game.Components
{
	public class ParallaxImage : Image {
		
		private float scaleDistance = 20;
		private float speed = 2;

		public void Update()
		{
			var mouse = Input.mousePosition;
			var hPos = Mathf.Clamp01(mouse.x / Screen.width);
			var yPos = Mathf.Clamp01(Input.mousePosition.y / Screen.height);

			// With the mouse at the right edge (hPos 1), xMin is -20 and xMax is 0. At the centre,
			// xMin is -10 and xMax is -10, which gives offsets of -10 and +10. The rect stays 20
			// units wider than its parent.
			var xMin = Mathf.Lerp(-scaleDistance, 0, 1-hPos);
			var xMax = Mathf.Lerp( 0, -scaleDistance, 1-hPos);

			var yMin = Mathf.Lerp(-scaleDistance, 0, 1-yPos);
			var yMax = Mathf.Lerp( 0, -scaleDistance, 1-yPos);
			
			rectTransform.offsetMin = Vector2.Lerp(rectTransform.offsetMin, new Vector2(xMin, yMin), Time.deltaTime * speed);
			rectTransform.offsetMax = Vector2.Lerp(rectTransform.offsetMax, new Vector2(-xMax, -yMax), Time.deltaTime * speed);
		}
	}
}
