/*
 * Controls the character's speech: it picks a voice from the collection, plays the matching
 * animation and clip, and shows the text in TextWindow. Speech starts from three places. The
 * AutoSpeak coroutine speaks after random idle gaps. Screen taps are routed by raycast to the
 * body, the bust or empty space. ShowClockMessage shows text only. All three check App.UIActive,
 * and App.OpenUI calls CancelVoice to interrupt speech. The level, cloth and background choices
 * are read from PlayerPrefs at the moment a voice is picked.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour
{
    /// <summary>
    /// Idle gap bounds in seconds. AutoSpeak includes both ends.
    /// </summary>
    public int MinIdelTime = 10;
    public int MaxIdelTime = 20;

    /// <summary>
    /// The first message divides the minutes-to-midnight count by ClockTap1. The second multiplies
    /// it by ClockTap2 and the fourth by ClockTap4.
    /// </summary>
    public int ClockTap1 = 1;
    public float ClockTap2 = 1f;
    public int ClockTap4 = 1;

    public App App;

    public Clock Clock;
    public TextWindow TextWindow;

    public GameObject CharacterArea;
    public GameObject BustArea;

    public List<GameObject> Cloth;

    /// <summary>
    /// Stored as Cloth plus the number, with Cloth0 written as the default on first read. The value
    /// indexes Cloth, so it must be below Cloth.Count.
    /// </summary>
    public static int ClothType
    {
        get
        {
            if (!PlayerPrefs.HasKey("cloth_type"))
            {
                PlayerPrefs.SetString("cloth_type", "Cloth0");
            }
            return int.Parse(PlayerPrefs.GetString("cloth_type").Replace("Cloth", string.Empty));
        }
    }
    public AudioSource VoiceSources;

    /// <summary>
    /// Name of the animation started by the last SpeakVoice. It stays null until then, and
    /// CancelVoice and SpeakVoice use that to skip stopping it.
    /// </summary>
    private string lastAnimeName;
    private List<Voice> voiceList;

    private void Awake()
    {
        this.voiceList = ScriptableObject.CreateInstance<VoiceCollection>().Voices;
    }

    private void Start()
    {
        // Idle sits on a lower layer so that voice animations played on the default layer take
        // priority over it.
        this.GetComponent<Animation>()["character@idle"].layer = -5;
        StartCoroutine("AutoSpeak");
        this.Cloth.ForEach(i => { i.SetActive(false); });
        Cloth[Character.ClothType].SetActive(true);

        Gesture.onShortTapE += (Vector2 v) =>
        {
            if (this.App.UIActive)
            {
                return;
            }
            var ray = Camera.main.ScreenPointToRay(v);
            var hitInfo = new RaycastHit();
            // UICamera.Raycast reports whether a UI widget lies under the tap. The physics raycast
            // then overwrites hitInfo, so only hitUI carries over from this call.
            var hitUI = UICamera.Raycast(v, ref hitInfo);

            // On a hit within 100 units, the body plays a context voice. The bust plays the
            // highest-numbered bust voice allowed at the saved level, and First throws if no voice
            // qualifies. A tap that also hits UI does nothing.
            if (Physics.Raycast(ray, out hitInfo, 100))
            {
                if (hitInfo.collider.gameObject == this.CharacterArea && !hitUI)
                {
                    SpeakVoice(this.GetContextVoice());
                }
                else if (hitInfo.collider.gameObject == this.BustArea && !hitUI)
                {
                    var level = PlayerPrefs.HasKey("level") ? PlayerPrefs.GetInt("level") : 0;
                    SpeakVoice(this.voiceList.Where(i => Voice.BUST_TOUCH(i) && Voice.LEVEL_LE(i, level)).OrderByDescending(i => i.No).First());
                }
            }
            else if (!hitUI)
            {
                var timeSlot = GetTimeSlotPredicateBG(this.Clock.GetTimeSlot());
                // On a miss, a random voice tied to the current slot and background type is
                // picked. Ordering by fresh Guids and taking the first gives a random pick. If
                // nothing matches, the character stays silent.
                var voice = this.voiceList.Where(i => timeSlot(i, BackgroundImage.BGType)).OrderBy(_ => Guid.NewGuid()).FirstOrDefault();
                if (voice != null)
                {
                    SpeakVoice(voice);
                }
            }
        };
    }

    public void CancelVoice()
    {
        if (!string.IsNullOrEmpty(lastAnimeName))
        {
            this.GetComponent<Animation>().Stop();
            this.GetComponent<Animation>().Play("character@idle");
        }
        this.TextWindow.Close();
        this.VoiceSources.Stop();
    }

    IEnumerator AutoSpeak()
    {
        while (true)
        {
            // Random.Range with ints excludes the maximum, hence the +1. With 10 and 20 the wait
            // is 10 to 20 seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(this.MinIdelTime, this.MaxIdelTime + 1));
            // If a UI is open or a clip is still playing, this turn is skipped and the loop waits
            // again.
            if (this.App.UIActive || VoiceSources.isPlaying)
            {
                continue;
            }
            SpeakVoice(this.GetContextVoice());
        }
    }

    private void SpeakVoice(Voice voice)
    {
        if (!string.IsNullOrEmpty(lastAnimeName))
        {
            this.GetComponent<Animation>().Stop(lastAnimeName);
        }
        // Numbers above 10000 share five generic clips through n = ((No − 1) % 20 / 4) + 1. So
        // 10001 to 10004 give 1, 10005 gives 2 and 10020 gives 5. These voices are never marked as
        // played.
        if (voice.No > 10000)
        {
            var n = ((voice.No - 1) % 20 / 4) + 1;

            lastAnimeName = "character@voice000" + n;
            this.GetComponent<Animation>().Play(lastAnimeName);
            this.Speak("Sound/Voice/voice000" + n);
            this.TextWindow.Show(voice.Text);
            return;
        }

        lastAnimeName = "character@voice" + voice.No;
        this.GetComponent<Animation>().Play(lastAnimeName);
        this.Speak(voice.Path);
        this.TextWindow.Show(voice.Text);
        // Only voices that pass Voice.VOICE are recorded as played and pushed to the App's lists
        // and counters.
        if (Voice.VOICE(voice))
        {
            voice.Played();
            this.App.UpdateVoiceList(voice);
        }
    }

    private void Speak(string path)
    {
        this.VoiceSources.Stop();
        this.VoiceSources.clip = Resources.Load(path, typeof(AudioClip)) as AudioClip;
        this.VoiceSources.Play();
    }


    private Voice GetContextVoice()
    {
        var timeSlot = GetTimeSlotPredicate(this.Clock.GetTimeSlot());
        var level = PlayerPrefs.HasKey("level") ? PlayerPrefs.GetInt("level") : 0;
        // Candidates are the current slot's voices at or below the saved level, which counts as 0
        // if none is saved.
        var list = this.voiceList.Where(i => timeSlot(i) && Voice.LEVEL_LE(i, level));
        if (PlayerPrefs.HasKey("cloth_type"))
        {
            // ClothType's getter writes a default key, and Start reads it. So once Start has run,
            // the voices for the worn outfit are always added.
            list = list.Concat(this.voiceList.Where(i => Voice.CLOTH_WITH(i, Character.ClothType)));
        }

        // This is a random pick by Guid shuffle. First throws if no candidate exists.
        return list.OrderBy(_ => Guid.NewGuid()).First();
    }

    private static Predicate<Voice> GetTimeSlotPredicate(Clock.Slot slot)
    {
        switch (slot)
        {
            case Clock.Slot.MORNING:
                return Voice.MORNING;

            case Clock.Slot.AFTER_NOON:
                return Voice.AFTER_NOON;

            case Clock.Slot.NIGHT:
            default:
                // Any slot value not listed falls back to the night predicate, as in
                // GetTimeSlotPredicateBG.
                return Voice.NIGHT;
        }
    }

    private static Func<Voice, int, bool> GetTimeSlotPredicateBG(Clock.Slot slot)
    {
        switch (slot)
        {
            case Clock.Slot.MORNING:
                return Voice.PLACE_MORNING_AT;

            case Clock.Slot.AFTER_NOON:
                return Voice.PLACE_AFTER_NOON_AT;

            case Clock.Slot.NIGHT:
            default:
                return Voice.PLACE_NIGHT_AT;
        }
    }


    public void ShowClockMessage()
    {
        if (this.App.UIActive)
        {
            return;
        }
        CancelVoice();
        var now = DateTime.Now;
        // Minutes left until midnight: at 22:30 it is 1440 − 1350 = 90.
        var count = (24 * 60) - (now.Hour * 60 + now.Minute);
        // Range(1, 5) returns 1 to 4, one value per message. Texts 10001 to 10004 are format
        // strings whose {0} takes the adjusted count. Single throws unless exactly one voice has
        // that number.
        switch (UnityEngine.Random.Range(1, 5))
        {
            case 1:
                this.TextWindow.Show(string.Format(this.voiceList.Single(v => v.No == 10001).Text, count / ClockTap1));
                break;

            case 2:
                this.TextWindow.Show(string.Format(this.voiceList.Single(v => v.No == 10002).Text, count * ClockTap2));
                break;

            case 3:
                this.TextWindow.Show(string.Format(this.voiceList.Single(v => v.No == 10003).Text, count));
                break;

            case 4:
                this.TextWindow.Show(string.Format(this.voiceList.Single(v => v.No == 10004).Text, count * ClockTap4));
                break;
        }
    }
}
