/*
 * Slides a settings panel up from below the screen. Awake parks it at -UIHeight and rewrites the y
 * curve of the three show clips to run from -UIHeight to 0 over 0.18 s. OpenUI does nothing if a
 * UI is already open; otherwise it marks the UI open, plays the slide, resets every child scroll
 * panel and shows the root view.
 */
using UnityEngine;
using System.Linq;

public class UIConfig : MonoBehaviour {
	public App App;
	public UIView RootView;
	private UIDraggablePanel[] views;

	void Awake(){
		this.transform.localPosition = new Vector3(0f, -App.UIHeight, -10f);
		this.animation["setting@show"].clip.SetCurve("", typeof(Transform), "m_LocalPosition.y", 
						AnimationCurve.Linear(0.0f, -App.UIHeight, 0.18f, 0f));
		this.animation["setting@show2"].clip.SetCurve("", typeof(Transform), "m_LocalPosition.y", 
						AnimationCurve.Linear(0.0f, -App.UIHeight, 0.18f, 0f));
		this.animation["setting@show3"].clip.SetCurve("", typeof(Transform), "m_LocalPosition.y", 
						AnimationCurve.Linear(0.0f, -App.UIHeight, 0.18f, 0f));
		this.views = this.gameObject.GetComponentsInChildren<UIDraggablePanel>();
	}

	public void OpenUI(){
		if(this.App.UIActive){return;}
		
		this.App.OpenUI();
		App.PlayAnime(this.animation, "setting@show", AnimationOrTween.Direction.Forward);

		// Each panel's parent is turned on for the reset and turned off again, so all of them end
		// hidden.
		this.views.ToList().ForEach((i) => {
			i.transform.parent.gameObject.SetActive(true);
			i.ResetPosition();
			i.transform.parent.gameObject.SetActive(false);
		});

		this.RootView.gameObject.SetActive(true);
	}
}
