using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ClockTests : SceneTest
{
    private static string SlotName
    {
        get
        {
            var slot = Get<Clock>("Clock").GetTimeSlot();
            return slot == Clock.Slot.MORNING ? "morning" : slot == Clock.Slot.AFTER_NOON ? "afternoon" : "night";
        }
    }

    private static string Background
    {
        get { return Host.VisibleTexture(Get<Renderer>("BG").material).name; }
    }

    // Either of the minutes around the assertion, as the wall clock may tick in between.
    private static string[] Times(string format, bool h12)
    {
        return new[] { DateTime.Now.AddMinutes(-1), DateTime.Now }.Select(t => string.Format(format, h12 ? (t.Hour + 11) % 12 + 1 : t.Hour, t.Minute)).ToArray();
    }

    [Fact]
    public void DigitalClockBlinksItsColonAndShowsTheDate()
    {
        Scene.LoadMain();
        Assert.Contains(Text("Time"), Times("{0:00}:{1:00}", false));
        Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd(ddd)", new CultureInfo("en-US")), Text("Date"));
        Assert.False(Scene.Find("AmPm").activeInHierarchy);
        Run("wait 0.5");
        Assert.Contains(Text("Time"), Times("{0:00} {1:00}", false));
        Run("wait 0.5");
        Assert.Contains(Text("Time"), Times("{0:00}:{1:00}", false));
    }

    [Fact]
    public void TwelveHourFormatShowsAmOrPm()
    {
        PlayerPrefs.SetString("clock_display", "Select1");
        Scene.LoadMain();
        Assert.Contains(Text("Time"), Times("{0:00}:{1:00}", true));
        Assert.True(Scene.Find("AmPm").activeInHierarchy);
        Assert.Equal(DateTime.Now.Hour >= 12 ? "clock_12_pm" : "clock_12_am", Get<UISprite>("AmPm").spriteName);

        // In a zone where it is now the noon hour, which reads 12, not 00.
        var zone = Environment.GetEnvironmentVariable("TZ");
        var offset = (36 - DateTime.UtcNow.Hour) % 24;
        try
        {
            Environment.SetEnvironmentVariable("TZ", offset > 14 ? "Etc/GMT+" + (24 - offset) : "Etc/GMT-" + offset);
            TimeZoneInfo.ClearCachedData();
            Scene.LoadMain();
            Assert.Contains(Text("Time"), Times("{0:00}:{1:00}", true));
            Assert.StartsWith("12", Times("{0:00}", true)[1]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void AnalogDesignTurnsTheHands()
    {
        PlayerPrefs.SetString("clock_design", "Select1");
        Scene.LoadMain();
        Assert.False(Scene.Find("DigitalClock").activeInHierarchy);
        var now = DateTime.Now;
        Assert.Equal(-(now.Hour * 30 + now.Minute / 12 * 6), Scene.Find("Hour").transform.localRotation.eulerAngles.z, 6);
        Assert.Equal(-now.Minute * 6, Scene.Find("Minute").transform.localRotation.eulerAngles.z, 6);
        Assert.Contains("clock hands: hour", Host.Show());
    }

    [Fact]
    public void BackgroundCrossFadesWhenTheSlotChanges()
    {
        Scene.LoadMain();
        Assert.Equal("Texture/BG0/" + SlotName, Background);
        var material = Get<Renderer>("BG").material;
        var currentSlot = typeof(Clock).GetField("currentSlot", BindingFlags.Instance | BindingFlags.NonPublic);

        currentSlot.SetValue(Get<Clock>("Clock"), (Clock.Slot)(((int)Get<Clock>("Clock").GetTimeSlot() + 1) % 3));
        Run("wait 2.1");
        Assert.Equal(1, material.GetFloat("_Blend"));
        Assert.Equal("Texture/BG0/" + SlotName, material.GetTexture("_Texture2").name);

        currentSlot.SetValue(Get<Clock>("Clock"), (Clock.Slot)(((int)Get<Clock>("Clock").GetTimeSlot() + 1) % 3));
        Run("wait 2.1");
        Assert.Equal(0, material.GetFloat("_Blend"));
        Assert.Equal("Texture/BG0/" + SlotName, Background);
    }

    [Fact]
    public void ChosenBackgroundIsSavedAndCrossFadedTo()
    {
        Scene.LoadMain();
        Run("send BG ChangeBG1 false", "wait 1.1");
        Assert.Equal("Texture/BG0/" + SlotName, Background);
        Run("send BG ChangeBG1 true", "wait 1.1");
        Assert.Equal("BG1", PlayerPrefs.GetString("bg_type"));
        Assert.Equal("Texture/BG1/" + SlotName, Background);

        Scene.LoadMain();
        Assert.Equal("Texture/BG1/" + SlotName, Background);
        Run("send BG ChangeBG0 true", "wait 1.1");
        Assert.Equal("Texture/BG0/" + SlotName, Background);
    }

    [Fact]
    public void HorizontalSwipesMoveBackgroundAndUI()
    {
        Scene.LoadMain();
        Func<string> positions = () => Scene.Find("BG").transform.localPosition.x + " " + Scene.Find("MainUI").transform.localPosition.x;
        Run("swipe -100 10", "wait 0.4");
        Assert.Equal("-0.5 -720", positions());
        Run("swipe -100 0", "wait 0.4");
        Assert.Equal("-0.5 -720", positions());
        Run("swipe 100 0", "wait 0.4");
        Assert.Equal("0 0", positions());
        Run("swipe 100 0", "wait 0.4");
        Assert.Equal("0.5 720", positions());

        Run("swipe -10 100", "wait 0.4");
        Input.touchCount = 1;
        Run("swipe -100 0", "wait 0.4");
        Input.touchCount = 0;
        Run("send UIConfig OpenUI", "swipe -100 0", "wait 0.4");
        Assert.Equal("0.5 720", positions());
    }
}
