/*
 * Drives the side bar and the character scale and move mode. Awake hooks the pinch and drag
 * gesture events, which OnDestroy removes, and restores the camera position and scale saved in
 * PlayerPrefs. Checkbox callbacks open the shared UI through App and play the step-aside, fade or
 * side animations. Pinch and drag act only while the size checkbox is checked, its collider is
 * enabled and the UI is active. Leaving scale mode writes the scale and position back.
 */
using UnityEngine;
using System.Linq;

public class UISideBar : MonoBehaviour {
	public App App;
	public Animation CharaCamera;
	public Animation MainUI;
	public Animation GuidAnime;
	public UICheckbox SizeButton;
	public GameObject SizeWholeCollider;
	public Animation SideBar;
	public GameObject SideBG;
	public GameObject  CloseButton;
	public  GameObject  BGSelect;
	public  GameObject  ClothSelect;
	public GameObject Character;
	public Camera CharacterCamera;
	public GameObject BoundaryAxis;
	public GameObject[] ScaleBoundary;
	private UICheckbox [] buttons;
	private BoxCollider sizeButtonColider;
	/// <summary>
	/// Persisted character scale; the first read stores and returns 1.
	/// </summary>
	private static float CharaScale{
		set{
			PlayerPrefs.SetFloat("chara_scale", value);
		}
		get{
			if(!PlayerPrefs.HasKey("chara_scale")){
				PlayerPrefs.SetFloat("chara_scale", 1f);
			}
			return PlayerPrefs.GetFloat("chara_scale");
		}
	}
	/// <summary>
	/// Persisted camera x and y, stored as 0 on the first read; z is always returned as -5.
	/// </summary>
	private static Vector3 CharaPos{
		set{
			PlayerPrefs.SetFloat("chara_pos_x", value.x);
			PlayerPrefs.SetFloat("chara_pos_y", value.y);
		}
		
		get{
			if(!PlayerPrefs.HasKey("chara_pos_x")){
				PlayerPrefs.SetFloat("chara_pos_x", 0f);
			}
			if(!PlayerPrefs.HasKey("chara_pos_y")){
				PlayerPrefs.SetFloat("chara_pos_y", 0f);
			}
			return new Vector3(PlayerPrefs.GetFloat("chara_pos_x"),
			                   PlayerPrefs.GetFloat("chara_pos_y"),
			                   -5f);
		}
	}
	private bool isDragging = false;
	/// <summary>
	/// Screen offset from the finger to the boundary axis, taken at drag start so the axis keeps
	/// that offset under the moving finger.
	/// </summary>
	private Vector3 axisDir;

	void Awake(){
		this.buttons = this.gameObject.GetComponentsInChildren<UICheckbox>();
		this.sizeButtonColider = this.SizeButton.gameObject.GetComponent<BoxCollider>();
		
		Gesture.onPinchE		+= OnPinch;
		Gesture.onDraggingStartE += OnDraggingStart;
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;

		this.CharaCamera.transform.localPosition = UISideBar.CharaPos;
		this.BoundaryAxis.transform.localScale = new Vector3(UISideBar.CharaScale, UISideBar.CharaScale, UISideBar.CharaScale);
	}
	void Start(){
		this.DisableSizeWholeCollider();
		this.DisActiveButtons();
	}
	void OnDestroy(){
		Gesture.onPinchE -= OnPinch;
		Gesture.onDraggingStartE -= OnDraggingStart;
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;
	}
	public void OpenUI(){
		// The clips are rebuilt only when no UI is open; App.OpenUI is called either way.
		if(!this.App.UIActive){
			// The clip runs from the camera's current position to (-0.17, 0) over 0.18 s, so
			// BackChara's reverse play returns to wherever the user left it.
			var clip = this.CharaCamera.animation["mainCam@step_aside"].clip;
			clip.SetCurve("", typeof(Transform), "m_LocalPosition.x", 
						AnimationCurve.Linear(0.0f, this.CharaCamera.transform.localPosition.x, 0.18f, -0.17f));
			clip.SetCurve("", typeof(Transform), "m_LocalPosition.y", 
						AnimationCurve.Linear(0.0f, this.CharaCamera.transform.localPosition.y, 0.18f, 0));
			App.PlayAnime(this.CharaCamera, "mainCam@step_aside", AnimationOrTween.Direction.Forward);

			// Likewise the scale runs from the current value to 1, and the reverse restores the
			// user's scale.
			var clip2 = this.BoundaryAxis.animation["character@scale"].clip;
			clip2.SetCurve("", typeof(Transform), "m_LocalScale.x", 
						AnimationCurve.Linear(0.0f, this.BoundaryAxis.transform.localScale.x, 0.18f, 1f));
			clip2.SetCurve("", typeof(Transform), "m_LocalScale.y", 
						AnimationCurve.Linear(0.0f, this.BoundaryAxis.transform.localScale.y, 0.18f, 1f));
			clip2.SetCurve("", typeof(Transform), "m_LocalScale.z", 
						AnimationCurve.Linear(0.0f, this.BoundaryAxis.transform.localScale.z, 0.18f, 1f));
			App.PlayAnime(this.BoundaryAxis.animation, "character@scale", AnimationOrTween.Direction.Forward);
		}

		this.App.OpenUI();
	}
	
