/*
 * Sets the main camera's orthographic size every frame, in the editor too.
 */
using UnityEngine;

namespace Game.Components
{
	[ExecuteInEditMode]
	public class CameraAutoSize : MonoBehaviour
	{
		private Camera camera;
		
		public void Awake()
		{
			camera = Camera.main;
		}
		
		public void Update()
		{
			float width = Screen.width;
			float height = Screen.height;
			float pixelPerUnit = 100;

			// The expression reduces to height / 200, so a screen 1080 px high gives 5.4 whatever
			// its width.
			camera.orthographicSize = (width / ( width / height * 2f * pixelPerUnit));
		}
	}
}
