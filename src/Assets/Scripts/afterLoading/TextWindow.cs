/*
 * Shows text with the show animation; Close stops it and collapses the window by setting its
 * vertical scale to 0.
 */
using UnityEngine;

public class TextWindow : MonoBehaviour {
	public UILabel Text;
	
	public void Show(string text){
		this.Text.text = text;
		App.PlayAnime(this.animation, "textWin@show", AnimationOrTween.Direction.Forward);
	}

	public void Close(){
		this.animation.Stop("textWin@show");
		this.transform.localScale = new Vector3(1, 0, 1);
	}
}