	public void BackChara(){
		App.PlayAnime(this.CharaCamera, "mainCam@step_aside", AnimationOrTween.Direction.Reverse);
		App.PlayAnime(this.BoundaryAxis.animation, "character@scale", AnimationOrTween.Direction.Reverse);
	}

	public void CloseUI(){
		this.App.CloseUI();
		this.DisActiveButtons();
	}
	public void OnActivateScaleUI(bool activate){
		if(activate){
			// Checking the size box while another UI is open unchecks it instead of entering scale
			// mode.
			if(this.App.UIActive){
				this.SizeButton.isChecked = false;
				return;
			}

			this.PlayScaleGuidAnime ();
			this.App.OpenUI();

			App.PlayAnime(this.MainUI, "ui@fadeOut", AnimationOrTween.Direction.Forward);
			this.SizeWholeCollider.SetActive(true);
		}else{
			if( ! this.App.UIActive){return;}
			
			this.App.CloseUI();
			
			// The full-screen collider is switched off only when the fade-in finishes, through the
			// finish callback.
			ActiveAnimation anime = App.PlayAnime(this.MainUI, "ui@fadeOut", AnimationOrTween.Direction.Reverse);
			anime.eventReceiver = this.gameObject;
			anime.callWhenFinished = "DisableSizeWholeCollider";

			// The uniform scale is saved from x alone.
			UISideBar.CharaScale = this.BoundaryAxis.transform.localScale.x;
			UISideBar.CharaPos = this.CharacterCamera.transform.localPosition;
		}
	}
	
	public void OnActivateBGSelect(bool activate){
		this.OnActivateSideBar(activate, 0);
	}
	
	public void OnActivateClothSelect(bool activate){
		this.OnActivateSideBar(activate, 1);
	}

	private void OnActivateSideBar(bool activate, int type){
		if(activate){
			// If the UI is open for something other than the side bar (side background hidden),
			// all checkboxes are cleared instead.
			if(this.App.UIActive && ! this.SideBG.activeSelf){
				this.DisActiveButtons();
				return;
			}
			
			this.OpenUI();
			App.PlayAnime(this.SideBar, "side@show", AnimationOrTween.Direction.Forward);
			this.CloseButton.SetActive(true);	
			this.SideBG.SetActive(true);
			// type 0 shows the background list, and any other value shows the clothing list.
			if (type == 0)
			{
				this.BGSelect.SetActive(true);
				this.ClothSelect.SetActive(false);
			}
			else
			{
				this.BGSelect.SetActive(false);
				this.ClothSelect.SetActive(true);
			}
		}
	}

	private void PlayScaleGuidAnime(){
		// The guide plays only once: the key is written on the first play. The size button's
		// collider stays off until the guide's finish callback turns it back on, which also keeps
		// pinch and drag inactive in the meantime.
		if( ! PlayerPrefs.HasKey("guidPlayed")){
			ActiveAnimation guidAnime = App.PlayAnime (this.GuidAnime, "ui@guid",
				AnimationOrTween.Direction.Forward);
			guidAnime.eventReceiver = this.gameObject;
			guidAnime.callWhenFinished = "EnableSizeButtonCollider";
			this.sizeButtonColider.enabled = false;
			PlayerPrefs.SetString ("guidPlayed", "True");
		}
	}

