/*
 * A scrolling view whose content clip is sized from the UI height. CloseView closes the UI and
 * then closes each PrevView in turn.
 */
using UnityEngine;

public class UIView : MonoBehaviour {
	public App App;
	public UIPanel ContentPane;
	public UIView PrevView;
	public int PaddingTop = 341;
	public int ContentPaneHeight = 938;

	void Awake(){
		int height = (int)Mathf.Ceil(App.UIHeight - this.PaddingTop);
		if(this.ContentPane){
			// The clip is 720 wide and centred at x 360, and its height is measured down from the
			// top; a UIHeight of 1280 gives a height of 939 centred at -469.
			this.ContentPane.clipRange = new Vector4(360, -height/2, 720, height);
		}
	}

	void Start(){
		this.gameObject.SetActive(true);
		var view = this.ContentPane.GetComponent<UIDraggablePanel>();
		view.ResetPosition();
		this.gameObject.SetActive(false);
	}

	public void BackView(){
		this.gameObject.SetActive(false);
	}
	public void CloseView(){
		App.CloseUI();
		this.gameObject.SetActive(false);
		if(this.PrevView){
			this.PrevView.CloseView();
		}
	}
}
