// Stand-in for NGUI's ActiveAnimation: plays a clip forward or in reverse and, at its end, sends
// callWhenFinished to eventReceiver.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
    public GameObject eventReceiver;
    public string callWhenFinished;

    private Animation target;
    private string clipName;
    private Direction direction;
    private bool playing;

    /// <summary>
    /// enableBeforePlay and disableCondition are ignored in this stub, whereas NGUI's Play uses
    /// them to activate the object first and deactivate it at the end.
    /// </summary>
    public static ActiveAnimation Play(Animation anim, string clipName, Direction playDirection, EnableCondition enableBeforePlay, DisableCondition disableCondition)
    {
        var active = anim.GetComponent<ActiveAnimation>() ?? anim.gameObject.AddComponent<ActiveAnimation>();
        active.target = anim;
        active.clipName = clipName;
        active.direction = playDirection;
        active.eventReceiver = null;
        active.callWhenFinished = null;
        active.playing = anim.Play(clipName);
        if (active.playing)
        {
            active.Reset();
        }
        return active;
    }

    // Starts again from the start of its direction.
    public void Reset()
    {
        var state = this.target[this.clipName];
        state.speed = (int)this.direction;
        state.time = this.direction == Direction.Reverse ? state.length : 0;
        state.enabled = true;
    }

    void Update()
    {
        if (!this.playing || this.target[this.clipName].enabled)
        {
            return;
        }
        this.playing = false;
        if (this.eventReceiver && !string.IsNullOrEmpty(this.callWhenFinished))
        {
            this.eventReceiver.SendMessage(this.callWhenFinished, null, SendMessageOptions.DontRequireReceiver);
        }
    }
}
