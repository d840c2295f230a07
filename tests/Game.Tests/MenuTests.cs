// Menus: main menu, options, back key, pause, dev mode, popups, cutscenes, reward chests.
using System.Collections.Generic;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Game.Tests;

public class MenuRecorder : MonoBehaviour
{
    /// <summary>
    /// Received message names in arrival order. Duplicates are kept, so a message delivered twice
    /// appears twice.
    /// </summary>
    public List<string> got = new List<string>();
    /// <summary>
    /// These methods have no callers in this class, so they are reached by name through messages
    /// sent to the object.
    /// </summary>
    void DisableTouch() { got.Add("DisableTouch"); }
    void Fall() { got.Add("Fall"); }
}

/// <summary>
/// Menu behaviour tests. Each test builds its objects by hand, drives them with sent messages,
/// simulated input or elapsed time, and checks only visible results: the current scene name, active
/// flags, texts, colours, animator bools or messages recorded on goos.
/// </summary>
public class MenuTests : SceneTest
{
    /// <summary>
    /// xUnit builds a new instance for every test, so this constructor resets the shared static
    /// state before each one. Otherwise a world name, gallery flag or loading flag left by one test
    /// would change the outcome of the next.
    /// </summary>
    public MenuTests()
    {
        // The world name starts empty. CutsceneFirst sets it to castle and then checks that the
        // level button rewrites it to forest.
        LevelManagerScript.currentWorldName = string.Empty;
        LoadedFromGallery.loadedFromGallery = false; LevelLoadBushAnimation.loading = false;
        // The language is fixed to en so that a language chosen in an earlier test cannot carry
        // over.
        SmartLocalization.LanguageManager.Instance.ChangeLanguage("en");
    }

    /// <summary>
    /// Creates a named object carrying a T component and returns that component. With a null parent
    /// the object sits at the root.
    /// </summary>
    static T On<T>(string name, Transform parent = null) where T : Component => Make(name, parent, typeof(T)).GetComponent<T>();
    /// <summary>
    /// Every clip is one second long, so timed steps in these tests have a known duration.
    /// </summary>
    static AnimationClip Clip(string name) => Engine.WithLength(new AnimationClip { name = name }, 1);
    /// <summary>
    /// Positions reached by moves driven over time land near their targets rather than exactly on
    /// them, so tests compare by distance. The default tolerance is 0.01 units.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float tol = 0.01f) => Vector3.Distance(a, b) < tol;
    /// <summary>
    /// A click is simulated by sending OnMouseDown straight to the object, without going through
    /// pointer input.
    /// </summary>
    static void Click(Component c) => Engine.Send(c.gameObject, "OnMouseDown");
    static void Run(float s) => Engine.Run(s);
    static string Scene => Engine.Scene;

    /// <summary>
    /// Builds a map with a forest area at x=0 and a castle area at x=200. A separate Content object
    /// is the one AnimateMapToCenter moves, and it is handed back through content so tests can read
    /// its local position.
    /// </summary>
    static AnimateMapToCenter Map(Transform parent, out GameObject content)
    {
        var map = Make("Map", parent);
        Make("forest", map.transform); Make("castle", map.transform).transform.localPosition = new Vector3(200, 0, 0);
        // The local copy c is needed because C# does not let a lambda capture an out parameter.
        var c = content = Make("Content"); return Add<AnimateMapToCenter>(map, m => m.content = c);
    }

    /// <summary>
    /// Builds a goal tagged Goal with a collider, two audio sources, a one-second hatch clip and
    /// its child objects. All of these exist before CastleHatchScript is added.
    /// </summary>
    static GameObject Hatch()
    {
        var h = Make("Hatch", null, typeof(BoxCollider2D), typeof(AudioSource), typeof(AudioSource), typeof(Animation));
        h.tag = "Goal"; h.GetComponent<Animation>().clip = Clip("castle_hatch_open");
        Make("PoofParticles", h.transform, typeof(ParticleSystem)); Make("FireworksParent", h.transform);
        h.AddComponent<CastleHatchScript>(); return h;
    }

