using UnityEngine;

namespace Uncle
{
	/// <summary>
	/// Makes ui elements always face the camera
	/// </summary>
	public class BillboardUIElement : MonoBehaviour
	{
		/// <summary>
		/// the distance the camera needs to get from the position of the ui
		/// before updating its rotation
		/// </summary>
		private const float UPDATE_DISTANCE = 50.0f;

		private const float UPDATE_ANGLE = 5.0f;
		/// <summary>
		/// Shared by all instances and fetched again only once the cached transform is destroyed.
		/// </summary>
		private static Transform cameraTransform;

        private Canvas canvas;

		protected void LateUpdate()
		{
            if (cameraTransform == null && Camera.main != null)
            {
                cameraTransform = Camera.main.transform;
            }

            if (cameraTransform != null)
            {
                // 50 units, compared squared (2500). Rotation is copied rather than aimed, so all
                // markers stay parallel to the screen.
                var show = Vector3.SqrMagnitude(transform.position - cameraTransform.position) < UPDATE_DISTANCE * UPDATE_DISTANCE;

                if (show == true)
                {
                    transform.rotation = cameraTransform.rotation;
                }
                
                if (canvas == null)
                {
                    canvas = GetComponent<Canvas>();
                }

                if (canvas != null)
                {
                    // Beyond 50 units the canvas is hidden and the rotation is left as it was.
                    canvas.enabled = show;
                }
            }
		}
	}
}
