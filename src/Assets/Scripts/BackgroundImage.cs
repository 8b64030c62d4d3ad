/*
 * Shows the background texture for the current time slot and the chosen background type, on a
 * material that holds two textures. Start puts the texture into whichever slot the material is
 * showing. Each Clock.SlotChanged event, and each background change from the settings toggles,
 * writes the new texture into the other slot and plays the cross-fade animation. The chosen type
 * is kept in PlayerPrefs and indexes the Morning, AfterNoon and Night lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundImage : MonoBehaviour
{
    public Clock Clock;

    public List<Texture> Morning;
    public List<Texture> AfterNoon;
    public List<Texture> Night;
    /// <summary>
    /// Stored as BG plus the number, so BG1 parses back to 1. BG0 is written as the default on
    /// first read. The value indexes all three texture lists, so each list needs more entries than
    /// the highest type.
    /// </summary>
    public static int BGType
    {
        get
        {
            if (!PlayerPrefs.HasKey("bg_type"))
            {
                PlayerPrefs.SetString("bg_type", "BG0");
            }
            return int.Parse(PlayerPrefs.GetString("bg_type").Replace("BG", string.Empty));
        }
        set
        {
            PlayerPrefs.SetString("bg_type", "BG" + value);
        }
    }

    private void Awake()
    {
        this.Clock.SlotChanged += SlotChanged;
    }

    private void Start()
    {
        var material = GetComponent<Renderer>().material;
        // When _Blend is 0 the main texture is the visible one, so the starting texture goes
        // there; otherwise it goes into _Texture2.
        if (material.GetFloat("_Blend") == 0)
        {
            GetComponent<Renderer>().material.mainTexture = GetSlotTexture(this.Clock.GetTimeSlot());
        }
        else
        {
            GetComponent<Renderer>().material.SetTexture("_Texture2", GetSlotTexture(this.Clock.GetTimeSlot()));
        }
    }

    private void ChangeBG(int n)
    {
        BGType = n;
        // SlotChanged reads the clock's current slot itself. This call therefore swaps in the
        // current slot's texture for the new type, with the usual cross-fade.
        SlotChanged(Clock.Slot.MORNING);
    }

    /// <summary>
    /// These are toggle callbacks. Only a toggle being switched on acts, so the matching off event
    /// does nothing.
    /// </summary>
    public void ChangeBG0(bool state)
    {
        if (state)
        {
            ChangeBG(0);
        }
    }

    public void ChangeBG1(bool state)
    {
        if (state)
        {
            ChangeBG(1);
        }
    }

    private void SlotChanged(Clock.Slot slot)
    {
        var material = GetComponent<Renderer>().material;
        // The new texture goes into the slot that is not showing. bg@crossFade then plays forward
        // from _Blend 0 and in reverse otherwise, so successive changes alternate between the two
        // texture slots.
        if (material.GetFloat("_Blend") == 0)
        {
            GetComponent<Renderer>().material.SetTexture("_Texture2", GetSlotTexture(this.Clock.GetTimeSlot()));
            App.PlayAnime(this.GetComponent<Animation>(), "bg@crossFade", AnimationOrTween.Direction.Forward);
        }
        else
        {
            GetComponent<Renderer>().material.mainTexture = GetSlotTexture(this.Clock.GetTimeSlot());
            App.PlayAnime(this.GetComponent<Animation>(), "bg@crossFade", AnimationOrTween.Direction.Reverse);
        }
    }

    private Texture GetSlotTexture(Clock.Slot slot)
    {
        switch (slot)
        {
            case Clock.Slot.MORNING:
                return this.Morning[BGType];

            case Clock.Slot.AFTER_NOON:
                return this.AfterNoon[BGType];

            // Any slot value not listed falls through to the night textures.
            case Clock.Slot.NIGHT:
            default:
                return this.Night[BGType];
        }
    }
}