    /// <summary>
    /// A goo is tagged Goo, has physics components, and carries a MenuRecorder so the messages it
    /// receives can be checked.
    /// </summary>
    static GameObject Goo(string name)
    {
        var g = Make(name, null, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(MenuRecorder));
        g.tag = "Goo"; return g;
    }

    // Play (via LevelLoadBushAnimation) and a level button lead to the cutscene first.
    [Fact]
    public void CutsceneFirst()
    {
        Engine.AddScene("forest_00"); Engine.AddScene("forest_05"); Engine.OpenScene("ui_menu");
        // The loading flag is raised as soon as LoadCutscene is called, and it is cleared once the
        // frames have switched the scene to forest_00.
        On<PlayButtonScript>("Play").LoadCutscene(); Assert.True(LevelLoadBushAnimation.loading);
        Frames(); Assert.Equal("forest_00", Scene); Assert.False(LevelLoadBushAnimation.loading);
        Engine.OpenScene("ui_menu"); PlayerPrefs.SetInt("DevMode", 1);
        On<PlayButtonScript>("Play").LoadCutscene(); Frames();
        // Once forest_01 is marked passed, Play with DevMode off leaves the scene at ui_menu.
        PlayerPrefs.SetInt("DevMode", 0); DataStorage.PassLevel("forest_01");
        On<PlayButtonScript>("Play").LoadCutscene(); Frames(); Assert.Equal("ui_menu", Scene);

        // A local helper that builds a level button aimed at forest_05 with SetLevelToCutscene. It
        // lets the button start, clicks it, and runs the frames for the load.
        void Level05()
        {
            var b = Make("Level05", null, typeof(BoxCollider2D));
            Add<MenuScript>(b, m => m.levelNameToLoad = "forest_05");
            b.AddComponent<SetLevelToCutscene>();
            Frames(); Engine.Send(b, "OnMouseDown"); Frames();
        }
        // With only a world name set and no levels unlocked, the button goes to forest_00 and the
        // world name becomes forest. After forest_02 is unlocked, the same button opens forest_05.
        LevelManagerScript.currentWorldName = "castle"; Level05();
        Assert.Equal("forest_00", Scene); Assert.Equal("forest", LevelManagerScript.currentWorldName);
        DataStorage.UnlockLevel("forest_02"); Level05(); Assert.Equal("forest_05", Scene);
    }

    // OptionsMenuScript gets ShowOptionsMenu/ShowGallery; map swipes, snaps.
    [Fact]
    public void MainMenuGalleryWorldAndMap()
    {
        // The options menu sits under an OptionsMenu parent and holds the gallery. It is made
        // inactive before the test, so each check that it is active shows the menu was opened.
        var cam = MainCamera(); var menu = Make("menu_options", Make("OptionsMenu").transform);
        var gal = Make("Gallery", Make("Menu", menu.transform).transform);
        // The popup prefab's Exit button listener should receive the Back listener as its parent
        // when CreateGallery instantiates it. The check on Popup(Clone) confirms this.
        var prefab = Make("Popup"); Make("Exit button", prefab.transform, typeof(AndroidButtonListener)); Engine.AsPrefab(prefab);
        var back = On<AndroidButtonListener>("Back");
        Add<CreateGallery>(gal, g => { g.galleryPrefab = prefab.transform; g.closeButton = back; });
        Add<OptionsMenuScript>(cam, o => o.optionsMenu = menu); menu.SetActive(false);
        var main = Make("MainMenu", null, typeof(Animator)); var map = Map(main.transform, out GameObject content);
        var mms = On<MainMenuScript>("Menus"); Frames(); On<ShowOptionsMenu>("Options").OptionsMenu();
        Assert.True(menu.activeSelf);
        // With the gallery flag set, SetAnimation reopens the options menu and builds the gallery
        // popup. It also clears the flag.
        menu.SetActive(false); On<LoadedFromGallery>("FromGallery").SetLoadedFromGallery(true);
        mms.SetAnimation(); Assert.True(menu.activeSelf);
        Assert.Same(back, GameObject.Find("Popup(Clone)/Exit button").GetComponent<AndroidButtonListener>().parent);
        Assert.False(LoadedFromGallery.loadedFromGallery);
        // The content offset works out to -75 minus the area's x. For castle at x=200 that is -75
        // - 200 = -275. SetAnimation also sets the WorldMenu bool.
        On<SetWorldScript>("World").SetCurrentWorld("castle"); mms.SetAnimation();
        Assert.Equal(new Vector3(-275, 0, 0), content.transform.localPosition);
        Assert.True(main.GetComponent<Animator>().GetBool("WorldMenu"));
        // A drag 100 units to the right, followed by one second, lets the content settle near -75,
        // which is the forest position (-75 - 0).
        map.StartDrag(new PointerEventData(null) { position = new Vector2(200, 0) });
        map.StopDrag(new PointerEventData(null) { position = new Vector2(300, 0) }); Run(1);
        Assert.True(Near(new Vector3(-75, 0, 0), content.transform.localPosition, 0.25f));
        // Content left at -220 is nearer -275 than -75, so after one second it snaps back to the
        // castle.
        content.transform.localPosition = new Vector3(-220, 0, 0); Run(1);
        Assert.True(Near(new Vector3(-275, 0, 0), content.transform.localPosition, 0.25f));
    }

