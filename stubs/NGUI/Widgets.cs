// Stand-in for the NGUI widgets the scripts use: panels, labels, sprites, checkboxes, image buttons,
// draggable panels and the UI root, written from the scripts' calls.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UICheckbox : MonoBehaviour
{
    public bool isChecked;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";

    void OnClick()
    {
        this.isChecked = !this.isChecked;
        if (this.eventReceiver)
        {
            this.eventReceiver.SendMessage(this.functionName, this.isChecked, SendMessageOptions.DontRequireReceiver);
        }
    }

    void Set(bool state)
    {
        this.isChecked = state;
    }
}

// A disabled button takes no click: its collider is off.
public class UIImageButton : MonoBehaviour
{
    public bool isEnabled
    {
        get { return this.GetComponent<BoxCollider>().enabled; }
        set { this.GetComponent<BoxCollider>().enabled = value; }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    private Vector3 startPosition;

    void Awake()
    {
        this.startPosition = this.transform.localPosition;
    }

    public void ResetPosition()
    {
        this.transform.localPosition = this.startPosition;
    }
}

// Scales its tree so that manualHeight UI pixels fill two world units, the height a UI camera of size 1 sees.
public class UIRoot : MonoBehaviour
{
    public enum Scaling
    {
        PixelPerfect,
        FixedSize,
    }

    public Scaling scalingStyle;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    void Awake()
    {
        this.Update();
    }

    void Update()
    {
        var scale = 2f / this.manualHeight;
        this.transform.localScale = new Vector3(scale, scale, scale);
    }
}
