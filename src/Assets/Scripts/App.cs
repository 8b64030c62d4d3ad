/*
 * Drives the main screen. On Awake it loads the voice collection, builds one list of item prefabs
 * per time slot, and fills three counter labels with played/total counts. Character calls
 * UpdateVoiceList after each newly played voice; the call is rebroadcast to the list items and the
 * counts are refreshed. Horizontal swipes slide the background and UI between three positions,
 * tracked in pos. The UIActive flag, set by OpenUI and cleared by CloseUI, blocks those swipes and
 * keeps Character quiet. The other public methods are button targets that play sample clips or
 * open mail and web links.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class App : MonoBehaviour
{
    public string AppVersion = "1.0.0";
    public string AppName = string.Empty;
    private enum Pos
    {
        Center,
        Right,
        Left,
    }
    /// <summary>
    /// Current horizontal position of the background and UI. It starts at Center, the enum's first
    /// value, and only ScrollImage changes it.
    /// </summary>
    private Pos pos;

    public bool UIActive { get; private set; }
    public List<string> AndroidDLLink;
    public List<string> iOSDLLink;
    /// <summary>
    /// Screen height in UI units when the width is scaled to 720. A 1080×1920 screen gives 1920 /
    /// 1080 × 720 = 1280. The float cast keeps the division from truncating.
    /// </summary>
    public static float UIHeight
    {
        get
        {
            return (float)Screen.height / Screen.width * 720;
        }
    }

    public UIPanel UIRoot;
    public Animation UIMain;
    public Animation BG;
    public Character Character;

    public GameObject VoiceListItemPrefab;
    public GameObject MorningVoiceList;
    public GameObject DayTimeVoiceList;
    public GameObject NightVoiceList;
    public List<GameObject> VoiceListView;
    public List<UILabel> VoiceListLabel;

    /// <summary>
    /// Added in Awake and used only for sample clips. The character speaks through its own source,
    /// so StopVoice here does not silence it.
    /// </summary>
    private AudioSource VoiceSources;

    private List<Voice> voiceList;

    private void Awake()
    {
        this.VoiceSources = gameObject.AddComponent<AudioSource>();
        Gesture.onSwipeE += ScrollImage;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Each list gets the voices that match its slot predicate, in collection order. That order
        // sets each item's row.
        this.voiceList = ScriptableObject.CreateInstance<VoiceCollection>().Voices;
        CreateVoiceList(this.MorningVoiceList, this.voiceList.Where(v => Voice.MORNING_VOICE(v)));
        CreateVoiceList(this.DayTimeVoiceList, this.voiceList.Where(v => Voice.AFTER_NOON_VOICE(v)));
        CreateVoiceList(this.NightVoiceList, this.voiceList.Where(v => Voice.NIGHT_VOICE(v)));
        UpdatePlayedVoiceCount();
    }

    private void OnDestroy()
    {
        Gesture.onSwipeE -= ScrollImage;
    }

    public void UpdateVoiceList(Voice voice)
    {
        // BroadcastMessage skips inactive objects, so every list view is switched on for the call.
        // Afterwards all of them are switched off again, whatever state they were in before.
        // DontRequireReceiver keeps objects that have no UpdateVoiceList method from raising
        // errors.
        this.VoiceListView.ForEach(i => { i.SetActive(true); });
        UIRoot.BroadcastMessage("UpdateVoiceList", voice, SendMessageOptions.DontRequireReceiver);
        this.VoiceListView.ForEach(i => { i.SetActive(false); });
        UpdatePlayedVoiceCount();
    }

    private void UpdatePlayedVoiceCount()
    {
        // Each label shows played over total for its slot: 3 of 10 morning voices played gives
        // (3/10). Labels 0, 1 and 2 are morning, afternoon and night, so VoiceListLabel needs at
        // least three entries.
        this.VoiceListLabel[0].text = string.Format("清晨语音({0}/{1})",
                this.voiceList.Count(v => Voice.MORNING_VOICE(v) && v.IsPlayed),
                this.voiceList.Count(v => Voice.MORNING_VOICE(v))
        );
        this.VoiceListLabel[1].text = string.Format("午间语音({0}/{1})",
                this.voiceList.Count(v => Voice.AFTER_NOON_VOICE(v) && v.IsPlayed),
                this.voiceList.Count(v => Voice.AFTER_NOON_VOICE(v))
        );
        this.VoiceListLabel[2].text = string.Format("深夜语音({0}/{1})",
                this.voiceList.Count(v => Voice.NIGHT_VOICE(v) && v.IsPlayed),
                this.voiceList.Count(v => Voice.NIGHT_VOICE(v))
        );
    }

    private void CreateVoiceList(GameObject list, IEnumerable<Voice> voiceList)
    {
        // Select with an index gives each voice its row number within this slot's list.
        foreach (var item in voiceList.Select((v, index) => new {Voice = v, Index = index}))
        {
            var instanceObject = Instantiate(this.VoiceListItemPrefab) as GameObject;
            var voiceButton = instanceObject.transform.FindChild("Voice Button");
            voiceButton.name = "voice" + item.Voice.No;
            var voiceEventListener = voiceButton.GetComponent<VoiceEventListener>();
            voiceEventListener.App = this;
            // An unplayed voice gets a disabled button and a masked label. The real text appears
            // only once IsPlayed is true, and then it is shortened by Voice.CutString.
            voiceEventListener.Button.isEnabled = item.Voice.IsPlayed;
            voiceEventListener.Label.text = item.Voice.IsPlayed ? Voice.CutString(item.Voice.Text) : "？？？？？";
            instanceObject.transform.parent = list.transform;
            // Rows stack 131 units apart going down: index 0 sits at y 0 and index 2 at y −262.
            // The scale is reset to one after reparenting.
            instanceObject.transform.localPosition = new Vector3(0, -131 * item.Index, 0);
            instanceObject.transform.localScale = Vector3.one;
            // The item's own UIPanel is removed, so the item is drawn by the panel above it in the
            // list.
            Destroy(instanceObject.GetComponent<UIPanel>());
        }
    }

    private void ScrollImage(SwipeInfo ev)
    {
        // The swipe is ignored while a UI is open, when it is mostly vertical (a tie counts as
        // vertical), or while any finger is still on the screen.
        if (this.UIActive || Mathf.Abs(ev.direction.x) <= Mathf.Abs(ev.direction.y) || Input.touchCount != 0)
        {
            return;
        }
        // Swiping left moves Center to Right and Left to Center. Swiping right moves Center to
        // Left and Right to Center. Swiping further past an edge does nothing. A return to Center
        // plays the clip that left Center, reversed.
        if (ev.direction.x < 0)
        {
            if (this.pos == Pos.Center)
            {
                PlayAnime(this.BG.animation, "bg@swipeLeft", AnimationOrTween.Direction.Forward);
                PlayAnime(this.UIMain, "ui@swipeLeft", AnimationOrTween.Direction.Forward);
                this.pos = Pos.Right;
            }
            else if (this.pos == Pos.Left)
            {
                PlayAnime(this.BG.animation, "bg@swipeRight", AnimationOrTween.Direction.Reverse);
                PlayAnime(this.UIMain, "ui@swipeRight", AnimationOrTween.Direction.Reverse);
                this.pos = Pos.Center;
            }
        }
        else
        {
            if (this.pos == Pos.Center)
            {
                PlayAnime(this.BG.animation, "bg@swipeRight", AnimationOrTween.Direction.Forward);
                PlayAnime(this.UIMain, "ui@swipeRight", AnimationOrTween.Direction.Forward);
                this.pos = Pos.Left;
            }
            else if (this.pos == Pos.Right)
            {
                PlayAnime(this.BG.animation, "bg@swipeLeft", AnimationOrTween.Direction.Reverse);
                PlayAnime(this.UIMain, "ui@swipeLeft", AnimationOrTween.Direction.Reverse);
                this.pos = Pos.Center;
            }
        }
    }

    /// <summary>
    /// Starts the clip in the given direction and leaves objects enabled or disabled as they were
    /// when it ends. BackgroundImage also uses this for its cross-fade.
    /// </summary>
    public static ActiveAnimation PlayAnime(Animation anim, string clip, AnimationOrTween.Direction dir)
    {
        ActiveAnimation activeAnim = ActiveAnimation.Play(
            anim,
            clip,
            dir,
            AnimationOrTween.EnableCondition.DoNothing,
            AnimationOrTween.DisableCondition.DoNotDisable
        );
        activeAnim.Reset();

        return activeAnim;
    }

    public void PlayVoice(string path)
    {
        // Stopping first makes a new sample cut off the previous one instead of mixing with it
        // through PlayOneShot.
        this.StopVoice();
        this.VoiceSources.PlayOneShot(Resources.Load(path, typeof(AudioClip)) as AudioClip);
    }

    public void StopVoice()
    {
        this.VoiceSources.Stop();
    }

    public void OpenUI()
    {
        // While UIActive is set, swipes, taps, automatic speech and clock messages do nothing. Any
        // line the character is speaking is cancelled.
        this.UIActive = true;
        this.Character.CancelVoice();
    }

    public void CloseUI()
    {
        // Stops any sample clip that is still playing before the flag is cleared.
        this.StopVoice();
        this.UIActive = false;
    }

    public void OpenContact()
    {
        var mail = "support@studio.example";
        // The subject and body are kept as percent-encoded templates. Only the app name is escaped
        // into the subject at runtime.
        var subject = string.Format("%e3%80%90{0}%20by%20Sample%20Studio%e3%80%91%e3%81%8a%e5%95%8f%e3%81%84%e5%90%88%e3%82%8f%e3%81%9b", WWW.EscapeURL(this.AppName));
        var tmpBody = "%e2%97%8b%e3%81%94%e4%bd%bf%e7%94%a8%e3%81%ae%e6%a9%9f%e7%a8%ae%e5%90%8d%e3%83%bbOS%e3%83%90%e3%83%bc%e3%82%b8%e3%83%a7%e3%83%b3%e3%83%bb%e3%82%a2%e3%83%97%e3%83%aa%e3%81%ae%e3%83%90%e3%83%bc%e3%82%b8%e3%83%a7%e3%83%b3%0d%0a{0}%0d%0a%0d%0a%e2%97%8b%e3%81%8a%e5%95%8f%e3%81%84%e5%90%88%e3%82%8f%e3%81%9b%e5%86%85%e5%ae%b9%ef%bc%9a%0d%0a%e2%80%bb%e3%81%93%e3%81%a1%e3%82%89%e3%81%ab%e3%81%8a%e5%95%8f%e3%81%84%e5%90%88%e3%82%8f%e3%81%9b%e5%86%85%e5%ae%b9%e3%82%92%e3%81%94%e8%a8%98%e5%85%a5%e3%81%8f%e3%81%a0%e3%81%95%e3%81%84%e3%80%82%0d%0a%0d%0a";
        // Device model, OS and app version are joined with slashes and then escaped. EscapeURL
        // writes spaces as +, which a mailto body would show as a literal plus, so + is turned
        // into %20 before the text fills the body's {0} slot.
        var sysInfo = WWW.EscapeURL(string.Format("{0}/{1}/{2}",
            SystemInfo.deviceModel,
            SystemInfo.operatingSystem,
            this.AppVersion)).Replace("+", "%20");
        var body = string.Format(tmpBody, sysInfo);

        Application.OpenURL("mailto:" + mail + "?subject=" + subject + "&body=" + body);
    }

    public void OpenHelp()
    {
        Application.OpenURL("http://help.studio.example/category/show/1660");
    }

    public void PlaySampleVoice01()
    {
        this.PlayVoice("Sound/Sample/sample01");
    }

    /// <summary>
    /// Download buttons 01 to 03 open entries 0 to 2 of AndroidDLLink, so that list needs at least
    /// three entries.
    /// </summary>
    public void OpenDownload01()
    {
        Application.OpenURL(this.AndroidDLLink[0]);
    }

    public void PlaySampleVoice02()
    {
        this.PlayVoice("Sound/Sample/sample02");
    }

    public void OpenDownload02()
    {
        Application.OpenURL(this.AndroidDLLink[1]);
    }

    public void PlaySampleVoice03()
    {
        this.PlayVoice("Sound/Sample/sample03");
    }

    public void OpenDownload03()
    {
        Application.OpenURL(this.AndroidDLLink[2]);
    }
}