    // The card flips to the centre and, going backwards, returns to its place.
    [Fact]
    public void CardFlipAndBack()
    {
        // The parent sits at (3,2,0). Moving forward for one second leaves the card at x scale 0.
        // Going backwards for one second returns it to the parent's position at full scale, with
        // the blocker inactive.
        var parent = Make("Card"); parent.transform.position = new Vector3(3, 2, 0);
        var blocker = Make("Blocker");
        var card = Add<AnimateToCenter>(Make("Face", parent.transform), a => a.blocker = blocker);
        card.StartMovement(); Run(1); Assert.Equal(0, card.transform.localScale.x, 2);
        card.StartBackwards(); Run(1); Assert.True(Near(new Vector3(3, 2, 0), card.transform.position));
        Assert.Equal(Vector3.one, card.transform.localScale); Assert.False(blocker.activeSelf);
    }

    // LevelGridScript's buttons (the template closes), LoadLevelByName, SceneChange.
    [Fact]
    public void LevelGridAndSceneLoads()
    {
        // With prefix L and 3 levels, the grid gains buttons L01 to L03, each labelled with its
        // own name. The template button's text becomes close.
        Engine.AddScene("L02"); Engine.AddScene("other"); Engine.AddScene("ui_menu"); var grid = Make("Grid");
        var tpl = Make("Button", grid.transform, typeof(Button)); Make("Text", tpl.transform, typeof(Text));
        var g = Add<LevelGridScript>(grid, s => { s.levelPrefix = "L"; s.numberOfLevels = 3; }); Frames();
        Assert.Equal("L03", grid.transform.Find("L03/Text").GetComponent<Text>().text);
        Assert.Equal("close", tpl.transform.Find("Text").GetComponent<Text>().text);
        // A level button leaves the grid active, while the template button hides it.
        grid.transform.Find("L01").GetComponent<Button>().onClick.Invoke(); Assert.True(grid.activeSelf);
        tpl.GetComponent<Button>().onClick.Invoke(); Assert.False(grid.activeSelf);
        g.LoadLevel(grid.transform.Find("L02").gameObject); Frames(); Assert.Equal("L02", Scene);
        On<LoadLevelByName>("Loader").LoadLevel("other"); Frames(); Assert.Equal("other", Scene);

        var sc = Make("Change"); sc.AddComponent<Animation>().clip = Clip("fade");
        // timeToWait is 1. At 0.6 s the fade clip is playing and the scene is still other. Only
        // the LoadLevel message switches to ui_menu.
        Add<SceneChange>(sc, s => { s.levelName = "ui_menu"; s.timeToWait = 1; }); Run(0.6f);
        Assert.True(sc.GetComponent<Animation>().IsPlaying("fade")); Assert.Equal("other", Scene);
        Engine.Send(sc, "LoadLevel"); Frames(); Assert.Equal("ui_menu", Scene);
    }

