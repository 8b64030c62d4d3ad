/*
 * Draws a centred 200×100 Delete button. Pressing it removes the settings, level and position keys
 * listed below from PlayerPrefs, along with the per-voice keys. The getters then write their
 * defaults again on their next read.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class DeleteData : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUI.Button(new Rect((Screen.width - 200) / 2, (Screen.height - 100) / 2, 200, 100), "Delete"))
        {
            Debug.Log("delete");
            PlayerPrefs.DeleteKey("bg_type");
            PlayerPrefs.DeleteKey("cloth_type");
            PlayerPrefs.DeleteKey("level");
            PlayerPrefs.DeleteKey("clock_design");
            PlayerPrefs.DeleteKey("clock_display");
            PlayerPrefs.DeleteKey("seconds");
            PlayerPrefs.DeleteKey("chara_pos_x");
            PlayerPrefs.DeleteKey("chara_pos_y");
            PlayerPrefs.DeleteKey("chara_scale");

            // For voices that pass Voice.VOICE, the key named voice plus the number is removed.
            // Character applies the same filter before marking a voice as played.
            IEnumerable<Voice> voiceList = ScriptableObject.CreateInstance<VoiceCollection>().Voices.Where(i => Voice.VOICE(i));
            voiceList.ToList().ForEach(i => { PlayerPrefs.DeleteKey("voice" + i.No); });
        }
    }
}
