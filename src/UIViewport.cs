using UnityEngine;

/// <summary>
/// Attaching this script to a camera and then referencing another camera turns the camera this script
/// is attached to into an orthographic viewport camera, as if it was created using Unity's GUITexture.
/// This allows you to set up multiple viewports that are independent from the main UI.
/// 
/// Note that it's illegal to place other colliders next to colliders on other cameras -- the result is undefined and
/// varies between different versions of Unity.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	
	Camera mCam;
	public float fullSize = 1f;

	// Use this for initialization
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen space starts at the bottom-left, so y comes from the bottom-right anchor and
			// height is tl.y - br.y. On a 1000x800 screen with tl=(100,600) and br=(500,200), rect
			// = (0.1, 0.25, 0.4, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, 
				                 (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			// Scaling by rect.height keeps world units per pixel unchanged as the viewport
			// shrinks: fullSize 1 and height 0.5 give size 0.5.
			float size = fullSize * rect.height;

			// Assigns only on change, so still anchors leave the camera untouched.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
