/*
 * Keeps the on-screen clock current and decides the time slot that the rest of the scene reacts
 * to. Awake captures the time and slot, then shows the analog or digital face chosen in
 * PlayerPrefs. Start begins a loop that refreshes now, raises SlotChanged when GetTimeSlot yields
 * a new slot, and redraws the face. Other components call GetTimeSlot, which reads the cached now
 * rather than the system clock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Clock : MonoBehaviour
{
    public enum Slot
    {
        MORNING,
        AFTER_NOON,
        NIGHT,
    }
    /// <summary>
    /// Raised from CheckEvent with the new slot, before currentSlot is updated.
    /// </summary>
    public event Action<Slot> SlotChanged;

    private enum ClockDesign
    {
        DIGITAL,
        ANALOG,
    }
    /// <summary>
    /// Select0 means digital, and any other stored value means analog. Both this and Format write
    /// their default on first read and are read again on every tick. The face objects, however, are
    /// switched only in Awake.
    /// </summary>
    private static ClockDesign Design
    {
        get
        {
            if (!PlayerPrefs.HasKey("clock_design"))
            {
                PlayerPrefs.SetString("clock_design", "Select0");
            }
            return PlayerPrefs.GetString("clock_design") == "Select0" ? ClockDesign.DIGITAL : ClockDesign.ANALOG;
        }
    }
    private enum ClockFormat
    {
        H12,
        H24,
    }
    private static ClockFormat Format
    {
        get
        {
            if (!PlayerPrefs.HasKey("clock_display"))
            {
                PlayerPrefs.SetString("clock_display", "Select0");
            }
            return PlayerPrefs.GetString("clock_display") == "Select0" ? ClockFormat.H24 : ClockFormat.H12;
        }
    }

    public GameObject AnalogClock;
    public GameObject DigitalClock;
    public Transform Hour;
    public Transform Minute;
    public Transform Second;
    public UILabel Time;
    public UILabel Date;
    public UISprite AmPm;

    private DateTime now;
    private Slot currentSlot;

    private void Awake()
    {
        // now and currentSlot are set in Awake so that GetTimeSlot already gives a valid slot when
        // other components run their Start methods.
        this.now = DateTime.Now;
        this.currentSlot = GetTimeSlot();

        AnalogClock.SetActive(Clock.Design == ClockDesign.ANALOG);
        DigitalClock.SetActive(Clock.Design == ClockDesign.DIGITAL);
        this.AmPm.gameObject.SetActive(Clock.Format == ClockFormat.H12);
    }

    private void Start()
    {
        StartCoroutine("UpdateClock");
    }

    private IEnumerator UpdateClock()
    {
        while (true)
        {
            now = DateTime.Now;
            CheckEvent();
            if (Design == ClockDesign.ANALOG)
            {
                SetAnalogClock();
            }
            else
            {
                // 12-hour mode maps hours through (h + 11) % 12 + 1, so 0 shows 12, 13 shows 1 and
                // 12 stays 12.
                Time.text = String.Format("{0:00}:{1:00}", Format == ClockFormat.H12 ? (now.Hour + 11) % 12 + 1 : now.Hour, now.Minute);
                Date.text = now.ToString("yyyy/MM/dd(ddd)", new CultureInfo("en-US"));
                AmPm.spriteName = now.Hour >= 12 ?"clock_12_pm":"clock_12_am";
                // Half a second later the time is redrawn with a space in place of the colon, so
                // the colon blinks once per second. The digital loop therefore waits a full second
                // per pass and the analog loop half a second.
                yield return new WaitForSeconds(0.5f);
                now = DateTime.Now;
                Time.text = String.Format("{0:00} {1:00}", Format == ClockFormat.H12 ? (now.Hour + 11) % 12 + 1 : now.Hour, now.Minute);
            }
            yield return new WaitForSeconds(0.5f);
        }
    }

    private void SetAnalogClock()
    {
        // Angles are negated so the hands turn clockwise. The hour hand moves 30° per hour plus 6°
        // per whole 12 minutes, using integer division: at 3:30 it sits at 90 + 2 × 6 = 102°.
        this.Hour.localRotation = Quaternion.Euler(0, 0, -((now.Hour * 30) + ((now.Minute / 12) * 6)));
        this.Minute.localRotation = Quaternion.Euler(0, 0, -now.Minute * 6);
        this.Second.localRotation = Quaternion.Euler(0, 0, -now.Second * 6);
    }

    private void CheckEvent()
    {
        var slot = GetTimeSlot();
        if (this.currentSlot != slot)
        {
            SlotChanged(slot);
            this.currentSlot = slot;
        }
    }

    public Slot GetTimeSlot()
    {
        // DateTime.Hour runs 0 to 23, so night covers 19:00 to 03:59, afternoon 12:00 to 18:59 and
        // morning 04:00 to 11:59.
        if ((19 <= now.Hour && now.Hour <= 24) || (0 <= now.Hour && now.Hour < 4))
        {
            return Slot.NIGHT;
        }
        else if (12 <= now.Hour)
        {
            return Slot.AFTER_NOON;
        }
        else
        {
            return Slot.MORNING;
        }
    }
}