    // A click steps the quality level; the frame rate is set on start and on click.
    [Fact]
    public void QualityAndFramerate()
    {
        var txt = On<TextMesh>("Level");
        var up = Add<SetQualityScript>(Make("Up", null, typeof(AudioSource)), q => { q.increaseQuality = true; q.textObject = txt.gameObject; });
        var down = Add<SetQualityScript>(Make("Down"), q => q.decreaseQuality = true);
        var fps = Add<SetFramerateScript>(Make("Fps"), f => { f.setFramerateOnStart = true; f.framerateToSet = 30; });
        // Start shows quality level 3 and applies 30 fps. Up raises the level to 4 and plays its
        // sound once. Two downs bring it to 2.
        Frames(); Assert.Equal("3", txt.text); Assert.Equal(30, Application.targetFrameRate);
        Click(up); Assert.Equal(4, QualitySettings.GetQualityLevel()); Assert.Equal("4", txt.text);
        Assert.Equal(1, up.GetComponent<AudioSource>().playCount); Click(down); Click(down);
        // A click applies whatever framerateToSet holds at that moment, here 60, not the value
        // used at start.
        Assert.Equal(2, QualitySettings.GetQualityLevel()); fps.framerateToSet = 60; Click(fps);
        Assert.Equal(60, Application.targetFrameRate);
    }

    // A MenuButton entering sets the time scale and toggles an object, other tags do nothing; quit.
    [Fact]
    public void TimeScaleAndQuit()
    {
        var panel = Make("Panel"); var zone = Make("Zone");
        Add<SetTimeScaleOnTriggerEnter>(zone, s => s.timeScale = 0);
        // The zone is set to time scale 0 and to disable the panel. A goo entering changes
        // neither, because only an object tagged MenuButton triggers them.
        Add<DisableOnTriggerEnter>(zone, d => d.objectToDisable = panel); Enter(zone.transform, Goo("Goo").transform);
        Assert.True(Time.timeScale == 1 && panel.activeSelf);
        var btn = Make("Btn", null, typeof(BoxCollider2D)); btn.tag = "MenuButton";
        Enter(zone.transform, btn.transform); Assert.True(Time.timeScale == 0 && !panel.activeSelf);
        // SetScale restores normal time, and the quit call sets the quitting flag.
        On<SetTimeScale>("Speed").SetScale(1); Assert.Equal(1, Time.timeScale);
        On<ApplicationClosingScript>("Quit").ApplicationQuit(); Assert.True(Application.isQuitting);
    }

    // Escape clicks the retry button (reload via LevelLoadBushAnimation), not while loading.
    [Fact]
    public void BackKeyRetry()
    {
        AndroidButtonListener parent = null, back = null;
        // The listeners are created by the scene callback when forest_03 opens, so the locals are
        // read only after OpenScene.
        Engine.AddScene("forest_03", () =>
        {
            parent = On<AndroidButtonListener>("PauseBack");
            var r = Make("Retry", null, typeof(Button), typeof(RetryButtonScriptUI));
            r.GetComponent<Button>().onClick.AddListener(r.GetComponent<RetryButtonScriptUI>().ReloadLevel);
            back = Add<AndroidButtonListener>(r, l => l.parent = parent);
        }); Engine.OpenScene("forest_03");
        // The pause listener is disabled while the retry listener names it as parent. Time is then
        // frozen to check that retry restores a time scale of 1.
        Assert.False(parent.enabled); Run(0.6f); Time.timeScale = 0;
        // Escape is held while a load is under way. Those frames log no analytics event and the
        // load completes. Once 0.6 s has passed, exactly one LevelRetry event is logged.
        Input.SetKey(KeyCode.Escape, true); LevelLoadBushAnimation.LoadLevel("forest_03"); Frames();
        Assert.Empty(GA_Wrapper.Events); Assert.False(LevelLoadBushAnimation.loading); Run(0.6f);
        Assert.Single(GA_Wrapper.Events, e => e.EventId == "Levels:LevelRetry"); Assert.Equal(1, Time.timeScale);
        // Disabling the retry listener enables its parent again.
        back.enabled = false; Assert.True(parent.enabled);
    }

