// The scenes Unity would load, built in code: every MonoBehaviour on its GameObject with its public
// fields wired, the clips the scripts name, background textures, colliders and the UI camera.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Scene
{
    public static void LoadMain(int width = 720, int height = 1280)
    {
        Load(BuildMain, width, height);
    }

    public static void LoadDeleteData(int width = 720, int height = 1280)
    {
        Load(() => Make("DeleteData", null).AddComponent<DeleteData>(), width, height);
    }

    /// <summary>
    /// The screen size is set before the scene is built. Every gesture event is cleared because the
    /// events are static: handlers added by an earlier load would otherwise stay subscribed. One
    /// Engine.Step after Engine.Load gives the new scene its first frame before any command is
    /// read.
    /// </summary>
    private static void Load(System.Action build, int width, int height)
    {
        Screen.width = width;
        Screen.height = height;
        Gesture.onShortTapE = null;
        Gesture.onSwipeE = null;
        Gesture.onPinchE = null;
        Gesture.onDraggingStartE = null;
        Gesture.onDraggingE = null;
        Gesture.onDraggingEndE = null;
        Engine.Load(build);
        Engine.Step();
    }

    // The scene object of that name, an active one first.
    public static GameObject Find(string name)
    {
        // OrderBy puts active objects first, because false sorts before true. It is a stable sort,
        // so among equals the order of Engine.Objects decides. The result is null when no object
        // has the name.
        return Engine.Objects().Where(g => g.name == name).OrderBy(g => !g.activeInHierarchy).FirstOrDefault();
    }

    /// <summary>
    /// Each object is created before a field refers to it, and public fields are assigned right
    /// after each AddComponent, as scene wiring in the editor would hold them.
    /// </summary>
    private static void BuildMain()
    {
        var camera = Make("MainCamera", null, 0, 0, -5);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<ResolutionUtil>();
        // Clips adds clips with no curves, whose length is 0, so playing one ends on the next
        // sample. They exist so that Play by name finds a state and does not log a missing one.
        Clips(camera, "mainCam@step_aside");

        var bg = Make("BG", null, 0, 0, 10);
        bg.AddComponent<Renderer>();
        Clips(bg);
        // bg@crossFade drives the material's _Blend from 0 to 1 over one second, the value
        // Host.VisibleTexture reads; the two swipes move BG half a unit left or right in 0.3
        // seconds.
        bg.animation.AddClip(Curve("material._Blend", 0, 1, 1f), "bg@crossFade");
        bg.animation.AddClip(Curve("m_LocalPosition.x", 0, -0.5f, 0.3f), "bg@swipeLeft");
        bg.animation.AddClip(Curve("m_LocalPosition.x", 0, 0.5f, 0.3f), "bg@swipeRight");
        var backgroundImage = bg.AddComponent<BackgroundImage>();
        // Each time-of-day slot gets a list of two textures, one from each background set.
        backgroundImage.Morning = Textures("morning");
        backgroundImage.AfterNoon = Textures("afternoon");
        backgroundImage.Night = Textures("night");

        var axis = Make("BoundaryAxis", null);
        Clips(axis, "character@scale");
        var chara = Make("Character", axis);
        // Every voice numbered below 10000 gets a clip named "character@voice" plus its number's
        // default string, added after the five fixed clips. A name that repeats a fixed one
        // replaces that state, since AddClip stores states by name.
        var voiceClips = ScriptableObject.CreateInstance<VoiceCollection>().Voices.Where(v => v.No < 10000).Select(v => "character@voice" + v.No);
        Clips(chara, new[] { "character@idle", "character@voice0001", "character@voice0002", "character@voice0003", "character@voice0004", "character@voice0005" }.Concat(voiceClips).ToArray());
        var character = chara.AddComponent<Character>();
        character.VoiceSources = chara.AddComponent<AudioSource>();
        character.CharacterArea = Make("CharacterArea", chara);
        // CharacterArea is a 0.6 by 1.4 box at the character's origin; BustArea is a 0.3 by 0.2
        // box 0.3 higher and 0.1 nearer the camera, which sits at z -5.
        Box(character.CharacterArea, 0.6f, 1.4f);
        character.BustArea = Make("BustArea", chara, 0, 0.3f, -0.1f);
        Box(character.BustArea, 0.3f, 0.2f);
        character.Cloth = new List<GameObject> { Make("Cloth0", chara), Make("Cloth1", chara) };
        // The two scale boundaries sit 0.4 left and right of the boundary axis, the parent of the
        // character.
        var boundaries = new[] { Make("ScaleBoundaryLeft", axis, -0.4f), Make("ScaleBoundaryRight", axis, 0.4f) };

        var uiRoot = Make("UIRoot", null, 100);
        uiRoot.AddComponent<UIRoot>();
        var rootScale = uiRoot.AddComponent<UIRootScale>();
        // UIRootScale is given 720 by 1280, the same size Host.Load uses when none is given.
        rootScale.manualWidth = 720;
        rootScale.manualHeight = 1280;
        var uiCamera = Make("UICamera", uiRoot, 0, 0, -500);
        // An orthographic size of 1 sees two world units of height, which is what the UIRoot stub
        // scales manualHeight UI pixels to fill.
        uiCamera.AddComponent<Camera>().orthographicSize = 1;
        uiCamera.AddComponent<UICamera>();

        var mainUI = Make("MainUI", uiRoot);
        Clips(mainUI, "ui@fadeOut");
        // The MainUI swipes move it a full 720 UI units, one design width, in 0.3 seconds.
        mainUI.animation.AddClip(Curve("m_LocalPosition.x", 0, -720, 0.3f), "ui@swipeLeft");
        mainUI.animation.AddClip(Curve("m_LocalPosition.x", 0, 720, 0.3f), "ui@swipeRight");

        var clock = Make("Clock", mainUI, 0, 450).AddComponent<Clock>();
        clock.AnalogClock = Make("AnalogClock", clock.gameObject);
        clock.Hour = Make("Hour", clock.AnalogClock).transform;
        clock.Minute = Make("Minute", clock.AnalogClock).transform;
        clock.Second = Make("Second", clock.AnalogClock).transform;
        clock.DigitalClock = Make("DigitalClock", clock.gameObject);
        clock.Time = Make("Time", clock.DigitalClock).AddComponent<UILabel>();
        clock.Date = Make("Date", clock.DigitalClock, 0, -80).AddComponent<UILabel>();
        clock.AmPm = Make("AmPm", clock.DigitalClock, -200).AddComponent<UISprite>();
        // The background and the character share this single Clock.
        backgroundImage.Clock = clock;
        character.Clock = clock;

        var gageObject = Make("Gage", mainUI, 0, 580);
        var gageGroup = Make("GageGroup", gageObject);
        var levelUp = Make("LevelUpEffect", gageObject);
        Clips(levelUp, "gage@level_up");
        var gage = gageObject.AddComponent<Gage>();
        gage.LevelUpEffect = levelUp;
        gage.GageGroup = gageGroup;
        gage.TimeGage = Make("TimeGage", gageGroup).AddComponent<UISprite>();
        // Sprite names are set here because nothing else names the gage sprites; show prints them
        // with their fill.
        gage.TimeGage.spriteName = "gage_time";
        gage.TimeLabel = Make("TimeLabel", gageGroup).AddComponent<UILabel>();
        gage.VoiceGage = Make("VoiceGage", gageGroup, 0, -40).AddComponent<UISprite>();
        gage.VoiceGage.spriteName = "gage_voice";
        gage.VoiceLabel = Make("VoiceLabel", gageGroup, 0, -40).AddComponent<UILabel>();
        gage.LevelLabel = Make("LevelLabel", gageObject, -300).AddComponent<UISprite>();

        var textWindow = Make("TextWindow", mainUI, 0, -400);
        // The text window starts closed with y scale 0; textWin@show grows that scale to 1 over
        // 0.2 seconds.
        textWindow.transform.localScale = new Vector3(1, 0, 1);
        Clips(textWindow);
        textWindow.animation.AddClip(Curve("m_LocalScale.y", 0, 1, 0.2f), "textWin@show");
        character.TextWindow = textWindow.AddComponent<TextWindow>();
        character.TextWindow.Text = Make("Text", textWindow).AddComponent<UILabel>();

        // App ties together the UI panel, the MainUI and BG animations and the character, and
        // character.App points back, so each can reach the other.
        var app = Make("App", null).AddComponent<App>();
        app.AppName = "Madoka Clock";
        app.AndroidDLLink = new List<string> { "https://play.studio.example/app01", "https://play.studio.example/app02", "https://play.studio.example/app03" };
        app.iOSDLLink = new List<string> { "https://apps.studio.example/app01", "https://apps.studio.example/app02", "https://apps.studio.example/app03" };
        app.UIRoot = uiRoot.AddComponent<UIPanel>();
        app.UIMain = mainUI.animation;
        app.BG = bg.animation;
        app.Character = character;
        character.App = app;

        var sideBarObject = Make("SideBar", uiRoot);
        Clips(sideBarObject, "side@show");
        var sideBar = sideBarObject.AddComponent<UISideBar>();
        sideBar.App = app;
        sideBar.CharaCamera = camera.animation;
        sideBar.CharacterCamera = camera.GetComponent<Camera>();
        sideBar.MainUI = mainUI.animation;
        sideBar.SideBar = sideBarObject.animation;
        sideBar.Character = chara;
        sideBar.BoundaryAxis = axis;
        sideBar.ScaleBoundary = boundaries;
        sideBar.GuidAnime = Clips(Make("Guid", sideBarObject), "ui@guid");
        // Checkbox returns the UICheckbox, so the side bar keeps SizeButton. As the UICheckbox
        // stub shows, a click flips isChecked and sends functionName with the new state: the first
        // click on SizeButton sends OnActivateScaleUI(true) to SideBar, and the next sends false.
        sideBar.SizeButton = Checkbox("SizeButton", sideBarObject, 300, 0, sideBarObject, "OnActivateScaleUI");
        Checkbox("BGSelectButton", sideBarObject, 300, 150, sideBarObject, "OnActivateBGSelect");
        Checkbox("ClothSelectButton", sideBarObject, 300, -150, sideBarObject, "OnActivateClothSelect");
        // This 720 by 1280 collider lies at z 10, behind the side bar's buttons, and spans the
        // whole design screen.
        sideBar.SizeWholeCollider = Make("SizeWholeCollider", sideBarObject, 0, 0, 10);
        Box(sideBar.SizeWholeCollider, 720, 1280);
        sideBar.SideBG = Make("SideBG", sideBarObject);
        // The close button carries two UIButtonMessage components, added with CloseUI first and
        // BackChara second, both aimed at the side bar.
        sideBar.CloseButton = Button("CloseButton", sideBarObject, 300, 300, sideBarObject, "CloseUI", "BackChara");
        sideBar.BGSelect = Make("BGSelect", sideBarObject);
        // The background checkboxes send ChangeBG0 and ChangeBG1 to BG, the object that holds
        // BackgroundImage.
        Checkbox("BG0", sideBar.BGSelect, 150, 100, bg, "ChangeBG0");
        Checkbox("BG1", sideBar.BGSelect, 150, -100, bg, "ChangeBG1");
        sideBar.ClothSelect = Make("ClothSelect", sideBarObject);

        var config = Make("UIConfig", uiRoot);
        Clips(config, "setting@show", "setting@show2", "setting@show3");
        var uiConfig = config.AddComponent<UIConfig>();
        uiConfig.App = app;
        // The config button sits on MainUI but sends OpenUI to the settings object.
        Button("ConfigButton", mainUI, -300, -580, config, "OpenUI");
        var layer1 = Make("Layer1", config);
        var layer2 = Make("Layer2", config);
        // The root view has no previous view, so View gives it no back button.
        uiConfig.RootView = View("RootView", layer1, app, null, config.animation);
        app.VoiceListView = new List<GameObject>();
        app.VoiceListLabel = new List<UILabel>();
        // For each name at index i, this builds a view in Layer2 whose back button returns to
        // RootView. It adds a 240 by 80 button at x -240 + 240i (-240, 0 and 240) whose
        // UIViewTransistion opens that view, and a label under the button. It returns a VoiceList
        // object inside the view's content pane. ToList runs the lambda once, in order, right
        // away; a lazy Select would rebuild every object on each read of lists.
        var lists = new[] { "Morning", "DayTime", "Night" }.Select((n, i) =>
        {
            var view = View(n + "View", layer2, app, uiConfig.RootView, config.animation);
            app.VoiceListView.Add(view.gameObject);
            var button = Make(n + "Button", config, -240 + 240 * i, -200);
            Box(button, 240, 80);
            button.AddComponent<UIViewTransistion>().UINext = view.gameObject;
            app.VoiceListLabel.Add(Make(n + "Label", button).AddComponent<UILabel>());
            return Make(n + "VoiceList", view.ContentPane.gameObject);
        }).ToList();
        // The list indices follow the name order above: 0 Morning, 1 DayTime, 2 Night.
        app.MorningVoiceList = lists[0];
        app.DayTimeVoiceList = lists[1];
        app.NightVoiceList = lists[2];

        // The voice list item is built as a root object and handed to Engine.KeepAsAsset before
        // App takes it as its prefab. When Instantiate copies it, the copy's VoiceEventListener
        // gets its Button and Label remapped to the copy's own components, since both lie inside
        // the item's tree.
        var item = Make("VoiceListItem", null);
        item.AddComponent<UIPanel>();
        var voiceButton = Make("Voice Button", item);
        Box(voiceButton, 600, 120);
        var listener = voiceButton.AddComponent<VoiceEventListener>();
        listener.Button = voiceButton.AddComponent<UIImageButton>();
        listener.Label = voiceButton.AddComponent<UILabel>();
        Engine.KeepAsAsset(item);
        app.VoiceListItemPrefab = item;
    }

    /// <summary>
    /// The position is local, so x, y and z are offsets from the parent; a null parent leaves the
    /// object at the root.
    /// </summary>
    private static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static void Box(GameObject go, float width, float height)
    {
        // Width and height are in the object's local units, and the 0.1 depth gives the box a thin
        // face toward the camera.
        go.AddComponent<BoxCollider>().size = new Vector3(width, height, 0.1f);
    }

    private static Animation Clips(GameObject go, params string[] names)
    {
        var animation = go.AddComponent<Animation>();
        foreach (var name in names)
        {
            animation.AddClip(new AnimationClip(), name);
        }
        return animation;
    }

    private static AnimationClip Curve(string property, float from, float to, float seconds)
    {
        var clip = new AnimationClip();
        // The curve runs linearly from the from value at time 0 to the to value at seconds; for
        // example, Curve("m_LocalScale.y", 0, 1, 0.2f) gives 0.5 at 0.1 seconds. Material
        // properties are bound to the Renderer and all others to the Transform.
        clip.SetCurve("", property.StartsWith("material") ? typeof(Renderer) : typeof(Transform), property, AnimationCurve.Linear(0, from, seconds, to));
        return clip;
    }

    private static List<Texture> Textures(string slot)
    {
        // Index 0 comes from set BG0 and index 1 from BG1. The as cast turns a missing or
        // non-texture asset into a null entry rather than an exception.
        return new[] { "BG0", "BG1" }.Select(set => Resources.Load("Texture/" + set + "/" + slot, typeof(Texture)) as Texture).ToList();
    }

    private static UICheckbox Checkbox(string name, GameObject parent, float x, float y, GameObject receiver, string functionName)
    {
        var go = Make(name, parent, x, y);
        Box(go, 100, 100);
        var checkbox = go.AddComponent<UICheckbox>();
        checkbox.eventReceiver = receiver;
        checkbox.functionName = functionName;
        return checkbox;
    }

    // A button whose UIButtonMessage components send each function name to the target.
    private static GameObject Button(string name, GameObject parent, float x, float y, GameObject target, params string[] functionNames)
    {
        var go = Make(name, parent, x, y);
        Box(go, 100, 100);
        foreach (var functionName in functionNames)
        {
            var message = go.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = functionName;
        }
        return go;
    }

    // A settings view with its close button, which also slides the settings away, and a back button
    // when it has a previous view.
    private static UIView View(string name, GameObject layer, App app, UIView previous, Animation settings)
    {
        var view = Make(name, layer).AddComponent<UIView>();
        view.App = app;
        view.PrevView = previous;
        view.ContentPane = Make(name + "Content", view.gameObject).AddComponent<UIPanel>();
        view.ContentPane.gameObject.AddComponent<UIDraggablePanel>();
        // The close button sends CloseView to its own view and also plays setting@show in reverse
        // on the settings animation, sliding the settings away.
        var slide = Button(name + "Close", view.gameObject, 300, 580, view.gameObject, "CloseView").AddComponent<UIButtonPlayAnimation>();
        slide.target = settings;
        slide.clipName = "setting@show";
        slide.playDirection = AnimationOrTween.Direction.Reverse;
        // This uses UnityEngine.Object's bool conversion, so the root view's null previous view,
        // or a destroyed one, gives no back button.
        if (previous)
        {
            Button(name + "Back", view.gameObject, -300, 580, view.gameObject, "BackView");
        }
        return view;
    }
}
