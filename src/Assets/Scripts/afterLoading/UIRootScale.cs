/*
 * Runs in the editor too and keeps the UIRoot at a fixed size each frame. The height is raised
 * when the screen is narrower than manualWidth:manualHeight, so the full manual width stays
 * visible.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIRootScale : MonoBehaviour {
    private UIRoot uiRoot_;
    public int manualWidth = 1280;
    public int manualHeight = 720;

    /// <summary>
    /// Screen pixels per UI unit vertically, or 1 when there is no UIRoot.
    /// </summary>
    public float ratio{
        get{
            return uiRoot_ ? 
                (float)Screen.height / uiRoot_.manualHeight :
                1f;
        }
    }

    void Awake(){
        uiRoot_ = GetComponent<UIRoot>();
    }

    void Start(){
        Update();
    }

    void Update(){
        if( ! uiRoot_){return;}
        if(manualWidth <= 0 || manualHeight <= 0) {return;}

        int fixedHeight = manualHeight;
        // With 1280x720 on a 1024x768 screen, aspect = (768*1280)/(1024*720) ≈ 1.33, so the height
        // becomes 960; with 1920x1080 the aspect is 1 and 720 is kept.
        var aspect = ((float)Screen.height * manualWidth) /
            ((float)Screen.width * fixedHeight);
        if(aspect > 1.0f){
            fixedHeight = (int)(fixedHeight * aspect);
        }

        if(uiRoot_.scalingStyle != UIRoot.Scaling.FixedSize){
            uiRoot_.scalingStyle = UIRoot.Scaling.FixedSize;
        }

        if(uiRoot_.manualHeight != fixedHeight){
            uiRoot_.manualHeight = fixedHeight;
        }

        // The min and max limits are opened wide so they never clamp the chosen height.
        if(uiRoot_.minimumHeight > 1){
            uiRoot_.minimumHeight = 1;            
        }
        if(uiRoot_.maximumHeight < int.MaxValue){
            uiRoot_.maximumHeight = int.MaxValue;
        }
    }
}
