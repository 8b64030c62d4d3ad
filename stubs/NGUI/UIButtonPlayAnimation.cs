// Stand-in for NGUI's UIButtonPlayAnimation: on click it plays clipName on target in playDirection.
using AnimationOrTween;
using UnityEngine;

public class UIButtonPlayAnimation : MonoBehaviour
{
    public Animation target;
    public string clipName;
    public Direction playDirection = Direction.Forward;

    void OnClick()
    {
        ActiveAnimation.Play(this.target, this.clipName, this.playDirection, EnableCondition.DoNothing, DisableCondition.DoNotDisable);
    }
}