    // A hold over 0.75 s pauses (menu, goos, music); not a short press, not while winning.
    [Fact]
    public void PauseOnLongHold()
    {
        MainCamera(); var music = Make("Music", null, typeof(AudioSource));
        Make("SecondaryMusic", music.transform, typeof(AudioSource)); music.AddComponent<MusicControl>();
        var goo = Goo("Goo"); var gone = Goo("Gone");
        var menu = Make("PauseMenu"); var blocker = Make("Blocker"); menu.SetActive(false); blocker.SetActive(false);
        var close = On<AndroidButtonListener>("Close"); close.enabled = false;
        var pause = Add<PauseMenuButtonScript>(Make("Pause", null, typeof(AudioSource)), p => { p.pauseMenu = menu; p.blocker = blocker; p.closeButton = close; });
        // A 0.5 s press and release, followed by another 0.5 s, does not pause, because the hold
        // was under 0.75 s. A press held for 0.8 s opens the menu, shows the blocker, enables the
        // close listener and brings the music to 0.5.
        Frames(); pause.Pressed(); Run(0.5f); pause.Released(); Run(0.5f);
        Assert.False(menu.activeSelf); pause.Pressed(); Run(0.8f);
        Assert.True(menu.activeSelf && blocker.activeSelf && close.enabled);
        Assert.Equal(0.5f, music.GetComponent<AudioSource>().volume);
        Assert.Contains("DisableTouch", goo.GetComponent<MenuRecorder>().got);
        // Gone is destroyed first. ActivateEvent then sends DisableTouch to Late, a goo created
        // after the first pause.
        Object.Destroy(gone); var late = Goo("Late"); Frames(); pause.ActivateEvent();   // a later goo freezes too
        Assert.Contains("DisableTouch", late.GetComponent<MenuRecorder>().got);

        menu.SetActive(false); var hatch = Hatch(); Frames();
        // Four goos entering the hatch put the level into its winning state, after which a long
        // hold no longer opens the pause menu.
        for (int i = 0; i < 4; i++) Enter(hatch.transform, Goo("G" + i).transform);
        pause.Pressed(); Run(0.8f); Assert.False(menu.activeSelf);
    }

    // DevMode overlay, DisableDevMode, DevModeButtonCounter (more than 10 presses).
    [Fact]
    public void DevMode()
    {
        Engine.AddScene("forest_01"); Engine.AddScene("forest_02"); Engine.OpenScene("forest_01");
        PlayerPrefs.SetInt("DevMode", 1); var hatch = Hatch(); var dev = Make("Dev", null, typeof(AudioSource));
        var panel = Make("SidePanel", dev.transform); Make("GoalSoundIndicator", panel.transform);
        var name = On<Text>("LevelName", dev.transform); var count = On<Text>("GoalCount", dev.transform);
        // The children start inactive, so the checks show DevScript itself activating the side
        // panel and writing the scene name as soon as it is added.
        foreach (Transform t in dev.transform) t.gameObject.SetActive(false);
        var ds = Add<DevScript>(dev, d => d.goalSound = new AudioClip());
        Assert.True(panel.activeSelf); Assert.Equal("forest_01", name.text);
        Frames(); Enter(hatch.transform, Goo("G1").transform); Frames();
        // One goo reaching the goal sets the count text to 1 and plays the goal sound once.
        Assert.Equal("1", count.text); Assert.Equal(1, dev.GetComponent<AudioSource>().playCount);
        ds.PassLevel(); Assert.True(DataStorage.IsLevelPassed("forest_01"));
        var dev2 = Make("Dev2", null, typeof(AudioSource)); Make("SidePanel", dev2.transform);   // panel active from the start
        On<Text>("LevelName", dev2.transform); var count2 = On<Text>("GoalCount", dev2.transform);
        // A second DevScript created later also shows 1, so the goal count is not held per
        // overlay.
        Add<DevScript>(dev2, d => d.goalSound = new AudioClip()); Frames(); Assert.Equal("1", count2.text);

        var dialog = Make("DevDialog"); dialog.SetActive(false);
        var close = On<AndroidButtonListener>("Close"); close.enabled = false;
        var ctr = Add<DevModeButtonCounter>(Make("Logo"), c => { c.devModeDialog = dialog; c.closeButton = close; });
        // Ten presses leave the dialog closed. The eleventh press opens it and enables its close
        // listener.
        for (int i = 0; i < 10; i++) ctr.AddCount();
        Frames(); Assert.False(dialog.activeSelf);
        ctr.AddCount(); Frames(); Assert.True(dialog.activeSelf && close.enabled);

        On<DisableDevMode>("Off"); Frames();
        // After DisableDevMode has run for a frame, re-enabling the overlay leaves the side panel
        // hidden. NextLevel then goes to forest_02.
        dev.SetActive(false); dev.SetActive(true); Assert.False(panel.activeSelf);
        ds.NextLevel(); Frames(); Assert.Equal("forest_02", Scene);
    }

