// Stand-in for NGUI's UIButtonMessage: on click it sends functionName to target, or to its own object
// when there is none.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        (this.target ? this.target : this.gameObject).SendMessage(this.functionName, null, SendMessageOptions.DontRequireReceiver);
    }
}
