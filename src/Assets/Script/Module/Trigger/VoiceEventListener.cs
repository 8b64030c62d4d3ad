/*
 * A button tied to one Voice through its object name, such as voice1005.
 */
using UnityEngine;

public class VoiceEventListener : MonoBehaviour
{
    public App App;
    public UIImageButton Button;
    public UILabel Label;

    public void OnClick()
    {
        string path = "Sound/Voice/" + gameObject.name;
        App.PlayVoice(path);
    }

    public void UpdateVoiceList(Voice voice)
    {
        // Any other Voice is ignored, so the button and label stay unchanged.
        if (gameObject.name == "voice" + voice.No)
        {
            Button.isEnabled = true;
            Label.text = Voice.CutString(voice.Text);
        }
    }
}
