/*
 * Tests for the Voice rules, each building throwaway voices through V and checking them against
 * Voice's static predicates. They cover the time slots and level read from a voice number, the
 * place and cloth checks, the PlayerPrefs record of played voices, and text cutting. The fixture
 * derives from SceneTest.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class VoiceTests : SceneTest
{
    /// <summary>
    /// Each call returns a new object, so tests never share Voice instances.
    /// </summary>
    private static Voice V(int no)
    {
        return new Voice { No = no, Text = "text" + no };
    }

    [Fact]
    public void SlotPredicatesSplitVoicesAndTextsByThousand()
    {
        // The numbers sit on both sides of each thousand boundary: 1000 fails MORNING, while 4000
        // still passes NIGHT.
        Assert.True(Voice.MORNING(V(1001)) && Voice.MORNING(V(11001)) && !Voice.MORNING(V(1000)) && !Voice.MORNING(V(2001)));
        Assert.True(Voice.AFTER_NOON(V(2001)) && Voice.AFTER_NOON(V(13000)) && !Voice.AFTER_NOON(V(3001)));
        Assert.True(Voice.NIGHT(V(4000)) && Voice.NIGHT(V(13001)) && !Voice.NIGHT(V(4001)));
        Assert.True(Voice.VOICE(V(3201)) && !Voice.VOICE(V(11001)) && !Voice.VOICE(V(4101)) && !Voice.VOICE(V(6001)));
        Assert.True(Voice.BUST_TOUCH(V(6001)) && Voice.BUST_TOUCH(V(7000)) && !Voice.BUST_TOUCH(V(7001)));
    }

    [Fact]
    public void LevelIsTheTwentiesOfTheNumber()
    {
        // The asserted levels fit the last three digits minus one, divided by twenty: 1020 gives
        // 0, 1021 gives 1, 12201 gives 10.
        Assert.True(Voice.LEVEL_EQ(V(1020), 0) && Voice.LEVEL_EQ(V(1021), 1) && Voice.LEVEL_EQ(V(12201), 10));
        Assert.True(Voice.LEVEL_LE(V(6021), 1) && !Voice.LEVEL_LE(V(6021), 0) && Voice.LEVEL_LE(V(1001), 0));
    }

    [Fact]
    public void PlaceVoicesNeedTheirSlotAndBackground()
    {
        Assert.True(Voice.PLACE_MORNING_AT(V(4101), 1) && !Voice.PLACE_MORNING_AT(V(4101), 0) && !Voice.PLACE_MORNING_AT(V(4121), 1));
        Assert.True(Voice.PLACE_AFTER_NOON_AT(V(4121), 1) && Voice.PLACE_AFTER_NOON_AT(V(14140), 1) && !Voice.PLACE_AFTER_NOON_AT(V(14141), 1) && Voice.PLACE_NIGHT_AT(V(14141), 1));
        Assert.False(Voice.PLACE_NIGHT_AT(V(3141), 1));
        // A fresh VoiceCollection must contain no voice that passes a place predicate for
        // background 0.
        var collection = ScriptableObject.CreateInstance<VoiceCollection>().Voices;
        Assert.DoesNotContain(collection, v => Voice.PLACE_MORNING_AT(v, 0) || Voice.PLACE_AFTER_NOON_AT(v, 0) || Voice.PLACE_NIGHT_AT(v, 0));
    }

    [Fact]
    public void ClothVoicesBelongToTheirCloth()
    {
        Assert.True(Voice.CLOTH_WITH(V(5021), 1) && Voice.CLOTH_WITH(V(15040), 1) && !Voice.CLOTH_WITH(V(5021), 0));
        Assert.False(Voice.CLOTH_WITH(V(1021), 1));
    }

    [Fact]
    public void OnlyVoicesAreSavedPlayedAndLongTextsAreCut()
    {
        V(1001).Played();
        V(11001).Played();
        Assert.True(V(1001).IsPlayed);
        Assert.Equal("True", PlayerPrefs.GetString("voice1001"));
        // 11001 fails VOICE, so Played writes no key for it.
        Assert.False(PlayerPrefs.HasKey("voice11001"));
        // Thirteen characters are cut to twelve plus "...", while exactly twelve stay unchanged.
        Assert.Equal("123456789012...", Voice.CutString("1234567890123"));
        Assert.Equal("123456789012", Voice.CutString("123456789012"));
    }
}
