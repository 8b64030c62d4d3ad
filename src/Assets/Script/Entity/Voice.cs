/*
 * Holds one voice entry, a number and its text, and uses the number both for a resource path and
 * for a PlayerPrefs key that records whether it was played. Static predicates sort entries by
 * number: each block of 1000 picks a category, and text entries sit 10000 above the matching voice
 * block. Within a block, smaller parts of the number give the place, time of day, level or cloth
 * index.
 */
using System;
using UnityEngine;

public class Voice
{
    public int No
    {
        get;
        set;
    }

    public string Text
    {
        get;
        set;
    }

    public string Path
    {
        get
        {
            // Built only from No, so No 1005 gives Sound/Voice/voice1005.
            return "Sound/Voice/voice" + No;
        }
    }

    public bool IsPlayed
    {
        get
        {
            // A missing key reads as false, and the stored string comes from bool.ToString, so
            // Boolean.Parse can read it back.
            return PlayerPrefs.HasKey("voice" + No) && Boolean.Parse(PlayerPrefs.GetString("voice" + No));
        }
        private set
        {
            PlayerPrefs.SetString("voice" + No, value.ToString());
        }
    }

    public void Played()
    {
        // Only numbers 1001 to 4000, the three time-of-day voice blocks, ever get a played flag.
        if (!VOICE(this)) return;
        if (IsPlayed) return;

        IsPlayed = true;
    }

    public static String CutString(String text)
    {
        // Text of up to 12 characters is returned whole; longer text keeps its first 12 and gets
        // "..." appended.
        return text.Length > 12 ? text.Substring(0, 12) + "..." : text;
    }

    /// <summary>
    /// Bounds are exclusive, so MORNING_VOICE covers 1001 to 2000. For place entries, (No-1)%100/20
    /// picks the time of day: No 4123 gives 22/20=1, afternoon.
    /// </summary>
    public static readonly Predicate<Voice>
        MORNING_VOICE = v => 1000 < v.No && v.No < 2001,
        AFTER_NOON_VOICE = v => 2000 < v.No && v.No < 3001,
        NIGHT_VOICE = v => 3000 < v.No && v.No < 4001,

        PLACE_MORNING_VOICE = v => 4000 < v.No && v.No < 5001 && (v.No - 1) % 100 / 20 == 0,
        PLACE_AFTER_NOON_VOICE = v => 4000 < v.No && v.No < 5001 && (v.No - 1) % 100 / 20 == 1,
        PLACE_NIGHT_VOICE = v => 4000 < v.No && v.No < 5001 && (v.No - 1) % 100 / 20 == 2;

    private static readonly Predicate<Voice>
        CLOTH_VOICE = v => 5000 < v.No && v.No < 6001;


    public static readonly Predicate<Voice>
        MORNING_TEXT = v => 11000 < v.No && v.No < 12001,
        AFTER_NOON_TEXT = v => 12000 < v.No && v.No < 13001,
        NIGHT_TEXT = v => 13000 < v.No && v.No < 14001,

        PLACE_MORNING_TEXT = v => 14000 < v.No && v.No < 15001 && (v.No - 1) % 100 / 20 == 0,
        PLACE_AFTER_NOON_TEXT = v => 14000 < v.No && v.No < 15001 && (v.No - 1) % 100 / 20 == 1,
        PLACE_NIGHT_TEXT = v => 14000 < v.No && v.No < 15001 && (v.No - 1) % 100 / 20 == 2;

    private static readonly Predicate<Voice>
        CLOTH_TEXT = v => 15000 < v.No && v.No < 16001;


    public static readonly Predicate<Voice>
        MORNING = v => MORNING_VOICE(v) || MORNING_TEXT(v),
        AFTER_NOON = v => AFTER_NOON_VOICE(v) || AFTER_NOON_TEXT(v),
        NIGHT = v => NIGHT_VOICE(v) || NIGHT_TEXT(v),

        VOICE = v => MORNING_VOICE(v) || AFTER_NOON_VOICE(v) || NIGHT_VOICE(v),

        BUST_TOUCH = v => 6000 < v.No && v.No < 7001;


    /// <summary>
    /// Level is (No-1)%1000/20, so No 1041 gives 40/20=2. The place index is the hundreds digit, so
    /// No 4123 gives 1.
    /// </summary>
    public static readonly Func<Voice, int, bool>
        LEVEL_LE = (v, level) => (v.No - 1) % 1000 / 20 <= level,
        LEVEL_EQ = (v, level) => (v.No - 1) % 1000 / 20 == level,

        PLACE_MORNING_AT = (v, n) => (PLACE_MORNING_VOICE(v) || PLACE_MORNING_TEXT(v)) && v.No % 1000 / 100 == n,
        PLACE_AFTER_NOON_AT = (v, n) => (PLACE_AFTER_NOON_VOICE(v) || PLACE_AFTER_NOON_TEXT(v)) && v.No % 1000 / 100 == n,
        PLACE_NIGHT_AT = (v, n) => (PLACE_NIGHT_VOICE(v) || PLACE_NIGHT_TEXT(v)) && v.No % 1000 / 100 == n,

        CLOTH_WITH = (v, n) => (CLOTH_VOICE(v) || CLOTH_TEXT(v)) && (v.No - 1) % 1000 / 20 == n;
}
