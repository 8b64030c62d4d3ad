using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests : SceneTest
{
    private static readonly List<Voice> Voices = ScriptableObject.CreateInstance<VoiceCollection>().Voices;

    private static Clock.Slot Slot
    {
        get { return Get<Clock>("Clock").GetTimeSlot(); }
    }

    private static Predicate<Voice> SlotVoice
    {
        get { return Slot == Clock.Slot.MORNING ? Voice.MORNING : Slot == Clock.Slot.AFTER_NOON ? Voice.AFTER_NOON : Voice.NIGHT; }
    }

    // Taps her until the text window shows a voice that passes the test.
    private static Voice TapUntil(Func<Voice, bool> wanted)
    {
        for (int i = 0; i < 300; ++i)
        {
            Run("tap 360 400", "wait 0.3");
            var voice = Voices.First(v => v.Text == Text("Text"));
            if (wanted(voice))
            {
                return voice;
            }
        }
        throw new Exception("never spoken");
    }

    [Fact]
    public void TapOnHerPlaysAVoiceOfTheSlotAndLevelAndMarksItPlayed()
    {
        Scene.LoadMain();
        var first = TapUntil(v => true);
        Assert.True(SlotVoice(first) && Voice.LEVEL_LE(first, 0));
        Assert.Contains("text window: open", Host.Show());

        var line = TapUntil(v => v.No > 10000);
        Assert.Contains("sound: Sound/Voice/voice000" + ((line.No - 1) % 20 / 4 + 1), Printed);
        Assert.False(PlayerPrefs.HasKey("voice" + line.No));

        var voice = TapUntil(Voice.VOICE.Invoke);
        Assert.Contains("sound: " + voice.Path, Printed);
        Assert.Equal("True", PlayerPrefs.GetString("voice" + voice.No));
        Assert.Equal(Voice.CutString(voice.Text), Get<UILabel>("voice" + voice.No).text);
        var played = Voices.Count(v => v.IsPlayed && SlotVoice(v));
        Assert.Contains("(" + played + "/26)", string.Join(" ", new[] { "MorningLabel", "DayTimeLabel", "NightLabel" }.Select(Text)));
        Assert.Equal(string.Format("{0:000}/012", Voices.Count(v => v.IsPlayed && Voice.LEVEL_EQ(v, 0))), Text("VoiceLabel"));
    }

    [Fact]
    public void AMistypedTapIsRefusedAndTheNextOneReachesHer()
    {
        Console.SetIn(new StringReader("tap 360\ntap 360 400\nwait 0.3\nshow\n"));
        Host.Main(new string[0]);
        Assert.Contains("bad command: tap 360", Printed);
        Assert.Contains("text window: open", Printed);
    }

    [Fact]
    public void ASavedClothAddsItsVoices()
    {
        PlayerPrefs.SetString("cloth_type", "Cloth1");
        Scene.LoadMain();
        Assert.True(Scene.Find("Cloth1").activeSelf && !Scene.Find("Cloth0").activeSelf);
        var voice = TapUntil(v => Voice.CLOTH_WITH(v, 1));
        Assert.False(SlotVoice(voice));
    }

    [Fact]
    public void BustTouchPlaysTheVoiceOfTheHighestLevelReached()
    {
        Scene.LoadMain();
        Run("tap 360 856");
        Assert.Equal(Voices.Single(v => v.No == 6001).Text, Text("Text"));
        PlayerPrefs.SetInt("level", 3);
        Run("tap 360 856");
        Assert.Equal(Voices.Single(v => v.No == 6021).Text, Text("Text"));
        Assert.Contains("sound: Sound/Voice/voice6021", Printed);
    }

    [Fact]
    public void BackgroundTapPlaysAPlaceVoiceOnlyWhereTheBackgroundHasOne()
    {
        Scene.LoadMain();
        Run("tap 50 640", "wait 0.3");
        Assert.Contains("text window: closed", Host.Show());

        Run("send BG ChangeBG1 true", "tap 660 640", "wait 0.3");
        Assert.Contains("text window: closed", Host.Show());

        Run("tap 50 640", "wait 0.3");
        var place = Slot == Clock.Slot.MORNING ? Voice.PLACE_MORNING_AT : Slot == Clock.Slot.AFTER_NOON ? Voice.PLACE_AFTER_NOON_AT : Voice.PLACE_NIGHT_AT;
        Assert.Contains(Voices, v => place(v, 1) && v.Text == Text("Text"));
        Assert.Contains("text window: open", Host.Show());
    }

    [Fact]
    public void SheTalksByHerselfUnlessAUIIsOpen()
    {
        Scene.LoadMain();
        Run("wait 21");
        Assert.Contains("sound: ", Printed);
        Assert.Contains(Voices, v => SlotVoice(v) && v.Text == Text("Text"));

        Scene.LoadMain();
        Run("send UIConfig OpenUI");
        var before = Printed;
        Run("wait 41");
        Assert.Equal(before, Printed);
    }

    [Fact]
    public void ClockMessageTellsTheMinutesLeftToday()
    {
        Scene.LoadMain();
        Run("tap 360 400", "send Character ShowClockMessage");
        var now = DateTime.Now;
        var left = new[] { 0, 1 }.Select(m => 24 * 60 - (now.Hour * 60 + now.Minute) + m);
        var shown = left.SelectMany(n => new[] { 10001, 10002, 10003, 10004 }.Select(no => string.Format(Voices.Single(v => v.No == no).Text, n)));
        Assert.Contains(Text("Text"), shown);

        Run("wait 0.3", "send UIConfig OpenUI", "send Character ShowClockMessage", "wait 0.3");
        Assert.Contains("text window: closed", Host.Show());
    }

    [Fact]
    public void OpeningAUICancelsHerVoice()
    {
        Scene.LoadMain();
        Run("tap 360 400", "wait 0.3", "send UIConfig OpenUI");
        Assert.Contains("text window: closed", Host.Show());
        Run("send RootView CloseView", "tap 360 400", "wait 0.3");
        Assert.Contains("text window: open", Host.Show());
        Run("click ConfigButton", "click RootViewClose", "wait 0.3", "tap 360 400", "send UIConfig OpenUI", "wait 0.3");
        Assert.Contains("text window: closed", Host.Show());
    }
}