    // Credits scroll and close; the gallery exit fades, zooms a picture out, then closes.
    [Fact]
    public void CreditsAndGallery()
    {
        var back = On<AndroidButtonListener>("MenuBack");
        // The prefab is tagged Credits so that its clone can be found with FindWithTag.
        var cred = Make("Credits"); cred.tag = "Credits"; cred.AddComponent<CloseCredits>();
        Make("ExitButton", cred.transform, typeof(AndroidButtonListener));
        var txt = new GameObject("Text", typeof(RectTransform)); txt.transform.SetParent(cred.transform, false);
        Add<ScrollCredits>(txt, s => s.scrollSpeed = 60); Engine.AsPrefab(cred);
        Add<CreateCredits>(Make("CreditsButton"), c => { c.creditsPrefab = cred.transform; c.closeButton = back; }).ShowCredits();
        Frames(); var credits = GameObject.FindWithTag("Credits");
        Assert.Same(back, credits.transform.Find("ExitButton").GetComponent<AndroidButtonListener>().parent);
        var rt = (RectTransform)credits.transform.Find("Text"); Run(1);
        // At a scroll speed of 60, one second moves the text about 60 units up, checked within 58
        // to 62.
        Assert.InRange(rt.anchoredPosition.y, 58, 62);
        // While the mouse button is held, the text does not move over three more frames.
        Input.SetMouseButton(0, true); Frames(); float y = rt.anchoredPosition.y; Frames(3);
        Assert.Equal(y, rt.anchoredPosition.y); credits.GetComponent<CloseCredits>().DestroyCredits(); Frames();
        // Unity's equality treats a destroyed object as null, so this passes once DestroyCredits
        // has taken effect.
        Assert.True(credits == null);

        var gal = Make("Gallery");
        var exitGo = Make("Exit button", gal.transform, typeof(AndroidButtonListener), typeof(Animator));
        Add<ExitButtonController>(exitGo, e => e.gallery = gal); Engine.AsPrefab(gal);
        Add<CreateGallery>(Make("GalleryButton"), c => { c.galleryPrefab = gal.transform; c.closeButton = back; }).ShowGallery();
        Frames(); var exit = GameObject.Find("Gallery(Clone)/Exit button");
        var ebc = exit.GetComponent<ExitButtonController>(); var fade = exit.GetComponent<Animator>();
        // After SetButtonVisible, the button is still fading in at 2.9 s. By 3.1 s it has switched
        // to fading out.
        ebc.SetButtonVisible(); Run(2.9f);
        Assert.True(fade.GetBool("fadeIn") && !fade.GetBool("fadeOut")); Run(0.2f);
        Assert.True(fade.GetBool("fadeOut") && !fade.GetBool("fadeIn"));

        var img = Add<ImageButtonController>(new GameObject("Img", typeof(RectTransform), typeof(Animator)),
            i => i.backgroundFilter = new GameObject("Filter", typeof(RectTransform), typeof(Animator)));
        // With a picture set as the zoomed item, the first tap sets zoom on that picture and keeps
        // the gallery. The second tap removes the gallery.
        Frames(); ebc.SetZoomedItem(img); ebc.OnButtonTap(); Frames();
        Assert.True(img.GetComponent<Animator>().GetBool("zoom")); Assert.NotNull(GameObject.Find("Gallery(Clone)"));
        ebc.OnButtonTap(); Frames(); Assert.Null(GameObject.Find("Gallery(Clone)"));
    }

