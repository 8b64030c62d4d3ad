using System.Linq;
using UnityEngine;
using Xunit;

public class CollectionTests : SceneTest
{
    /// <summary>
    /// Marks every level-specific voice played. Played() writes a PlayerPrefs flag, so a scene
    /// loaded afterwards counts these voices as heard.
    /// </summary>
    private static void PlayAll(int level)
    {
        ScriptableObject.CreateInstance<VoiceCollection>().Voices.Where(v => Voice.VOICE(v) && Voice.LEVEL_EQ(v, level)).ToList().ForEach(v => v.Played());
    }

    [Fact]
    public void VoiceListsShowPlayedVoicesAndPlayThemOnClick()
    {
        // A saved "True" under a voice key is what counts as played at load. It raises the morning
        // count to 1/26 and shows that item's cut text, while voice1002 stays masked.
        PlayerPrefs.SetString("voice1001", "True");
        Scene.LoadMain();
        Assert.Equal("清晨语音(1/26)", Text("MorningLabel"));
        Assert.Equal("午间语音(0/26)", Text("DayTimeLabel"));
        Assert.Equal("深夜语音(0/26)", Text("NightLabel"));
        Assert.Equal(26, Scene.Find("NightVoiceList").transform.GetChildCount());
        Assert.Equal("我叫武井円，武术世家出生...", Text("voice1001"));
        Assert.Equal("？？？？？", Text("voice1002"));
        Assert.Same(Scene.Find("voice1002").GetComponent<UILabel>(), Get<VoiceEventListener>("voice1002").Label);

        // Only a played voice's item plays a sound. The masked item and the label are expected to
        // print that they take no click.
        Run("send UIConfig OpenUI", "click MorningButton", "click voice1002", "click MorningLabel", "click voice1001");
        Assert.Contains("voice1002 takes no click", Printed);
        Assert.Contains("MorningLabel takes no click", Printed);
        Assert.Contains("sound: Sound/Voice/voice1001", Printed);
        Assert.DoesNotContain("sound: Sound/Voice/voice1002", Printed);
    }

    [Fact]
    public void PlayingAVoiceUpdatesItsItemAndHidesTheViewsAgain()
    {
        Scene.LoadMain();
        var voice = ScriptableObject.CreateInstance<VoiceCollection>().Voices.Single(v => v.No == 2001);
        voice.Played();
        // UpdateVoiceList is called by hand because Played() only saves the flag. After the
        // update, one of the twelve level-0 voices reads as heard.
        Get<App>("App").UpdateVoiceList(voice);
        Assert.Equal(Voice.CutString(voice.Text), Text("voice2001"));
        Assert.True(Get<UIImageButton>("voice2001").isEnabled);
        Assert.Equal("午间语音(1/26)", Text("DayTimeLabel"));
        Assert.Equal("001/012", Text("VoiceLabel"));
        Assert.False(Scene.Find("DayTimeView").activeSelf);
    }

    [Fact]
    public void TimeGaugeCountsDownAndIsSaved()
    {
        Scene.LoadMain();
        Assert.Equal("01:00:00", Text("TimeLabel"));
        Assert.Equal("000/012", Text("VoiceLabel"));
        Run("wait 3");
        Assert.Equal("00:59:57", Text("TimeLabel"));
        // Three seconds into the hour the gauge is 3/3600 full, compared to five decimal places.
        Assert.Equal(3f / 3600, Get<UISprite>("TimeGage").fillAmount, 5);
        // Reloading still shows 00:59:57, so the remaining time survives a restart.
        Scene.LoadMain();
        Assert.Equal("00:59:57", Text("TimeLabel"));
    }

    [Fact]
    public void FullGaugeRaisesTheLevel()
    {
        PlayAll(0);
        // Two seconds are left and every level-0 voice is played. The first second only counts
        // down. The second raises the level to 1, resets the clock to one hour and shows 000/009.
        PlayerPrefs.SetInt("seconds", 2);
        Scene.LoadMain();
        Assert.Equal("012/012", Text("VoiceLabel"));
        Run("wait 1");
        Assert.Equal("Lv_chijin", Get<UISprite>("LevelLabel").spriteName);
        Run("wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("level"));
        Assert.Equal("Lv_yujin", Get<UISprite>("LevelLabel").spriteName);
        Assert.Equal("000/009", Text("VoiceLabel"));
        Assert.Equal("01:00:00", Text("TimeLabel"));
    }

    [Fact]
    public void GaugeHidesPastTheLastLevel()
    {
        // At level 10 an empty gauge keeps the level, stores -1 seconds and keeps the gauge group
        // hidden across a reload.
        PlayAll(10);
        PlayerPrefs.SetInt("level", 10);
        PlayerPrefs.SetInt("seconds", 1);
        Scene.LoadMain();
        Run("wait 1");
        Assert.Equal(10, PlayerPrefs.GetInt("level"));
        Assert.Equal(-1, PlayerPrefs.GetInt("seconds"));
        Assert.Equal("Lv_yome", Get<UISprite>("LevelLabel").spriteName);
        Assert.False(Scene.Find("GageGroup").activeInHierarchy);
        Scene.LoadMain();
        Assert.False(Scene.Find("GageGroup").activeInHierarchy);
    }
}
