using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests : SceneTest
{
    private static bool Open(string name)
    {
        return Scene.Find(name).activeInHierarchy;
    }

    [Fact]
    public void SettingsSlideInAndViewsOpenOnePerLayer()
    {
        Scene.LoadMain();
        // Closed, the settings panel waits at y -1280. It is expected mid-slide at 0.08 s and at 0
        // by 0.28 s.
        Assert.Equal(-1280, Scene.Find("UIConfig").transform.localPosition.y);
        Assert.Equal(new Vector4(360, -469, 720, 939), Get<UIPanel>("MorningViewContent").clipRange);
        Assert.False(Open("RootView") || Open("MorningView"));

        Run("click ConfigButton", "wait 0.08");
        Assert.InRange(Scene.Find("UIConfig").transform.localPosition.y, -1000, -100);
        Run("wait 0.2");
        Assert.Equal(0, Scene.Find("UIConfig").transform.localPosition.y);
        Assert.True(Get<App>("App").UIActive && Open("RootView"));

        // Views on one layer exclude each other. While MorningView is open the NightButton click
        // does nothing, and it works only after Back returns to RootView.
        Run("click MorningButton", "click NightButton");
        Assert.True(Open("MorningView") && !Open("NightView"));
        Run("click MorningViewBack", "click NightButton");
        Assert.True(Open("NightView") && Open("RootView") && Get<App>("App").UIActive);

        // Closing a view shuts every layer and clears UIActive before the panel slides out. A
        // later tap opens the text window.
        Run("click NightViewClose", "wait 0.08");
        Assert.False(Open("NightView") || Open("RootView") || Get<App>("App").UIActive);
        Assert.InRange(Scene.Find("UIConfig").transform.localPosition.y, -1000, -100);
        Run("wait 0.2", "tap 360 440", "wait 0.3");
        Assert.Contains("settings panel: (0.00, -1280.00, -10.00)", Host.Show());
        Assert.Contains("text window: open", Host.Show());
        Run("click ConfigButton", "send RootView BackView", "click ConfigButton");
        Assert.False(Open("RootView"));
    }

    [Fact]
    public void SideBarStepsTheCameraAsideAndShowsTheChoice()
    {
        // A saved scale of 0.5 is shown as 1.00 while the side bar is open. The camera steps 0.17
        // left, and both are restored on close.
        PlayerPrefs.SetFloat("chara_scale", 0.5f);
        Scene.LoadMain();
        Assert.False(Open("SideBG") || Open("BGSelect") || Open("CloseButton"));
        Run("click ClothSelectButton", "wait 0.2");
        Assert.Contains("camera: (-0.17, 0.00, -5.00)", Host.Show());
        Assert.Contains("character scale: 1.00", Host.Show());
        Assert.True(Open("SideBG") && Open("CloseButton") && Open("ClothSelect") && !Open("BGSelect"));
        Run("click BGSelectButton");
        Assert.True(Open("BGSelect") && !Open("ClothSelect"));

        Run("click CloseButton", "wait 0.2");
        Assert.False(Get<App>("App").UIActive || Open("SideBG") || Open("BGSelect"));
        Assert.DoesNotContain(Scene.Find("SideBar").GetComponentsInChildren<UICheckbox>(), c => c.isChecked);
        Assert.Contains("camera: (0.00, 0.00, -5.00)", Host.Show());
        Assert.Contains("character scale: 0.50", Host.Show());

        // OpenUI followed by BGSelectButton is expected neither to open the side background nor to
        // leave the checkbox checked.
        Run("send UIConfig OpenUI", "click BGSelectButton");
        Assert.False(Open("SideBG") || Get<UICheckbox>("BGSelectButton").isChecked);
    }

    [Fact]
    public void SizeModeScalesAndMovesHerAndIsRestored()
    {
        Scene.LoadMain();
        Run("click SizeButton");
        Assert.True(Get<App>("App").UIActive && Open("SizeWholeCollider"));
        Assert.False(Scene.Find("SizeButton").GetComponent<BoxCollider>().enabled);
        // A pinch right after entering size mode changes nothing, but after 0.1 s a -9 pinch gives
        // 1.1. The -30 and 90 pinches leave 1.1, while 45 gives 0.6.
        Run("pinch -9");
        Assert.Equal(1, Scene.Find("BoundaryAxis").transform.localScale.x);
        Run("wait 0.1", "pinch -9");
        Assert.Equal(1.1f, Scene.Find("BoundaryAxis").transform.localScale.x, 4);
        Run("pinch -30", "pinch 90");
        Assert.Equal(1.1f, Scene.Find("BoundaryAxis").transform.localScale.x, 4);
        Run("pinch 45");
        Assert.Equal(0.6f, Scene.Find("BoundaryAxis").transform.localScale.x, 4);

        // A drag starting at x 50 does not move the camera. After the two drags from the centre it
        // sits at -0.1, 0.1.
        Run("drag 50 640 150 640");
        Assert.Equal(0, Scene.Find("MainCamera").transform.localPosition.x);
        Run("drag 360 640 432 568", "drag 360 640 1000 640");
        Assert.Equal(-0.1f, Scene.Find("MainCamera").transform.localPosition.x, 4);
        Assert.Equal(0.1f, Scene.Find("MainCamera").transform.localPosition.y, 4);

        // Leaving size mode saves the scale and camera position, and both come back after a
        // reload.
        Run("click SizeButton", "wait 0.1");
        Assert.False(Get<App>("App").UIActive || Open("SizeWholeCollider"));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("chara_scale"), 4);
        Scene.LoadMain();
        Assert.Equal(0.6f, Scene.Find("BoundaryAxis").transform.localScale.x, 4);
        Assert.Equal(0.1f, Scene.Find("MainCamera").transform.localPosition.y, 4);
        Run("click SizeButton");
        Assert.True(Scene.Find("SizeButton").GetComponent<BoxCollider>().enabled);

        // A destroyed side bar takes no more pinches.
        UnityEngine.Object.Destroy(Scene.Find("SideBar"));
        Run("pinch -9");
        Assert.Equal(0.6f, Scene.Find("BoundaryAxis").transform.localScale.x, 4);
    }

    [Fact]
    public void ContactHelpAndOtherApps()
    {
        Scene.LoadMain();
        Run("send App OpenContact", "send App OpenHelp", "send App PlaySampleVoice03", "send App OpenDownload02");
        Assert.Contains("url: mailto:support@studio.example?subject=%e3%80%90Madoka+Clock%20by%20Sample%20Studio", Printed);
        // The device line in the mail body has spaces escaped as %20 and ends with CRLF.
        Assert.Contains(WWW.EscapeURL(SystemInfo.deviceModel + "/" + SystemInfo.operatingSystem + "/1.0.0").Replace("+", "%20") + "%0d%0a", Printed);
        Assert.Contains("url: http://help.studio.example/category/show/1660", Printed);
        Assert.Contains("sound: Sound/Sample/sample03", Printed);
        Assert.Contains("url: https://play.studio.example/app02", Printed);
    }

    [Fact]
    public void DeleteButtonRemovesEverySavedSetting()
    {
        var keys = new[] { "bg_type", "cloth_type", "level", "clock_design", "clock_display", "seconds", "chara_pos_x", "chara_pos_y", "chara_scale", "voice1001", "voice3201" };
        keys.ToList().ForEach(k => PlayerPrefs.SetString(k, "True"));
        Host.Load("DeleteData");
        // The first two taps leave every key in place; only the tap at 360,640 deletes them.
        Run("tap 250 640", "tap 360 580");
        Assert.True(keys.All(PlayerPrefs.HasKey));
        Run("tap 360 640");
        Assert.DoesNotContain(keys, PlayerPrefs.HasKey);
        Assert.Contains("log: delete", Printed);
    }

    [Fact]
    public void ScreenFitFollowsTheAspect()
    {
        // The default screen expects size 0.89 and height 1280, while 1080x2400 expects 1.11 and
        // 1600.
        Host.Load();
        Assert.Contains("orthographic size: 0.89", Host.Show());
        Assert.Contains("UI root: FixedSize, manualHeight 1280", Host.Show());
        Host.Load("1080", "2400");
        Assert.Contains("orthographic size: 1.11", Host.Show());
        Assert.Contains("UI root: FixedSize, manualHeight 1600", Host.Show());
        Assert.Equal(1, Get<UIRoot>("UIRoot").minimumHeight);
    }
}
