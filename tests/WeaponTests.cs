/*
 * Drives play-mode scenarios for each player weapon through the Play base class and checks their
 * results on enemy hit points, player hp, score text, spawned shot objects, UI gauges and timing.
 * Each test first builds a level with Arena, sometimes passing a callback that adds or
 * reconfigures components on the gun before the scene starts. It then feeds mouse and key input
 * through Host and advances simulated time with Host.Frame or Host.Run. Assertions run between
 * time steps, so each Run duration marks a window in which a cooldown, lifetime or fade must have
 * started or finished.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests rely on Play for Arena, Click, Press, All, Near and the Enemy and Player references.
/// Unless a test sets its hp, the enemy starts at 50: the glass test ends with an unhit enemy at
/// exactly that value.
/// </summary>
public class WeaponTests : Play
{
    [Fact]
    public void J8_HitscanGun()
    {
        // Setting hp to 15 and reading 5 after one click means a body shot from this range deals
        // 10.
        Arena(10);
        Enemy.Set("hp", 15f);
        Click(0);
        Assert.Equal(5, Enemy.GetHp());
        var line = All<LineRendererShot>().Single().Get<LineRenderer>("line");
        Assert.Equal(2, line.positionCount);
        // The ray's end point stays short of the enemy's distance passed to Arena, between z 9.5
        // and 9.8.
        Assert.InRange(line.GetPosition(1).z, 9.5f, 9.8f);
        float width = line.startWidth;
        // After 0.5 s the beam is roughly half its starting width. It is gone by 1.1 s, so it
        // fades and then removes itself.
        Host.Run(0.5f);
        Assert.InRange(line.startWidth, 0.4f * width, 0.6f * width);
        Host.Run(0.6f);
        Assert.Empty(All<LineRendererShot>());

        // The plank sits in the line of fire at z 5. It must stop the ray entirely: no damage and
        // no beam object.
        Host.Load(() => Level.Obj("Plank", null, new Vector3(0, 1.8f, 5)).Add<BoxCollider>());
        Click(0);
        Assert.Equal(5, Enemy.GetHp());
        Assert.Empty(All<LineRendererShot>());
        Object.Destroy(GameObject.Find("Plank"));
        // The 0.3 s wait lets the fire cooldown expire after the blocked shot, so the next click
        // actually fires.
        Host.Run(0.3f);
        Click(0);
        Assert.True(Enemy.killed);
        Assert.Equal("Gun\n", Player.Get<Text>("scoreText").text);
        // A plain kill with no bonus lines in the score text is worth 20 points.
        Assert.Equal(20, Player.currentScore);
    }

    [Fact]
    public void J8_CloseHeadShotStacksDamageAndPoints()
    {
        // With enemyY 0 at 2.5 units, the shot lands close enough to count as both Critical and
        // HeadShot. The enemy drops from 50 to 20.
        Arena(2.5f, enemyY: 0);
        Click(0);
        Assert.Equal(20, Enemy.GetHp());
        Enemy.Set("hp", 5f);
        Host.Run(0.3f);
        Click(0);
        Assert.Equal("Gun\n +Critical\n +HeadShot\n", Player.Get<Text>("scoreText").text);
        // Each bonus line adds to the base kill value. Gun, Critical and HeadShot together give 80
        // against the plain kill's 20.
        Assert.Equal(80, Player.currentScore);
    }

    [Fact]
    public void J9_Shotgun()
    {
        // Shotgun setup: 12 pellets spawn on one click. Starting from 50, 12 pellets at maxDmg 2
        // give the 24 damage that leaves 26, so every pellet is expected to hit at 6 units.
        Arena(6, gun => gun.GetComponent<Gun>().Set("shotType", Gun.ShotType.SHOTGUN).Set("shellPrefab", Prefabs.Pellet()).Set("maxDmg", 2f));
        Host.MouseButton(0);
        Host.Frame();
        Host.MouseButton(0, false);
        var pellets = All<ShotgunShot>();
        Assert.Equal(12, pellets.Length);
        // Pellets spawn one unit from the camera, checked to two decimal places.
        Assert.All(pellets, p => Assert.Equal(1, Vector3.Distance(p.transform.position, Camera.main.transform.position), 2));
        Host.Run(0.2f);
        Assert.Equal(26, Enemy.GetHp());
        Assert.Empty(All<ShotgunShot>());
    }

    [Fact]
    public void J6_Punch()
    {
        Arena(1.6f);
        Enemy.Set("hp", 10f);
        // The melee collider is read once. The same reference is then watched being switched on
        // and off by the punch timing.
        var melee = Player.Get<MeleeSendBack>("meleeCollider").collider;
        Host.Key(KeyCode.F);
        Host.Frame();
        Host.Key(KeyCode.F, false);
        Assert.True(melee.enabled);
        Assert.True(Player.Get<Animator>("anim").GetCurrentAnimatorStateInfo(0).IsName("Punch"));
        Host.Run(0.05f);
        // Within 0.05 s the punch kills a 10 hp enemy. The score reads Melee plus Critical for 60
        // points, and the collider is already disabled again.
        Assert.True(Enemy.killed);
        Assert.Equal("Melee\n +Critical\n", Player.Get<Text>("scoreText").text);
        Assert.Equal(60, Player.currentScore);
        Assert.False(melee.enabled);
        // A second F press straight after the punch must not re-enable the collider, which shows a
        // cooldown is running.
        Press(KeyCode.F);
        Assert.False(melee.enabled);
        Host.Run(0.5f);
        Host.Key(KeyCode.F);
        Host.Frame();
        Assert.True(melee.enabled);
        // After the cooldown the collider is active again and switches off within 0.25 s of the
        // press.
        Host.Run(0.25f);
        Assert.False(melee.enabled);
    }

    [Fact]
    public void J6_ParrySendsTheShotBack()
    {
        Arena(8);
        Player.hp = 40;
        HomingShot shot = null;
        // The homing shot is spawned 1.5 units in front of the player at head height, so the F
        // press finds it inside the melee collider.
        Host.Load(() => shot = Object.Instantiate(Prefabs.Homing(5), new Vector3(0, 1.81f, 1.5f), Quaternion.identity).GetComponent<HomingShot>());
        Press(KeyCode.F);
        var white = Player.Get<MeleeSendBack>("meleeCollider").Get<GameObject>("whiteScreenDisplay");
        Assert.Equal(12, shot.gameObject.layer);
        // A successful parry moves the shot to layer 12, restores the player from 40 to 100 hp,
        // freezes Time.timeScale to 0 and shows the white screen.
        Assert.Equal(100, Player.hp);
        Assert.Equal(0, Time.timeScale);
        Assert.True(white.activeSelf);
        // The freeze lasts between 0.3 and 0.4 s of host time. After it, timeScale is back to 1
        // and the shot flies back along +z at 40.
        Host.Run(0.3f);
        Assert.True(white.activeSelf);
        Host.Run(0.1f);
        Assert.False(white.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(40, shot.Get<Rigidbody>("rigid").velocity.z, 1);
        Host.Run(0.3f);
        Assert.True(shot == null);
        // The returned shot reaches the enemy 8 units away and is destroyed. It takes the enemy to
        // 40, 10 less than the starting 50.
        Assert.Equal(40, Enemy.GetHp());
    }

    [Fact]
    public void J11_ChargeShot()
    {
        GameObject sprite = null;
        AudioSource source = null;
        AudioClip charging = Level.Clip(0.5f), full = Level.Clip(1);
        EnemyManager second = null, hidden = null;
        GameObject crate = null;
        Arena(6, gun =>
        {
            sprite = Level.Obj("ChargeSprite", gun);
            source = gun.Add<AudioSource>();
            var g = gun.GetComponent<Gun>();
            // The charge shot reuses the existing gun's animator and line prefab. It does 6.75
            // damage, and audio clips of different lengths stand for the charging and full-charge
            // sounds.
            gun.Add<ChargeShot>(("anim", g.Get<Animator>("anim")), ("gun", g), ("canonEnd", gun.transform.Find("CannonEnd")),
                ("impact", Level.Effect("Impact")), ("linePrefab", g.Get<LineRendererShot>("linePrefab")), ("shotSource", source),
                ("shotSound", Level.Clip(0.3f)), ("chargeSound", charging), ("maxChargeSound", full), ("chargeSprite", sprite), ("damage", 6.75f));
            // The targets form a line along z: a crate on the Enemy layer at 3, a 5 hp enemy at 8,
            // a wall at 10 and a hidden enemy at 12. This checks what the beam passes through and
            // what stops it.
            second = Level.Enemy(Level.Obj("Second", null, new Vector3(0, 0.8f, 8)), 5);
            Level.Obj("Wall", null, new Vector3(0, 2, 10)).Add<BoxCollider>(("size", new Vector3(4, 4, 0.5f)));
            hidden = Level.Enemy(Level.Obj("Hidden", null, new Vector3(0, 0.8f, 12)));
            crate = Level.Obj("Crate", null, new Vector3(0, 1.8f, 3), Level.Layer("Enemy"));
            crate.Add<BoxCollider>(("size", new Vector3(1, 0.2f, 0.2f)));
            crate.Add<DestructibleEnvironement>(("destroySound", Level.Sound(null, "Crash")));
        });
        var gun = Player.guns[0].GetComponent<Gun>();
        Host.MouseButton(1);
        Host.Frame();
        // While the charge shot is held the normal gun is disabled, the charge sprite shows and
        // the charging clip is loaded.
        Assert.False(gun.enabled);
        Assert.True(sprite.activeSelf);
        Assert.Equal(charging, source.clip);
        Host.Run(0.6f);
        // After 0.6 s, longer than the 0.5 s charging clip, the source has switched to the looping
        // full-charge clip.
        Assert.Equal(full, source.clip);
        Assert.True(source.loop);
        Host.MouseButton(1, false);
        Host.Frame();
        Assert.True(gun.enabled);
        // On release, 6.75 damage leaves the main enemy at 43.25 and kills the 5 hp enemy behind
        // it. The wall keeps the hidden enemy at 50, and the crate is destroyed one frame later.
        Assert.Equal(43.25f, Enemy.GetHp());
        Assert.True(second.killed);
        Assert.Equal("ChargedShot\n", Player.Get<Text>("scoreText").text);
        Assert.Equal(50, hidden.GetHp());
        Host.Frame();
        Assert.True(crate == null);

        Host.MouseButton(1);
        // On the second hold, the gun stays enabled for the first 2.5 s and is disabled by 2.7 s.
        // The charge therefore waits out a cooldown before it starts again.
        Host.Run(2.5f);
        Assert.True(gun.enabled);
        Host.Run(0.2f);
        Assert.False(gun.enabled);
        Player.guns[0].GetComponent<ChargeShot>().Set("damage", 3f);
        Host.MouseButton(1, false);
        Host.Frame();
        Assert.True(gun.enabled);
    }

    [Fact]
    public void J12_PumpShotgun()
    {
        PumpChargeShotgun pump = null;
        Image gauge = null;
        Arena(3, gun =>
        {
            // The stock Gun is disabled so that only the PumpChargeShotgun reacts to the mouse. It
            // is built on a sibling object under the same parent.
            gun.GetComponent<Gun>().enabled = false;
            gun = Level.Obj("PumpShotgun", gun.transform.parent.gameObject, new Vector3(0.3f, -0.2f, 0.5f), gun.layer);
            Level.Obj("CannonEnd", gun, new Vector3(0, 0, 0.5f)).Add<ParticleSystem>();
            gauge = Level.Bar(gun, "Gauge");
            // The Pump state lasts 0.4 s and raises PowerUpShotgun at 0.2 s. Each pump animation
            // therefore adds charge partway through.
            var controller = new AnimatorController("IdlePump").State("Pump", 0.4f, next: "IdlePump", events: (0.2f, "PowerUpShotgun"))
                .State("ShootPump", 0.2f, next: "IdlePump").Trigger("Shoot", "ShootPump");
            pump = gun.Add<PumpChargeShotgun>(("maxDmg", 1f), ("muzzleFalsh", gun.GetComponentInChildren<ParticleSystem>()),
                ("cannonEnd", gun.transform.Find("CannonEnd")), ("shellPrefab", Prefabs.Pellet()), ("explosionPrefab", Level.Effect("Explosion")),
                ("gunSource", Level.Sound(gun, "Shot")), ("pumpSource", Level.Sound(gun, "Pump")), ("chargeLevel", gauge),
                ("anim", gun.Add<Animator>(("runtimeAnimatorController", controller))));
        });
        Host.MouseButton(1);
        // Holding the right button for 1.7 s pumps the gauge to full. Afterwards its alpha only
        // ever reads 0 or 1 across 30 frames, so a full gauge blinks rather than fades.
        Host.Run(1.7f);
        Host.MouseButton(1, false);
        Assert.Equal(1, gauge.fillAmount);
        var alphas = new System.Collections.Generic.HashSet<float>();
        for (int i = 0; i < 30; i++) { Host.Frame(); alphas.Add(gauge.color.a); }
        Assert.Equal(new[] { 0f, 1f }, alphas.OrderBy(a => a));

        Click(0);
        // The full-charge blast takes the enemy to 30 and leaves the player at 50 hp. By 0.7 s
        // later the gauge has settled at 0.25.
        Assert.Equal(30, Enemy.GetHp());
        Assert.Equal(50, Player.hp);
        Host.Run(0.7f);
        Assert.Equal(0.25f, gauge.fillAmount);

        Host.MouseButton(1);
        Host.Run(0.3f);
        Host.MouseButton(1, false);
        Host.Run(0.2f);
        // A 0.3 s hold raises the gauge from 0.25 to 0.5. Firing at that level releases 16
        // pellets, compared with 12 for the plain shotgun.
        Assert.Equal(0.5f, gauge.fillAmount);
        Host.MouseButton(0);
        Host.Frame();
        Host.MouseButton(0, false);
        Assert.Equal(16, All<ShotgunShot>().Length);
    }

    [Fact]
    public void J13_CoreShot()
    {
        Image gauge = null;
        Arena(12, gun =>
        {
            var g = gun.GetComponent<Gun>();
            // The gauge starts at 0.25, the level it returns to after each core shot.
            gauge = Level.Bar(gun, "Gauge", 0.25f);
            gun.Add<ShootCore>(("anim", g.Get<Animator>("anim")), ("corePrefab", Prefabs.Core()), ("cannonEnd", gun.transform.Find("CannonEnd")),
                ("maxDmg", 15f), ("gun", g), ("gunSource", Level.Sound(gun, "Core")), ("gunSound", Level.Clip(0.2f)),
                ("chargeSound", Level.Clip(0.5f)), ("maxChargeGunSound", Level.Clip(1)), ("chargeImage", gauge));
        });
        Host.MouseButton(1);
        Host.Run(0.47f);
        // Partway through the charge, red and green are both near 0.5. At full charge the gauge is
        // exactly red with fillAmount 1.
        Assert.InRange(gauge.color.r, 0.45f, 0.55f);
        Assert.InRange(gauge.color.g, 0.45f, 0.55f);
        Host.Run(0.6f);
        Assert.Equal(1, gauge.fillAmount);
        Assert.Equal(Color.red, gauge.color);
        Host.MouseButton(1, false);
        Host.Frame();
        var core = All<ShotgunCore>().Single();
        Assert.Equal(0.25f, gauge.fillAmount);
        Host.Run(0.03f);
        // The core leaves the cannon at speed 100, rounded to whole units. It is destroyed within
        // 0.23 s of release.
        Assert.Equal(100, core.GetComponent<Rigidbody>().velocity.magnitude, 0);
        Host.Run(0.2f);
        Assert.True(core == null);
        // The core hit takes the enemy from 50 to 20 and leaves the player at 100 hp.
        Assert.Equal(20, Enemy.GetHp());
        Assert.Equal(100, Player.hp);
    }

    [Fact]
    public void J14_CoinRicochet()
    {
        GameObject hand = null;
        Arena(10, gun =>
        {
            hand = Level.Obj("Hand", gun.transform.parent.gameObject, new Vector3(0, 0, 1));
            Level.Obj("Toss", hand).Add<coinToss>(("coinPrefab", Prefabs.Coin()));
        });
        var head = Enemy.transform.Find("Head").gameObject;
        // A WeakSpot on the head gives the coin ricochet a target on the enemy.
        head.Add<WeakSpot>(("bodyPart", head.GetComponent<BodyPartManager>()), ("manager", Enemy));
        var coinPrefab = Prefabs.Coin();
        Host.Load(() =>
        {
            // The two coins lie off the straight line of fire, at z 4 and at x 3, z 6, so a hit
            // must bounce between them.
            Object.Instantiate(coinPrefab, new Vector3(0, 1.81f, 4), Quaternion.identity);
            Object.Instantiate(coinPrefab, new Vector3(3, 1.81f, 6), Quaternion.identity);
        });
        Host.MouseButton(0);
        Host.Frame();
        Host.MouseButton(0, false);
        var line = All<LineRendererShot>().Single();
        // The ricochet beam has four points, compared with two for a plain shot. It scores 40 with
        // only a Bounce line, and every coin is gone a frame later.
        Assert.Equal(4, line.pos.Count);
        Assert.Equal(30, Enemy.GetHp());
        Assert.Equal(40, Player.currentScore);
        Assert.Equal(" +Bounce\n", Player.Get<Text>("scoreText").text);
        Host.Frame();
        Assert.Empty(All<Coin>());

        // A coin dropped onto a Ground zone plays its sound within 0.05 s of landing and is
        // destroyed by 0.2 s.
        Host.Load(() => { Level.Zone("Ground", new Vector3(-5, 1, 0)); Object.Instantiate(coinPrefab, new Vector3(-5, 1, 0), Quaternion.identity); });
        Host.Run(0.05f);
        var landed = All<Coin>().Single();
        Assert.True(landed.Get<AudioSource>("source").isPlaying);
        Host.Run(0.15f);
        Assert.True(landed == null);

        Host.MouseButton(1);
        Host.Frame();
        var tossed = All<Coin>().Single();
        Vector3 start = tossed.transform.position;
        Near(hand.transform.position, start);
        Host.Run(0.1f);
        // A tossed coin starts near the hand. Within 0.1 s it has moved more than one unit
        // forward, risen and picked up a nonzero x rotation.
        Assert.True(tossed.transform.position.z > start.z + 1 && tossed.transform.position.y > start.y);
        Assert.NotEqual(0, tossed.transform.eulerAngles.x);
    }

    [Fact]
    public void J10_NailsAndMagnets()
    {
        GameObject wall = null;
        MagnetShot magnets = null;
        Arena(8, gun =>
        {
            var g = gun.GetComponent<Gun>().Set("shotType", Gun.ShotType.NAIL).Set("nailPrefab", Prefabs.Nail()).Set("maxDmg", 3f).Set("attackSpeed", 0.5f);
            var magnet = Host.Prefab("Magnet");
            magnet.Add<Magnet>(("NailTarget", Level.Obj("Target", magnet).transform));
            magnets = gun.Add<MagnetShot>(("prefabMagnet", magnet), ("cannonEnd", gun.transform.Find("CannonEnd")), ("linePrefab", g.Get<LineRendererShot>("linePrefab")));
            wall = Level.Obj("Wall", null, new Vector3(-6, 2, 0));
            wall.Add<BoxCollider>(("size", new Vector3(1, 4, 10)));
        }, enemyY: 0.3f);
        // The enemy is frozen and shifted 0.3 on x so that the nail lands on the body collider.
        Enemy.GetComponent<UnityEngine.AI.NavMeshAgent>().speed = 0;
        Enemy.transform.position += new Vector3(0.3f, 0, 0);
        Click(0);
        Host.Run(0.25f);
        var stuck = All<Nail>().Single();
        Assert.Equal("Body", stuck.transform.parent.name);
        // The nail becomes a child of Body, and one nail at maxDmg 3 leaves 47.
        Assert.Equal(47, Enemy.GetHp());

        // The mouse turns the view toward the wall at x -6 so that the magnet lands there. It is
        // parented to the wall, and then the mouse turns back past the start.
        Host.MouseMove(-54, 0);
        Click(1);
        var placed = All<Magnet>().Single();
        Assert.Equal(wall.transform, placed.transform.parent);
        Host.MouseMove(108, 0);
        Host.Run(0.3f);
        Click(0);
        var loose = All<Nail>().Single(n => n != stuck);
        Host.Run(0.5f);
        // The second nail is fired after the magnet is placed and stays below x 10 after 0.5 s.
        Assert.True(loose.transform.position.x < 10);

        Host.Run(9.1f);
        Assert.True(stuck != null && loose != null && placed != null);
        // The magnet and the loose nail disappear between 9.1 and 9.7 s later, while the nail
        // stuck in the enemy remains.
        Host.Run(0.6f);
        Assert.True(stuck != null);
        Assert.True(loose == null);
        Assert.True(placed == null);

        magnets.enabled = false;
        // The overheat burst replaces the magnet on the right button and reads the Gun through
        // gunScript.
        var burst = Player.guns[0].Add<OverHeatBurst>(("nailPrefab", Prefabs.Nail()), ("cannonEnd", Player.guns[0].transform.Find("CannonEnd")),
            ("MuzzleFlash", Level.Effect("Flash")), ("gunScript", Player.guns[0].GetComponent<Gun>()), ("gunSound", Level.Effect("Sound")));
        Host.Frame();
        Host.MouseButton(1);
        Host.Run(0.5f);
        Host.MouseButton(1, false);
        Assert.False(Player.guns[0].GetComponent<Gun>().enabled);
        Host.Run(0.5f);
        // A 0.5 s hold locks out the normal gun during the burst. Half a second later there are 58
        // nails in the scene, counting the one still stuck, and the gun is enabled again.
        Assert.Equal(58, All<Nail>().Length);
        Assert.True(Player.guns[0].GetComponent<Gun>().enabled);
        Assert.Equal(75, burst.Get<float>("chargeLevel"), 0);
    }

    [Fact]
    public void Shotgun_FiresOnlyFromIdleAndPelletsOutliveRoomHits()
    {
        Arena(6, gun =>
        {
            gun.GetComponent<Gun>().Set("shotType", Gun.ShotType.SHOTGUN).Set("shellPrefab", Prefabs.Pellet()).Set("maxDmg", 2f);
            var glass = Level.Obj("Glass", null, new Vector3(0, 1.8f, 3), Level.Layer("Room"));
            glass.Add<BoxCollider>(("size", new Vector3(2, 2, 0.1f)));
        });
        var anim = Player.guns[0].GetComponent<Gun>().Get<Animator>("anim");
        // While the animator is in the Shoot state a click fires nothing. After 0.3 s the gun is
        // back to idle and a click releases 12 pellets.
        anim.Play("Shoot");
        Click(0);
        Assert.Empty(All<ShotgunShot>());
        Host.Run(0.3f);
        Click(0);
        Assert.Equal(12, All<ShotgunShot>().Length);
        Host.Run(0.2f);
        // Pellets that hit the Room-layer glass are not destroyed by that hit. They leave at least
        // 12 impact effects, never reach the enemy at 50, and disappear by 3.1 s.
        Assert.Equal(12, All<ShotgunShot>().Length);
        Assert.True(All<ParticleSystem>().Count(p => p.name == "Impact(Clone)") >= 12);
        Assert.Equal(50, Enemy.GetHp());
        Host.Run(2.9f);
        Assert.Empty(All<ShotgunShot>());
    }
}
