/*
 * Drives the game's menu, pause, scene-change, intro, UI-input and small controller scripts
 * through the stubbed engine. Each test builds objects inside Host.Load or in scenes registered
 * with Host.AddScene, then steps time with Host.Frame or Host.Run and checks text, PlayerPrefs,
 * Time, Cursor and the active scene. SceneManager.LoadScene only queues a build index, which the
 * stub applies in EndOfFrame, so every load is followed by a frame before GetActiveScene is read.
 * Objects destroyed by a scene change compare equal to null, which the tests use to detect
 * reloads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void J28_SettingsAndMusic()
    {
        // Only MasterSound is stored. MusicSound is absent, so the asserts below expect the
        // scripts' fallback: "60" as text and 0.6 as the song volume.
        PlayerPrefs.SetFloat("MasterSound", 80);
        var mixer = new AudioMixer();
        Slider Slider() => Level.Obj("Slider").Add<Slider>(("maxValue", 100f));
        Text master = null, music = null;
        Slider masterSlider = null;
        AudioSource song = null;
        Host.Load(() =>
        {
            var menu = Level.Obj("Settings");
            masterSlider = Slider();
            master = Level.Label(menu, "Master"); music = Level.Label(menu, "Music");
            menu.Add<VolumeManager>(("master", masterSlider), ("music", Slider()), ("sensi", Slider()), ("fx", Slider()),
                ("masterText", master), ("musicText", music), ("fxText", Level.Label(menu, "Fx")), ("sensiText", Level.Label(menu, "Sensi")),
                ("masterMixer", mixer));
            song = Level.Sound(menu, "Music");
            menu.Add<MusicManager>(("audio", song));
        });
        Host.Frame();
        Assert.Equal("80", master.text);
        Assert.Equal("60", music.text);
        Assert.True(mixer.GetFloat("MasterVolume", out float volume));
        // The mixer level is the slider value minus 100. Here 80 gives -20, and later stored
        // values of 0 and 60 give -100 and -40.
        Assert.Equal(-20, volume);
        Assert.Equal(0.6f, song.volume, 3);

        // The default of 100 in the GetFloat below tells a stored 0 apart from a missing key, so
        // it proves the slider change was saved.
        masterSlider.value = 0;
        Host.Frame();
        Assert.Equal("OFF", master.text);
        Assert.Equal(0, PlayerPrefs.GetFloat("MasterSound", 100));

        // A fresh mixer under VolumeUpdate takes its levels only from the stored prefs. Master 0
        // gives -100, and Music, never stored, falls back to 60, which gives -40.
        var other = new AudioMixer();
        Host.Load(() => Level.Obj("Mixer").Add<VolumeUpdate>(("masterMixer", other)));
        Host.Frame();
        other.GetFloat("MasterVolume", out volume);
        Assert.Equal(-100, volume);
        other.GetFloat("MusicVolume", out volume);
        Assert.Equal(-40, volume);
    }

    [Fact]
    public void J29_Pause()
    {
        var player = ScenePlayer();
        var screen = Level.Obj("PauseScreen");
        // The screen starts hidden, so the first Escape opens it and freezes time.
        screen.SetActive(false);
        PauseManager pause = null;
        Host.Load(() => pause = Level.Obj("Pause").Add<PauseManager>(("pauseScreen", screen), ("manager", player)));
        Host.Frame();

        Press(KeyCode.Escape);
        Assert.True(screen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Press(KeyCode.Escape);
        Assert.False(screen.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        // ResumeTime is called directly while paused. The test expects time restored to 1 and the
        // cursor hidden, as with a second Escape.
        Press(KeyCode.Escape);
        pause.ResumeTime();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Cursor.visible);

        // With hp at 0 the test expects Escape not to open the pause screen.
        player.hp = 0;
        screen.SetActive(false);
        Press(KeyCode.Escape);
        Assert.False(screen.activeSelf);
    }

    [Fact]
    public void J25_SceneChangesAndProgressWipe()
    {
        PlayerManager player = null;
        SceneChanger changer = null;
        Host.AddScene("Menu", () => { });
        Host.AddScene("Level1", () =>
        {
            Level.Floor();
            player = Level.Player(Level.Obj("Player", null, new Vector3(0, 1, 0)));
            changer = Level.Zone("Exit", new Vector3(0, 1, 5)).Add<SceneChanger>(("toload", 2), ("player", player));
        });
        Host.AddScene("Level2", () => { });
        // Run covers at least one frame end, so the queued scene is built before the next step.
        void Load(int index) { SceneManager.LoadScene(index); Host.Run(0.05f); }

        Load(1);
        player.currentScore = 50;
        // timeScale is forced to 0 to show that ChangeScene restores it at once. The score is
        // wiped immediately, but the scene switch waits for the next frame.
        Time.timeScale = 0;
        changer.ChangeScene(2);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, player.currentScore);
        Host.Frame();
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        // LoadNextScene from build index 1 is expected to land on 2.
        Load(1);
        changer.LoadNextScene();
        Host.Frame();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Load(1);
        changer.ChangeScene(0);
        Host.Frame();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Holding W for half a second carries the player from z=0 into the Exit zone at z=5, whose
        // SceneChanger has toload = 2.
        Load(1);
        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);

        // DeletePlayerPrefs is expected to wipe only progress. Points drops to 0 while the volume,
        // sensitivity and intro flag survive. MusicSound was never set, yet it reads 60 afterwards
        // with GetFloat's default of 0, so the wipe writes that default back. The save file is
        // emptied rather than deleted.
        PlayerPrefs.SetFloat("Points", 500);
        PlayerPrefs.SetFloat("MasterSound", 80);
        PlayerPrefs.SetFloat("FxSound", 55);
        PlayerPrefs.SetFloat("Mouse Sensi", 70);
        PlayerPrefs.SetInt("PlayedIntro", 1);
        System.IO.File.WriteAllText(Application.dataPath + "/playerSave.txt", "{}");
        changer.DeletePlayerPrefs();
        Assert.Equal(0, PlayerPrefs.GetFloat("Points"));
        Assert.Equal(80, PlayerPrefs.GetFloat("MasterSound"));
        Assert.Equal(60, PlayerPrefs.GetFloat("MusicSound"));
        Assert.Equal(55, PlayerPrefs.GetFloat("FxSound"));
        Assert.Equal(70, PlayerPrefs.GetFloat("Mouse Sensi"));
        Assert.Equal(1, PlayerPrefs.GetInt("PlayedIntro"));
        Assert.Equal("", System.IO.File.ReadAllText(Application.dataPath + "/playerSave.txt"));

        Cursor.lockState = CursorLockMode.None;
        changer.ResumeTime();
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Host.QuitRequested is the visible effect of Application.Quit in the stub.
        changer.EndApp();
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void J26_IntroAndTutorial()
    {
        GameObject menu = null, tutorial = null, calibration = null;
        Text typed = null, story = null;
        PlayerManager player = null;
        StopPlayerControl control = null;
        Host.AddScene("Menu", () =>
        {
            menu = Level.Obj("Menu");
            menu.SetActive(false);
            // Builds an inactive typing panel. sceneChanger is false on the calibration panel and
            // true on the story panel, so only the last panel loads the next scene when it
            // finishes.
            CalibrationScreenAnim Panel(string name, string sentence, bool load)
            {
                var panel = Level.Obj(name);
                panel.SetActive(false);
                return panel.Add<CalibrationScreenAnim>(("sentence", sentence), ("displayedText", Level.Label(panel, "Text")),
                    ("sound", Level.Sound(panel, "Type")), ("sceneChanger", load));
            }
            var first = Panel("Calibration", "Hello you <color=red>there</color>!", false);
            calibration = first.gameObject;
            typed = first.Get<Text>("displayedText");
            var second = Panel("Story", "<color=yellow>Go</color>!", true);
            story = second.Get<Text>("displayedText");
            Level.Obj("Intro").Add<IntroManager>(("normalMenu", menu), ("panels", new[] { calibration, second.gameObject }));
            tutorial = Level.Obj("Tutorial");
            Level.Obj("Buttons").Add<MenuButtons>(("tutoScreen", tutorial));
        });
        Host.AddScene("Level1", () =>
        {
            player = Level.Player(Level.Obj("Player"));
            control = Level.Obj("IntroControl").Add<StopPlayerControl>(("manager", player), ("controller", player.GetComponent<PlayerMovementController>()));
        });
        // On this first visit PlayedIntro is unset, so the intro is expected to freeze time, wipe
        // Points and show the calibration panel.
        PlayerPrefs.SetFloat("Points", 300);
        SceneManager.LoadScene(0);
        Host.Run(0.05f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, PlayerPrefs.GetFloat("Points"));
        Assert.True(calibration.activeSelf);
        // The text grows in timed steps, and a rich-text tag such as <color=red>there</color>
        // appears whole in one step, never as partial markup.
        Host.Run(0.55f);
        Assert.Equal("Hello you ", typed.text);
        Host.Run(1);
        Assert.Equal("Hello you <color=red>there</color>", typed.text);
        Host.Run(1);
        Assert.Equal("Hello you <color=red>there</color>!", typed.text);
        // After the sentence completes, the calibration panel is destroyed and the story panel
        // takes over.
        Host.Run(2.2f);
        Assert.True(calibration == null);
        Host.Run(1);
        Assert.Equal("<color=yellow>Go</color>", story.text);
        Host.Run(1);
        Assert.Equal("<color=yellow>Go</color>!", story.text);
        // The last panel loads Level1 and time runs again at scale 1.
        Host.Run(2);
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);

        // StopPlayer disables both the manager and the movement controller. RestartPlayer
        // re-enables them, with a frame allowed to pass, and the intro is then recorded as played.
        control.StopPlayer();
        Assert.False(player.enabled || player.GetComponent<PlayerMovementController>().enabled);
        control.RestartPlayer();
        Host.Frame();
        Assert.True(player.enabled && player.GetComponent<PlayerMovementController>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayedIntro"));

        // On a second visit, with PlayedIntro set, the menu is shown directly, no panels remain
        // and Points is left at 300.
        PlayerPrefs.SetFloat("Points", 300);
        SceneManager.LoadScene(0);
        Host.Run(0.05f);
        Assert.True(menu.activeSelf);
        Assert.Empty(All<CalibrationScreenAnim>());
        Assert.Equal(300, PlayerPrefs.GetFloat("Points"));
        // closeScreen hides the tutorial and records hasPlayedTuto = 1.
        Object.FindObjectOfType<MenuButtons>().closeScreen();
        Assert.False(tutorial.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("hasPlayedTuto"));
        // On this later entry to Level1, no StopPlayerControl is expected to remain.
        SceneManager.LoadScene(1);
        Host.Run(0.05f);
        Assert.Empty(All<StopPlayerControl>());
    }

    /// <summary>A UI image of the given size whose pivot the canvas puts at (x, y) on the screen.</summary>
    static Image Button(string name, float x, float y, float size = 100)
    {
        var image = Level.Obj(name).Add<Image>();
        image.rectTransform.sizeDelta = new Vector2(size, size);
        image.rectTransform.screenPosition = new Vector2(x, y);
        return image;
    }

    /// <summary>
    /// Counts every click the event system delivers to its object.
    /// </summary>
    class Clicks : MonoBehaviour, IPointerClickHandler
    {
        public int count;
        public void OnPointerClick(PointerEventData eventData) => count++;
    }

    /// <summary>
    /// Moves the simulated mouse first so the click is hit-tested at (x, y).
    /// </summary>
    static void ClickAt(float x, float y)
    {
        Host.MousePosition(x, y);
        Click(0);
    }

    [Fact]
    public void J30_MenuUtilities()
    {
        GameObject[] views = null;
        Text viewName = null;
        // MenuSceneLoader is expected to instantiate this prefab exactly once, found by its clone
        // name.
        var menuPrefab = Host.Prefab("MenuUI");
        Host.AddScene("Menu", () =>
        {
            var events = Level.Obj("EventSystem");
            events.Add<EventSystem>();
            events.Add<StandaloneInputModule>();
            var loader = Level.Obj("Loader").Add<SceneAndURLLoader>();
            Level.Obj("PauseMenu", loader.gameObject).Add<PauseManager>(("pauseScreen", Level.Obj("PauseScreen")));
            Button("Reset", 50, 50).gameObject.Add<LevelReset>();
            Button("Forced", 400, 400).gameObject.Add<ForcedReset>();
            Level.Obj("MenuLoader").Add<MenuSceneLoader>(("menuUI", menuPrefab));
            views = new[] { Level.Obj("Front"), Level.Obj("Side"), Level.Obj("Top") };
            viewName = Level.Label(null, "ViewName");
            Level.Obj("Switch").Add<CameraSwitch>(("objects", views), ("text", viewName));
        });
        Host.AddScene("Level1", () => { });
        SceneManager.LoadScene(0);
        Host.Frame();
        Assert.Single(All<Transform>(), t => t.name == "MenuUI(Clone)");
        Assert.Equal("Front", viewName.text);
        // views is reassigned whenever the Menu scene rebuilds, so views0 keeps the objects of
        // this first build for the checks below.
        var views0 = views;
        var cameras = Object.FindObjectOfType<CameraSwitch>();
        cameras.NextCamera();
        Assert.Equal("Side", viewName.text);
        // Each NextCamera shows the next view and hides the rest. Three calls wrap back to Front.
        Assert.Equal(new[] { false, true, false }, views0.Select(v => v.activeSelf));
        cameras.NextCamera();
        cameras.NextCamera();
        Assert.True(views0[0].activeSelf);

        var loader = Object.FindObjectOfType<SceneAndURLLoader>();
        loader.LoadURL("https://example.org/game");
        Assert.Contains("https://example.org/game", Host.OpenedURLs);
        // The click lands on the Reset image at (50, 50). LevelReset reloads the scene, so the old
        // loader is destroyed and compares equal to null.
        ClickAt(60, 40);
        Assert.True(loader == null);
        loader = Object.FindObjectOfType<SceneAndURLLoader>();
        // The ResetObject button is expected to trigger ForcedReset, which reloads the scene again
        // without a click.
        CrossPlatformInputManager.SetButtonDown("ResetObject");
        Host.Run(0.05f);
        CrossPlatformInputManager.SetButtonUp("ResetObject");
        Assert.True(loader == null);

        loader = Object.FindObjectOfType<SceneAndURLLoader>();
        // SceneLoad restores time and locks the cursor immediately, while the scene itself changes
        // only after the next frame.
        Time.timeScale = 0;
        loader.SceneLoad("Level1");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Host.Frame();
        Assert.Equal("Level1", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void J31_UiInput()
    {
        Clicks clicks = null;
        Host.Load(() =>
        {
            Level.Obj("Checker").Add<EventSystemChecker>();
            // Texture columns 0 to 4 are clear. A click left of the image's centre (x=160) is
            // expected to be masked out, and one right of it (x=240) to register.
            var texture = new Texture2D(10, 10);
            for (int x = 0; x < 5; x++)
                for (int y = 0; y < 10; y++) texture.SetPixel(x, y, Color.clear);
            texture.Apply();
            var image = Button("Masked", 200, 200);
            image.sprite = Sprite.Create(texture, new Rect(0, 0, 10, 10), new Vector2(0.5f, 0.5f));
            image.gameObject.Add<AlphaButtonClickMask>();
            clicks = image.gameObject.Add<Clicks>();
        });
        Host.Frame();
        var events = Object.FindObjectOfType<EventSystem>();
        // EventSystemChecker is expected to create the event system, with its standalone module
        // forced active.
        Assert.True(events.GetComponent<StandaloneInputModule>().forceModuleActive);
        ClickAt(160, 200);
        Assert.Equal(0, clicks.count);
        ClickAt(240, 200);
        Assert.Equal(1, clicks.count);

        // While the cursor is locked, the standalone module is expected to ignore clicks.
        Cursor.lockState = CursorLockMode.Locked;
        ClickAt(240, 200);
        Assert.Equal(1, clicks.count);
        Object.Destroy(events.GetComponent<StandaloneInputModule>());
        // A frame passes so the destroyed module is gone before the first-person module is added.
        // The first-person module still delivers clicks while the cursor stays locked.
        Host.Frame();
        events.gameObject.AddComponent<FirstPersonInputModule>();
        ClickAt(240, 200);
        Assert.Equal(2, clicks.count);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void J32_SimpleControllers()
    {
        Transform body = null, view = null, rotating = null, walker = null, swing = null, chaser = null;
        GameObject torch = null;
        Host.Load(() =>
        {
            body = Level.Obj("Body").transform;
            view = Level.Obj("Camera", body.gameObject).transform;
            view.tag = "MainCamera";
            view.gameObject.Add<Camera>();
            view.gameObject.Add<MouseLook>(("playerBody", body));
            rotating = Level.Obj("Rotating").transform;
            rotating.gameObject.Add<CameraRotate>();
            walker = Level.Obj("Walker").transform;
            walker.gameObject.Add<PlayerMove>();
            var target = Level.Obj("Target", null, new Vector3(7, 0, 0));
            Level.Obj("Follow").Add<FollowCamera>(("target", target.transform));
            swing = Level.Obj("Swing", null, new Vector3(0, 2, 0)).transform;
            swing.gameObject.Add<SwingObject>();
            torch = Level.Obj("Light");
            Level.Obj("Torch").Add<FlashLight>(("flashLight", torch));
            chaser = Level.Obj("Chaser").transform;
            chaser.gameObject.Add<NavMeshAgent>(("speed", 2f));
            chaser.gameObject.Add<Animator>();
            chaser.gameObject.Add<setTarget>(("target", target));
        });
        Host.Frame();
        // FollowCamera moves the MainCamera-tagged view to the target's x of 7 within one frame.
        Assert.Equal(7, view.position.x);
        Walk(KeyCode.W, 1);
        // Walking forward with W is expected to put the walker at z = 18, to the nearest unit.
        Assert.Equal(18, walker.position.z, 0);

        Host.MouseMove(30, 60);
        Host.Frame();
        // A single mouse move of (30, 60) sets the camera pitch to 270, which is -90 in the 0 to
        // 360 Euler range. It also sets the body yaw to 50 and the rotating object to (300, 30,
        // 0).
        Near(new Vector3(270, 0, 0), view.localEulerAngles, 0.1f);
        Assert.Equal(50, body.eulerAngles.y, 1);
        Near(new Vector3(300, 30, 0), rotating.localEulerAngles);
        // Each F press toggles the torch's light object.
        Press(KeyCode.F);
        Assert.False(torch.activeSelf);
        Press(KeyCode.F);
        Assert.True(torch.activeSelf);

        // Time is advanced until Time.time reaches 9. By then the swing is near x = 15, and the
        // chaser, at speed 2, has reached the target at (7, 0, 0) with its Animator's "moving" set
        // to 1.
        Host.Run(9 - Time.time);
        Assert.Equal(15, swing.position.x, 0);
        Near(new Vector3(7, 0, 0), chaser.position);
        Assert.Equal(1, chaser.GetComponent<Animator>().GetInteger("moving"));
    }
}
