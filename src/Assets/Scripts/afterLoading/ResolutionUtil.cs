/*
 * Sets the attached camera's orthographic size to 0.5 divided by the screen aspect, so the view is
 * one world unit wide; 1920x1080 gives about 0.28.
 */
using UnityEngine;

public class ResolutionUtil : MonoBehaviour {
	private static readonly float DEFAULT_ASPECT = 1.5f;
	private static readonly float DEFAULT_HALF_ASPECT = DEFAULT_ASPECT / 2f;

	void Awake(){
		this.FitAspectRatio();
	}

	private void FitAspectRatio(){
		float aspect = (float)Screen.width / Screen.height;
		float ratio = 0.5f / (ResolutionUtil.DEFAULT_HALF_ASPECT * aspect);
		Camera self = gameObject.GetComponent<Camera>();
		if(self){
			self.orthographicSize = ResolutionUtil.DEFAULT_HALF_ASPECT * ratio;
		}
	}
}