	private void OnPinch(PinchInfo e){
		if(!this.SizeButton.isChecked || !this.sizeButtonColider.enabled){
			return;
		}
		if(!this.App.UIActive){return;}

		// Each pinch event adds -magnitude/90 to every scale axis; a magnitude of 45 gives -0.5.
		var scaleStep = -e.magnitude / 90;
		Vector3 scaleOffset = new Vector3(scaleStep, scaleStep, scaleStep);
		this.BoundaryAxis.transform.localScale += scaleOffset;
		Vector3 p1OnScreen =  this.CharacterCamera.WorldToScreenPoint(ScaleBoundary[0].transform.position);
		Vector3 p2OnScreen = this.CharacterCamera.WorldToScreenPoint(ScaleBoundary[1].transform.position);
		// The step is undone if the on-screen span between the two boundary points would go past
		// the screen width or below a tenth of it, so on a 1080 px screen it stays within 108 to
		// 1080 px.
		if((p2OnScreen - p1OnScreen).x > Screen.width ||
			(p2OnScreen - p1OnScreen).x < Screen.width/10){
		    this.BoundaryAxis.transform.localScale -= scaleOffset;
		}
	}

	private void OnDraggingStart(DragInfo e){
		if(!this.SizeButton.isChecked || !this.sizeButtonColider.enabled){
			return;
		}
		if(!this.App.UIActive){return;}
		Ray ray = this.CharacterCamera.ScreenPointToRay(e.pos);
		RaycastHit hitInfo;
		// A drag starts only when the touch ray hits a collider within 100 units and no drag is
		// already in progress.
		if(this.isDragging || !Physics.Raycast(ray, out hitInfo, 100)){
			return;
		}
		this.isDragging = true;
		Vector3 axisPoint = CharacterCamera.WorldToScreenPoint(this.BoundaryAxis.transform.position);
		this.axisDir = axisPoint - new Vector3(e.pos.x, e.pos.y);
	}

	private void OnDragging(DragInfo e){
		if( ! this.isDragging){return;}
		// The target is the finger position plus the saved offset; the camera then moves by the
		// difference between the axis and that target.
		Vector3 pos = this.CharacterCamera.ScreenToWorldPoint(this.axisDir +
		                                new Vector3(e.pos.x, e.pos.y));
		Vector3 offset = this.BoundaryAxis.transform.position - pos;
		CharacterCamera.transform.position += offset;
		Vector3 axisPos = CharacterCamera.WorldToScreenPoint(this.BoundaryAxis.transform.position);
		// Each axis of the move is undone on its own if the axis point would leave the screen, so
		// a drag can slide along an edge.
		if(axisPos.x <= 0 || axisPos.x >= Screen.width){
			CharacterCamera.transform.position -= new Vector3(offset.x, 0, 0);
		}
		if(axisPos.y <= 0 || axisPos.y >= Screen.height){
			CharacterCamera.transform.position -= new Vector3(0, offset.y, 0);
		}
	}

	private void OnDraggingEnd(DragInfo e){
		if(!this.isDragging){return;}
		this.isDragging = false;
	}

	private void DisableSizeWholeCollider(){
		this.SizeWholeCollider.SetActive(false);
	}

	private void EnableSizeButtonCollider(){
		this.sizeButtonColider.enabled = true;
	}

	/// <summary>
	/// Sends Set(false) to every checkbox found in Awake and hides the close button, the side
	/// background and both selection lists.
	/// </summary>
	private void DisActiveButtons(){
		this.buttons.ToList().ForEach((i) => {
			i.SendMessage("Set", false, SendMessageOptions.DontRequireReceiver);
		});
		this.CloseButton.SetActive(false);
		this.SideBG.SetActive(false);
		this.BGSelect.SetActive(false);
		this.ClothSelect.SetActive(false);
	}
}
