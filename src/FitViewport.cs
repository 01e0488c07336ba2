/*
 * Once at start, adjusts the attached camera so that a layout designed for virtualAspectRatio
 * (width/height) suits the screen. It does this by multiplying orthographicSize or fieldOfView by
 * the virtual-to-device ratio, or by forcing the camera's aspect. Later screen changes are not
 * handled.
 */
using UnityEngine;
using xTools;

[RequireComponent(typeof(Camera))]
public class FitViewport : MonoBehaviour {

	
	[SerializeField] float virtualAspectRatio;

	[SerializeField]
	private ScaleMode scaleMode;

	private void Start() {
		float deviceAspectRatio = (float)Screen.width/(float)Screen.height;
		if (GetComponent<Camera>().orthographic) {
			switch(scaleMode)
			{			
			case ScaleMode.ScaleAndCrop:
				GetComponent<Camera>().orthographicSize *= virtualAspectRatio / deviceAspectRatio;
				break;
			case ScaleMode.ScaleToFit:
				// Only narrower screens are adjusted. Virtual 1.5 on a 1.333 device scales the
				// size by 1.125, while wider screens keep it unchanged.
				if(virtualAspectRatio <= deviceAspectRatio)
				{
					return;
				}
				GetComponent<Camera>().orthographicSize *= virtualAspectRatio / deviceAspectRatio;
				break;
			case ScaleMode.StretchToFill:
				GetComponent<Camera>().aspect = virtualAspectRatio;
				break;
			}
		}
		else {
			switch(scaleMode)
			{
			case ScaleMode.ScaleAndCrop:
				GetComponent<Camera>().fieldOfView *= virtualAspectRatio / deviceAspectRatio;
				break;
			case ScaleMode.ScaleToFit:
				if(virtualAspectRatio <= deviceAspectRatio)
				{
					return;
				}
				GetComponent<Camera>().fieldOfView *= virtualAspectRatio / deviceAspectRatio;
				break;
			case ScaleMode.StretchToFill:
				GetComponent<Camera>().aspect = virtualAspectRatio;
			break;
			}
		}
	}
}