    // Clips in order, clicks, a wait ends with its clip; the arrow fades to forest_01.
    [Fact]
    public void CutsceneToForest01()
    {
        Engine.AddScene("forest_00"); Engine.AddScene("forest_01"); Engine.OpenScene("forest_00");
        var side = Make("SideMenu", MainCamera().transform); var sfx = On<AudioSource>("OptionsSFX");
        var arrow = On<SpriteRenderer>("Arrow");
        var cs = Add<CutsceneScript>(Make("Cutscene", null, typeof(AudioSource), typeof(Animation)), c =>
        { c.clipsInOrder = new[] { Clip("c0"), Clip("c1"), Clip("c2"), Clip("c3") }; c.arrowSprite = arrow; c.pressedColor = Color.red; });
        Frames(); var anim = cs.GetComponent<Animation>(); var aud = cs.GetComponent<AudioSource>();
        // Playback starts with c0 and the side menu hidden. Two clicks double both the clip speed
        // and the audio pitch.
        Assert.Equal("c0", anim.lastPlayed); Assert.False(side.activeSelf); Click(cs); Click(cs);
        Assert.True(anim["c0"].speed == 2 && aud.pitch == 2); cs.AnimationEndOnClick(); Frames(3);
        // After c0 has ended, it stays the last clip until a click starts c1, which also resets
        // the pitch to 1.
        Assert.Equal("c0", anim.lastPlayed); Click(cs); Frames();
        Assert.Equal("c1", anim.lastPlayed); Assert.Equal(1, aud.pitch);
        // SmallArrowPressed after a clip has ended starts c2 straight away, and a click during c2
        // does not move past it.
        cs.AnimationEndOnClick(); cs.SmallArrowPressed(); Assert.Equal("c2", anim.lastPlayed);
        Click(cs); Frames(2); Assert.Equal("c2", anim.lastPlayed);

        // ArrowPressed colours the arrow, plays the options sound once and saves forest_01 as the
        // last forest level. The fade is halfway at 0.25 s, the scene changes by 0.55 s, and
        // AutoFade outlasts the load but is gone by 1.15 s.
        Engine.Send(cs.gameObject, "ArrowPressed");
        Assert.Equal(Color.red, arrow.color); Assert.Equal(1, sfx.playCount);
        Assert.Equal("forest_01", PlayerPrefs.GetString("last_forest_level")); Run(0.25f);
        Assert.InRange(GameObject.Find("AutoFade").GetComponent<AutoFade>().color.a, 0.3f, 0.7f);
        Assert.Equal("forest_00", Scene); Run(0.3f);
        Assert.Equal("forest_01", Scene); Assert.NotNull(GameObject.Find("AutoFade")); Run(0.6f);
        Assert.Null(GameObject.Find("AutoFade"));
    }

