/*
 * Shows a countdown gauge and a played-voice gauge for the current level, with the level and the
 * remaining seconds kept in PlayerPrefs. A coroutine counts down once per second. When the count
 * reaches 0 and every voice of the level has been played, LevelUp plays the effect. It then resets
 * the timer to MAX_SECONDS, or at level 10 sets Seconds to -1 and hides the gauges.
 * UpdateVoiceList recounts the played voices and can also trigger the level-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

public class Gage : MonoBehaviour {
	public GameObject LevelUpEffect;
	public GameObject GageGroup;
	public UISprite TimeGage;
	public UILabel TimeLabel;
	public UISprite VoiceGage;
	public UILabel VoiceLabel;
	public UISprite LevelLabel;

	private List<string> levelSprite = new List<string>(){
		"Lv_chijin",
		"Lv_yujin",
		"Lv_shinyu",
		"Lv_koibito",
		"Lv_yome"
	};
	/// <summary>
	/// Maps the stored Level, which runs from 0 to 10, to an index into levelSprite; Level 5 maps
	/// to the third sprite.
	/// </summary>
	private List<int> levelMap = new List<int>(){
		0,
		1, 1, 1,
		2, 2, 2,
		3, 3,
		4, 4, 4
	};

	private static readonly int MAX_SECONDS = 3600;

	private int Level{
		set{
			PlayerPrefs.SetInt("level", value);
		}
		get{
			if(!PlayerPrefs.HasKey("level")){
				PlayerPrefs.SetInt("level", 0);
			}
			return PlayerPrefs.GetInt("level");
		}
	}

	/// <summary>
	/// A value of -1 marks the maximum level; the first read stores MAX_SECONDS.
	/// </summary>
	private int Seconds{
		set{
			PlayerPrefs.SetInt("seconds", value);
		}
		get{
			if(!PlayerPrefs.HasKey("seconds")){
				PlayerPrefs.SetInt("seconds", MAX_SECONDS);
			}
			return PlayerPrefs.GetInt("seconds");
		}
	}

	private List<Voice> voiceList;
	private int maxVoice;
	private int playedVoices;

	void Awake(){
		this.voiceList = ScriptableObject.CreateInstance<VoiceCollection>().Voices;
		var list = this.GetCurrentLevelVoiceList();
		this.playedVoices = list.Count(v => v.IsPlayed);
		this.maxVoice = list.Count();
		this.UpdateVoiceList(null);
		this.UpdateTimeGage();
		this.LevelLabel.spriteName = this.levelSprite[this.levelMap[this.Level]];
	}

	private bool IsLevelMax(){
		return this.Seconds == -1;
	}

	void Start () {
		this.StartCoroutine("UpdateGageTime");
		if(this.IsLevelMax())
			this.HideGage();
	}

	private void HideGage(){
		this.GageGroup.SetActive(false);
	}

	private void LevelUp(){
		this.LevelUpEffect.animation.Stop("gage@level_up");
		this.LevelUpEffect.animation.Play("gage@level_up");
		// Seconds is chosen before Level is raised, so only a level-up at level 10 ends the
		// countdown, and Level never goes past 10.
		this.Seconds = this.Level == 10 ? -1 : MAX_SECONDS;
		if(this.Level != 10)
			++this.Level;
		this.LevelLabel.spriteName = this.levelSprite[this.levelMap[this.Level]];
		if(!this.IsLevelMax()){
			var list = this.GetCurrentLevelVoiceList();
			this.playedVoices = list.Count(v => v.IsPlayed);
			this.maxVoice = list.Count();
			this.VoiceLabel.text = string.Format("{0:000}/{1:000}", playedVoices, maxVoice);
			this.VoiceGage.fillAmount = (float)playedVoices / maxVoice;
		}else{
			this.HideGage();
		}
	}

	IEnumerator UpdateGageTime () {
		while(true){
			yield return new WaitForSeconds(1.0f);
			if(this.Seconds > 0){
				--this.Seconds;
			}
			// A level-up needs both conditions: every voice of the level played and the timer at
			// 0.
			if(this.playedVoices == this.maxVoice && this.Seconds == 0)
				this.LevelUp();
			if(!this.IsLevelMax())
				this.UpdateTimeGage();
		}
	}
	
	private void UpdateTimeGage(){
		var time = TimeSpan.FromSeconds(this.Seconds);
		this.TimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
		// The fill grows as time runs down; 3000 s left shows 00:50:00 and a fill of
		// (3600-3000)/3600 ≈ 0.17.
		this.TimeGage.fillAmount = (float)(MAX_SECONDS - this.Seconds) / MAX_SECONDS;
	}

	public void UpdateVoiceList(Voice voice){
		var list = this.GetCurrentLevelVoiceList();
		this.playedVoices = list.Count(v => v.IsPlayed);
		this.maxVoice = list.Count();
		if(this.playedVoices == this.maxVoice && this.Seconds == 0)
			this.LevelUp();
		if(!this.IsLevelMax()){
			this.VoiceLabel.text = string.Format("{0:000}/{1:000}", playedVoices, maxVoice);
			this.VoiceGage.fillAmount = (float)playedVoices / maxVoice;
		}
	}

	/// <summary>
	/// Voices in any of the three time-of-day groups whose level equals the current Level; the
	/// query is lazy and runs again on each Count.
	/// </summary>
	private IEnumerable<Voice> GetCurrentLevelVoiceList(){
		return this.voiceList
		.Where(v => (Voice.MORNING_VOICE(v) || Voice.AFTER_NOON_VOICE(v) || Voice.NIGHT_VOICE(v)) && Voice.LEVEL_EQ(v, this.Level));
	}
}
