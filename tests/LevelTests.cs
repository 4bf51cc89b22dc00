/*
 * Tests level objects: hazards, destructibles and timers, trigger zones, waves with locked doors,
 * a pressure plate, the shop, and the end-of-level grading. Each test builds its objects inside
 * Host.Load, advances with Host.Run, Host.Frame, Host.Key or Walk, and then asserts on activity,
 * destruction, animator states, UI text and PlayerPrefs. Door-like objects share the DoorAnimator
 * controller. Where an animator state is asserted, the state names it defines (Closed, Open,
 * Close) are the ones checked.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    [Fact]
    public void J19_Hazards()
    {
        PlayerManager player = null;
        EnemyManager barrel = null, enemy = null;
        Host.Load(() =>
        {
            Level.Floor();
            player = Level.Player(Level.Obj("Player", null, new Vector3(0, 1, 0)));
            var barrelObject = Level.Obj("Barrel", null, new Vector3(3, 0, 0));
            // The barrel is built as an enemy with 10 hp, so the 10 damage below destroys it
            // exactly.
            barrel = Level.Enemy(barrelObject, 10, "Untagged");
            barrelObject.Add<EsplosiveBarrel>(("manager", barrel), ("explosionPrefab", Level.Effect("Explosion")));
            enemy = Level.Enemy(Level.Obj("Enemy", null, new Vector3(20, 0, 0)));
            var grinder = Level.Zone("Grinder", new Vector3(20, 1, 0), 3);
            grinder.Add<Grinder>();
        });
        Host.Run(0.1f);

        barrel.TakeDamage(barrel.transform.position, 10, new List<string>(), 0);
        Host.Frame();
        // The explosion hurts the player, at x 0, in the first frame. The barrel object is removed
        // one frame later.
        Assert.Equal(60, player.hp);
        Host.Frame();
        Assert.True(barrel == null);
        // The enemy at x 20 stands inside the grinder zone (size 3) from the start, and its kill
        // writes "Minced" into the score text.
        Assert.True(enemy.killed);
        Assert.Contains("Minced", player.Get<Text>("scoreText").text);

        // Moving the player into the grinder takes its hp to 0 within 0.1.
        player.transform.position = new Vector3(20, 1, 0);
        Host.Run(0.1f);
        Assert.Equal(0, player.hp);
    }

    [Fact]
    public void J20_DestructiblesAndTimers()
    {
        AudioSource crash = null, done = null, playing = null;
        GameObject wall = null, crate = null, timed = null, hidden = null, breakable = null;
        Target target = null;
        DestroyOnSoundEnd cleaner = null;
        Host.Load(() =>
        {
            Level.Floor();
            crash = Level.Sound(Level.Obj("Sounds"), "Crash");
            wall = Level.Obj("Wall");
            wall.Add<DestructibleEnvironement>(("destroySound", crash));
            target = Level.Obj("Target").Add<Target>();
            crate = Level.Obj("Crate", null, new Vector3(5, 3, 0));
            crate.Add<BoxCollider>();
            crate.Add<Rigidbody>();
            crate.Add<DestructOnImpact>();
            timed = Level.Obj("Timed");
            timed.Add<SelfDestruct>(("destroyDelay", 1f));
            hidden = Level.Obj("Hidden");
            // deactivateGameobjectsAtStart hides "hidden" at once. destroyAfter 2 shows it again:
            // it is still hidden at about 1.1 and active at about 2.1.
            Level.Obj("Reveal").Add<ActivateOnDestroy>(("destroyAfter", 2f), ("toActivate", new[] { hidden }), ("deactivateGameobjectsAtStart", true));
            var speaker = Level.Obj("Speaker");
            done = speaker.Add<AudioSource>();
            playing = Level.Sound(speaker, "Long", 10);
            // "done" never plays and "playing" has been started, so after one frame only "done" is
            // destroyed and the list keeps a single source.
            cleaner = speaker.Add<DestroyOnSoundEnd>(("sources", new[] { done, playing }));
            breakable = Level.Obj("Breakable");
            breakable.Add<Breakble>(("woodPart", Level.Effect("Wood")));
        });
        playing.Play();
        Host.Frame();
        Assert.False(hidden.activeSelf);
        Assert.True(done == null);
        Assert.Single(cleaner.Get<List<AudioSource>>("sources"));

        Object.Destroy(wall);
        // 20 damage leaves the target alive. The further 30 removes it within 1.05.
        target.takeDamage(20);
        Host.Frame();
        Assert.True(crash.isPlaying);
        Assert.True(target != null);
        target.takeDamage(30);
        Host.Run(1.05f);
        Assert.True(target == null);
        // The crate starts at height 3 with a rigidbody. It falls, hits the floor and is gone
        // within 1.05.
        Assert.True(crate == null);
        // destroyDelay 1 has passed by 1.05.
        Assert.True(timed == null);
        Assert.False(hidden.activeSelf);
        Host.Run(1);
        Assert.True(hidden.activeSelf);
        // Nothing hits the breakable, and the long sound is still playing, so both objects
        // survive.
        Assert.True(breakable != null);
        Assert.True(playing != null);
    }

    [Fact]
    public void J22_TriggerZones()
    {
        PlayerManager player = null;
        GameObject shown = null, hidden = null, doomed = null;
        Text status = null, mark = null;
        Host.Load(() =>
        {
            Level.Floor();
            player = Level.Player(Level.Obj("Player", null, new Vector3(0, 1, 0)));
            shown = Level.Obj("Shown");
            shown.SetActive(false);
            hidden = Level.Obj("Hidden");
            doomed = Level.Obj("Doomed");
            status = Level.Label(null, "Text");
            // All four zones share the same spot at z 5, so one walk in and one walk out drives
            // every component at once.
            Level.Zone("Activate", new Vector3(0, 1, 5)).Add<ActivateOnTrigger>(("toActivate", new[] { shown }), ("toDestroy", new[] { doomed }), ("deactivateOnLeave", true));
            Level.Zone("Deactivate", new Vector3(0, 1, 5)).Add<DeactivateOnTrigger>(("toDeactivate", new[] { hidden }), ("reactivateOnLeave", true));
            Level.Zone("Check", new Vector3(0, 1, 5)).Add<InCheck>();
            var find = Level.Zone("Find", new Vector3(0, 1, 5));
            mark = Level.Label(Level.Obj("ExCanvas", find), "ExclamationText");
            mark.enabled = false;
            find.Add<EnemyFind>();
            find.Add<EnemyDetection>();
        });
        Host.Run(0.1f);
        // The status label stays empty until the player first enters the Check zone.
        Assert.Equal("", status.text);

        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Host.Key(KeyCode.W, false);
        Host.Run(0.1f);
        // Holding W for 0.5 brings the player to z 4 to 6, inside the zones.
        Assert.InRange(player.transform.position.z, 4, 6);
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        // The doomed object is destroyed on entry and stays gone after leaving.
        Assert.True(doomed == null);
        Assert.Equal("IN", status.text);
        // Inside the Check zone the label reads IN in red. Leaving sets it to OUT.
        Assert.Equal(Color.red, status.color);
        Assert.True(mark.enabled);

        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Host.Key(KeyCode.W, false);
        Host.Run(0.1f);
        // Leaving undoes the entry changes: deactivateOnLeave hides "shown" and reactivateOnLeave
        // shows "hidden" again.
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.Equal("OUT", status.text);
        Assert.False(mark.enabled);
    }

    /// <summary>
    /// A door controller that starts in Closed, has Open and Close states of 0.5 each, and moves
    /// from Close back to Closed. It is reused for doors, the gate, the hatch and the shop panel.
    /// </summary>
    static Animator DoorAnimator(GameObject go) => go.Add<Animator>(("runtimeAnimatorController",
        new AnimatorController("Closed").State("Open", 0.5f, true).State("Close", 0.5f, next: "Closed")));

    [Fact]
    public void J21_WavesAndLockedDoors()
    {
        Arena(0);
        EnemyManager[] enemies = null;
        Wave first = null, second = null;
        WaveManager waves = null;
        Animator door = null, gate = null, hatch = null;
        GameObject sprite = null, crate = null;
        Host.Load(() =>
        {
            // Enemies at z 20, 22 and 24. The first wave takes the first two and the second wave
            // the last one.
            enemies = new[] { 20, 22, 24 }.Select(z => Level.Enemy(Level.Obj("Enemy", null, new Vector3(0, 0, z)))).ToArray();
            first = Level.Obj("Wave0").Add<Wave>(("enemiesOfTheWave", enemies.Take(2)), ("spawnParticle", Level.Effect("Spawn")));
            second = Level.Obj("Wave1").Add<Wave>(("enemiesOfTheWave", enemies.Skip(2)), ("spawnParticle", Level.Effect("Spawn")));
            waves = Level.Zone("WaveTrigger", new Vector3(0, 1, 4)).Add<WaveManager>(("waves", new[] { first, second }));
            var doorObject = Level.Zone("Door", new Vector3(0, 1, -4));
            sprite = Level.Obj("Lock1", doorObject);
            sprite.Add<SpriteRenderer>();
            Level.Obj("Lock2", doorObject).Add<SpriteRenderer>();
            door = DoorAnimator(doorObject);
            doorObject.Add<AutoDoor>(("anim", door), ("managers", new[] { waves }), ("killLock", true), ("killLockSprite1", sprite),
                ("killLockSprite2", doorObject.transform.Find("Lock2").gameObject));
            gate = DoorAnimator(Level.Obj("Gate"));
            gate.gameObject.Add<OpenWhenAllAreKilled>(("anim", gate), ("managers", new[] { waves }));
            crate = Level.Obj("Crate");
            hatch = DoorAnimator(Level.Obj("Hatch"));
            hatch.gameObject.Add<OpenDoorWhenAllEntitiesDestroyed>(("anim", hatch), ("managers", new[] { crate }));
        });
        Host.Frame();
        // After one frame, every wave enemy and the first wave object are inactive, and the kill
        // lock sprite is shown.
        Assert.All(enemies, e => Assert.False(e.gameObject.activeInHierarchy));
        Assert.False(first.gameObject.activeSelf);
        Assert.True(sprite.GetComponent<SpriteRenderer>().enabled);

        // Walking into the wave trigger at z 4 starts the first wave only.
        Walk(KeyCode.W, 0.35f);
        Host.Run(0.2f);
        Assert.True(first.gameObject.activeSelf);
        Assert.True(enemies[0].gameObject.activeInHierarchy);
        Assert.True(enemies[1].gameObject.activeInHierarchy);
        Assert.False(enemies[2].gameObject.activeInHierarchy);

        foreach (var e in enemies.Take(2)) e.TakeDamage(e.transform.position, 100, new List<string>(), 0);
        Host.Run(0.3f);
        Assert.False(first.gameObject.activeSelf);
        // Killing both first-wave enemies deactivates that wave and brings in the third enemy.
        Assert.True(enemies[2].gameObject.activeInHierarchy);
        Walk(KeyCode.S, 0.8f);
        // killLock keeps the door at z -4 shut while enemies of the wave manager remain.
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
        Walk(KeyCode.W, 0.8f);

        enemies[2].TakeDamage(Vector3.zero, 100, new List<string>(), 0);
        Host.Run(0.1f);
        // Once the last enemy dies, the wave manager is destroyed, the lock sprites are hidden and
        // the gate opens. The hatch waits on the crate instead.
        Assert.True(waves == null);
        Assert.False(sprite.GetComponent<SpriteRenderer>().enabled);
        Assert.True(gate.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Assert.True(hatch.GetCurrentAnimatorStateInfo(0).IsName("Closed"));
        Walk(KeyCode.S, 0.8f);
        // The unlocked door opens only when the player comes near it, and it leaves Open when the
        // player walks away again.
        Assert.True(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));
        Walk(KeyCode.W, 0.8f);
        Assert.False(door.GetCurrentAnimatorStateInfo(0).IsName("Open"));

        Object.Destroy(crate);
        Host.Run(0.1f);
        // Destroying the one watched entity opens the hatch.
        Assert.True(hatch.GetCurrentAnimatorStateInfo(0).IsName("Open"));
    }

    [Fact]
    public void J23_PressurePlateDoor()
    {
        Animator plate = null, doorAnim = null;
        Door door = null;
        GameObject box = null;
        Host.Load(() =>
        {
            // The door controller's single Closed state has a length of 0.5.
            doorAnim = Level.Obj("Door").Add<Animator>(("runtimeAnimatorController", new AnimatorController("Closed", 0.5f)));
            door = doorAnim.gameObject.Add<Door>(("anim", doorAnim));
            plate = Level.Obj("Plate").Add<Animator>();
            plate.gameObject.Add<PressurePlate>(("toOpen", door), ("anim", plate));
            box = Level.Obj("Box", null, new Vector3(0, 0.5f, 0));
            box.tag = "Boite";
            // The Boite-tagged box rests on the plate from the first frame.
            box.Add<BoxCollider>(("size", Vector3.one * 0.5f));
        });
        Host.Frame();
        Assert.True(plate.GetBool("Down"));
        Assert.True(door.opening);
        // The door is opening on the first frame, but Found is set only after 0.5 has run.
        Assert.False(doorAnim.GetBool("Found"));
        Host.Run(0.5f);
        Assert.True(doorAnim.GetBool("Found"));

        // Untagging the box releases the plate within 0.05 and clears Found.
        box.tag = "Untagged";
        Host.Run(0.05f);
        Assert.False(plate.GetBool("Down"));
        Assert.False(doorAnim.GetBool("Found"));
    }

    [Fact]
    public void J27_ShopAndGuns()
    {
        // The 500 points set here fund the 300 shotgun but not the 1000 rail.
        PlayerPrefs.SetFloat("Points", 500);
        var gunHolder = Host.Prefab("Guns");
        var shotgun = Level.Weapon(gunHolder, 0).gameObject;
        GameObject prompt = null, pedestal = null;
        AudioSource music = null;
        ShopBuyPanel panel = null;
        GunInfo cheap = null, dear = null;
        Text money = null;
        Host.Load(() =>
        {
            Level.Floor();
            // Both slots start at -1, and the shotgun prefab is the only entry in the gun list.
            Player = Level.Player(Level.Obj("Player", null, new Vector3(0, 1, 0)), new[] { -1, -1 }, new List<GameObject> { shotgun });
            var ui = Level.Obj("ShopUI");
            GameObject Button(string name) { var b = Level.Obj(name, ui); b.SetActive(false); return b; }
            panel = ui.Add<ShopBuyPanel>(("text", Level.Label(ui, "Text")), ("anim", DoorAnimator(ui)), ("nameText", Level.Label(ui, "Name")),
                ("image", Level.Bar(ui, "Image")), ("buttonSlot1", Button("Slot1")), ("buttonSlot2", Button("Slot2")), ("buyButton", Button("Buy")));
            cheap = Level.Obj("ShotgunInfo", ui).Add<GunInfo>(("costDisplay", Level.Label(ui, "Cost1")), ("description", "Twelve pellets"),
                ("name", "Shotgun"), ("cost", 300), ("gunPrefab", shotgun));
            dear = Level.Obj("RailInfo", ui).Add<GunInfo>(("costDisplay", Level.Label(ui, "Cost2")), ("description", "A rail"), ("name", "Rail"), ("cost", 1000));
            money = Level.Label(ui, "Money");
            money.gameObject.Add<MoneyPanel>(("text", money));
            var shop = Level.Obj("Shop", null, new Vector3(0, 1, 2.5f));
            prompt = Level.Obj("Prompt", shop);
            music = Level.Sound(shop, "ShopMusic", 30);
            shop.Add<OpenShop>(("anim", shop.Add<Animator>()), ("textOpen", prompt), ("shopMusic", music), ("shopBuyPanel", panel));
            var zone = Level.Zone("Pedestal", new Vector3(0, 1, -5));
            pedestal = Level.Obj("Stand", zone);
            zone.Add<givePlayerGuns>(("pedestal", pedestal), ("gunTogive", shotgun), ("gun", Level.Obj("ShownGun", zone)));
        });
        Host.Run(0.1f);
        Assert.True(music.isPlaying);
        // The player starts 2.5 from the shop, close enough for the music and the prompt.
        Assert.True(prompt.activeSelf);
        Host.Key(KeyCode.F);
        Host.Run(0.1f);
        Host.Key(KeyCode.F, false);
        // Opening the shop with F stops time and frees the cursor.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(panel.Get<Animator>("anim").GetCurrentAnimatorStateInfo(0).IsName("Open"));

        panel.OpenWeaponPanel(cheap);
        Assert.Equal("Shotgun", panel.Get<Text>("nameText").text);
        Assert.Equal("Twelve pellets", panel.Get<Text>("text").text);
        Assert.True(panel.Get<GameObject>("buyButton").activeSelf);
        panel.BuyGun();
        Host.Run(0.05f);
        // 500 - 300 leaves 200, and the money panel shows it as "200 P".
        Assert.Equal(200, PlayerPrefs.GetFloat("Points"));
        Assert.True(cheap.bought);
        Assert.True(panel.Get<GameObject>("buttonSlot1").activeSelf);
        Assert.False(panel.Get<GameObject>("buyButton").activeSelf);
        Assert.Equal("200 P", money.text);
        panel.EquipGun(1);
        panel.OpenWeaponPanel(dear);
        panel.BuyGun();
        Host.Frame();
        Assert.Equal(200, PlayerPrefs.GetFloat("Points"));
        // The rail costs more than the 200 left, so the purchase is refused and the points stay
        // unchanged.
        Assert.False(dear.bought);
        Assert.Equal("Gun2", Player.guns[1].name);
        // Equipping into slot 1 creates Gun2 with ID 0, the shotgun's index in the Guns prefab.
        Assert.Equal(0, Player.guns[1].GetComponent<Gun>().ID);

        // Time must resume before walking, or the player would not move.
        panel.ResumeTime();
        Walk(KeyCode.S, 0.6f);
        // Walking back to the pedestal at z -5 gives the shotgun into slot 0 and removes the
        // stand.
        Assert.Equal(0, Player.guns[0].GetComponent<Gun>().ID);
        Assert.True(pedestal == null);
    }

    [Fact]
    public void J24_EndOfLevel()
    {
        var player = Level.Start();
        player.currentScore = 30;
        player.killNumber = 1;
        var screen = Object.FindObjectOfType<EndLevelScreen>();
        // Level.Start builds the whole level. Holding W for 3.2 reaches the end area with score 30
        // and one kill.
        Walk(KeyCode.W, 3.2f);
        Assert.True(screen.Get<Animator>("animator").GetCurrentAnimatorStateInfo(0).IsName("EndScreen"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("B", screen.Get<Text>("styleNote").text);
        Assert.Equal("S", screen.Get<Text>("timeNote").text);
        Assert.Equal("S", screen.Get<Text>("killNote").text);
        // These grades earn 570, which is written both to Points and to TotalPoints.
        Assert.Equal("Total : +570", screen.Get<Text>("moneyGained").text);
        Assert.Equal(570, PlayerPrefs.GetFloat("Points"));
        Assert.Equal(570, PlayerPrefs.GetFloat("TotalPoints"));
        Assert.Contains("\"currentCheckPoint\": 0", System.IO.File.ReadAllText(Application.dataPath + "/playerSave.txt"));
        // The end area is removed once it has fired.
        Assert.Empty(All<EndOfLevelArea>());

        screen.Set("styleFillAmount", 50f);
        Host.Frame();
        // With styleFillAmount forced to 50, the next frame shows a style value of 15 for the
        // score of 30.
        Assert.Equal("15", screen.Get<Text>("styleText").text);
        Assert.Equal("1", screen.Get<Text>("killText").text);
        Assert.Equal(player.totalLevelTime.ToString(), screen.Get<Text>("timeText").text);
    }

    [Fact]
    public void EndScreen_GradesAnEmptyRunAndASlowOne()
    {
        var player = Level.Start();
        Host.Frame();
        player.totalLevelTime = 200;
        var screen = Object.FindObjectOfType<EndLevelScreen>();
        // A run with no score and no kills grades P in both. A level time of 200 grades C and
        // earns +300.
        screen.AddMoney();
        Assert.Equal("P", screen.Get<Text>("styleNote").text);
        Assert.Equal("C", screen.Get<Text>("timeNote").text);
        Assert.Equal("P", screen.Get<Text>("killNote").text);
        Assert.Equal("Total : +300", screen.Get<Text>("moneyGained").text);
        player.totalLevelTime = 400;
        screen.AddMoney();
        Assert.Equal("E", screen.Get<Text>("timeNote").text);
        // At 400 the time grade falls to E and the money to +100, so the 200 extra seconds cost
        // 200.
        Assert.Equal("Total : +100", screen.Get<Text>("moneyGained").text);
    }
}