    // Each PlayNext lerps a pane (SimpleLerp), then plays its clip; past the last, forward shows.
    [Fact]
    public void LegacyChainPanes()
    {
        var fwd = Make("Forward"); fwd.SetActive(false); var frames = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            var f = frames[i] = Make("Frame" + i, null, typeof(SpriteRenderer));
            var target = Make("T" + i).transform; target.position = new Vector3(i + 1, 0, 0);
            // Frame i moves to x=i+1 over 0.5 s and can fade itself out.
            Add<SimpleLerp>(f, s => { s.target = target; s.duration = 0.5f; });
            Add<MassFadeScript>(f, m => m.objectsToFade = new[] { f });
        }
        var chain = Make("Chain", null, typeof(Animation), typeof(BoxCollider2D));
        var anim = chain.GetComponent<Animation>();
        anim.AddClip(Clip("pane1"), "pane1"); anim.AddClip(Clip("pane2"), "pane2");
        // With lerpWaitTime set to 0.6, nothing plays at first. After 0.7 s, frame 0 has reached
        // x=1 and pane1 is playing.
        var lc = Add<LegacyAnimationChainingScript>(chain, l => { l.forwardButton = fwd; l.frames = frames; l.useFade = true; l.lerpWaitTime = 0.6f; });
        Frames(); Assert.Null(anim.lastPlayed); Run(0.7f);
        Assert.True(Near(new Vector3(1, 0, 0), frames[0].transform.position)); Assert.Equal("pane1", anim.lastPlayed);
        // PlayNext moves frame 1 to x=2, plays pane2 and fades frame 0 almost fully out.
        lc.PlayNext(); Run(0.9f);
        Assert.True(Near(new Vector3(2, 0, 0), frames[1].transform.position)); Assert.Equal("pane2", anim.lastPlayed);
        // A PlayNext past the last frame shows the forward button and disables the collider so no
        // further taps arrive.
        Assert.True(frames[0].GetComponent<SpriteRenderer>().color.a < 0.1f); lc.PlayNext();
        Assert.True(fwd.activeSelf); Assert.False(chain.GetComponent<BoxCollider2D>().enabled);
    }

    // A video plays, then loads the next scene; Zalrorio's logo follows the language; a key skips.
    [Fact]
    public void Videos()
    {
        Engine.AddScene("ui_menu"); Engine.AddScene("ui_splash");
        // Builds a camera and a player with a two-second clip.
        VideoPlayer Video()
        {
            MainCamera();
            var v = Make("Video", null, typeof(VideoPlayer), typeof(AudioSource)).GetComponent<VideoPlayer>();
            v.clip = Engine.WithLength(new VideoClip(), 2);
            return v;
        }
        var vp = Video(); vp.gameObject.AddComponent<PlayVideoScript>(); Frames(2);
        // The video plays and, once its two seconds are over, loads ui_menu.
        Assert.True(vp.isPlaying); Run(2.1f); Assert.Equal("ui_menu", Scene);

        var pikku = new VideoClip(); var buu = new VideoClip();
        foreach (string lang in new[] { "fi", "sv" })
        {
            PlayerPrefs.SetString("language", lang);
            vp = Video();
            Add<PlayZalrorioVideoScript>(vp.gameObject, p => { p.pikkuKakkonenLogo = pikku; p.buuKlubben = buu; });
            Frames();
            // For sv the player gets the buu clip, and for fi the pikku clip.
            Assert.Same(lang == "sv" ? buu : pikku, vp.clip);
        }
        // Any key, here A, skips to ui_splash.
        Input.SetKey(KeyCode.A, true); Frames(3); Assert.Equal("ui_splash", Scene);
    }

    // Keys open chests (faded, random reward colour) once each; then forward and more keys show.
    [Fact]
    public void RewardChests()
    {
        MainCamera(); var root = Make("Rewards", null, typeof(Canvas));
        var text = On<Text>("Keys", root.transform);
        var fwd = Make("Forward"); var more = Make("MoreKeys"); fwd.SetActive(false); more.SetActive(false);
        var chests = Make("Chests", root.transform); var list = new RewardChestScript[4];
        for (int i = 0; i < 4; i++)
        {
            var c = Make("Chest" + i, chests.transform, typeof(Image), typeof(FaderScript));
            Make("Reward", c.transform, typeof(Image));
            list[i] = c.AddComponent<RewardChestScript>();
        }
        var rp = Add<RewardParentScript>(root, r => { r.keyCountText = text; r.forwardButton = fwd; r.addKeysButton = more; });
        // The player starts with three keys, shown as 3 x.
        Frames(); Assert.Equal("3 x", text.text);
        // Opening the same chest twice costs only one key.
        list[0].TryOpen(); list[0].TryOpen(); Assert.Equal("2 x", text.text); Assert.False(fwd.activeSelf);
        list[1].TryOpen(); list[2].TryOpen(); list[3].TryOpen();
        // Four chests but only three keys, so chest 3 stays closed. At zero keys both the forward
        // and more-keys buttons appear.
        Assert.Equal("0 x", text.text); Assert.True(fwd.activeSelf && more.activeSelf); Run(1.1f);
        // After 1.1 s an opened chest has faded fully out, and its reward is tinted away from
        // white.
        Assert.Equal(0, list[0].GetComponent<Image>().color.a);
        Assert.NotEqual(Color.white, list[0].transform.Find("Reward").GetComponent<Image>().color);
        // AddKeys takes the count from 0 to 3. Chest 3 then opens, leaving 2 x.
        Assert.Equal(1, list[3].GetComponent<Image>().color.a); rp.AddKeys(); list[3].TryOpen();
        Assert.Equal("2 x", text.text);
    }
}
