// The level's objects as its scene would hold them, built from the project's own classes. The start uses
// them, and so do the tests.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Level
{
    public static int Layer(string name) => LayerMask.NameToLayer(name);

    public static GameObject Obj(string name, GameObject parent = null, Vector3 position = default, int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields, as the scene file does.</summary>
    public static T Add<T>(this GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T c = go.AddComponent<T>();
        foreach (var (field, value) in fields) c.Set(field, value);
        return c;
    }

    public static AudioClip Clip(float seconds) => AudioClip.Create("clip", (int)(seconds * 44100), 1, 44100, false);
    public static AudioSource Sound(GameObject parent, string name, float seconds = 0.5f) => Obj(name, parent).Add<AudioSource>(("clip", Clip(seconds)));
    public static Text Label(GameObject parent, string name) => Obj(name, parent).Add<Text>();
    public static Image Bar(GameObject parent, string name, float fill = 1)
    {
        var image = Obj(name, parent).Add<Image>();
        image.fillAmount = fill;
        return image;
    }

    /// <summary>An empty effect prefab (particles, explosions, impacts).</summary>
    public static GameObject Effect(string name)
    {
        var prefab = Host.Prefab(name);
        prefab.Add<ParticleSystem>();
        return prefab;
    }

    /// <summary>A gun's animator: Idle, then Shoot (and None, which restarts it) back to Idle.</summary>
    public static AnimatorController GunController() => new AnimatorController("Idle").State("Shoot", 0.2f).State("None", 0.01f);

    /// <summary>A gun in a player's hand: hitscan by default, with its muzzle, trail and impact.</summary>
    public static Gun Weapon(GameObject parent, int id, Gun.ShotType type = Gun.ShotType.HITSCAN, float damage = 10)
    {
        var go = Obj("Gun" + id, parent, new Vector3(0.3f, -0.2f, 0.5f), Layer("Player"));
        var end = Obj("CannonEnd", go, new Vector3(0, 0, 0.5f), go.layer);
        var line = Host.Prefab("Trail");
        line.Add<LineRendererShot>(("line", line.Add<LineRenderer>()));
        var gun = go.Add<Gun>(("ID", id), ("maxDmg", damage), ("shotType", type), ("attackSpeed", 0.2f), ("cannonEnd", end.transform),
            ("muzzleFalsh", end.Add<ParticleSystem>()), ("impact", Effect("Impact").GetComponent<ParticleSystem>()),
            ("linePrefab", line.GetComponent<LineRendererShot>()), ("gunSource", go.Add<AudioSource>()), ("gunSound", Clip(0.3f)),
            ("anim", go.Add<Animator>(("runtimeAnimatorController", GunController()))));
        return gun;
    }

    /// <summary>
    /// The player: rigidbody and capsule on the Player layer, its camera with the guns and the melee
    /// hitbox, the HUD and the sounds. gunIds are the slots' Gun IDs; allGuns the guns a save can give.
    /// </summary>
    public static PlayerManager Player(GameObject root, int[] gunIds = null, List<GameObject> allGuns = null)
    {
        root.tag = "Player";
        root.layer = Layer("Player");
        var rigid = root.Add<Rigidbody>(("mass", 1f));
        var capsule = root.Add<CapsuleCollider>(("radius", 0.5f), ("height", 2f));
        var camera = Obj("Camera", root, new Vector3(0, 0.81f, 0), root.layer);
        camera.tag = "MainCamera";
        camera.Add<Camera>();
        var guns = new List<GameObject>();
        foreach (int id in gunIds ?? new[] { 0, -1 }) guns.Add(Weapon(camera, id).gameObject);

        var hud = Obj("HUD", root);
        var melee = Obj("MeleeCollider", camera, new Vector3(0, 0, 1), root.layer);
        var meleeBox = melee.Add<BoxCollider>(("isTrigger", true), ("size", new Vector3(1.5f, 1.5f, 2f)), ("enabled", false));
        var whiteScreen = Obj("WhiteScreen", hud);
        whiteScreen.SetActive(false);
        var hurt = Obj("HurtBorder", hud).Add<Image>(("color", new Color(1, 1, 1, 0)));
        var manager = root.Add<PlayerManager>(("hpBar", Bar(hud, "HpBar")), ("staminaBar", Bar(hud, "StaminaBar")),
            ("noteBar", Bar(hud, "NoteBar", 0)), ("notePanel", Obj("NotePanel", hud)), ("scoreText", Label(hud, "ScoreText")),
            ("noteText", Label(hud, "NoteText")),
            ("anim", root.Add<Animator>(("runtimeAnimatorController", new AnimatorController("Idle").State("Punch", 0.3f).State("Dead", 1, loop: true)))), ("hurtBorderImage", hurt),
            ("HPUI", Obj("HPUI", hud)), ("DeathUI", Obj("DeathUI", hud)), ("camera", camera), ("playerSound", Sound(root, "PlayerSound")),
            ("playerPunchSound", Sound(root, "PunchSound")), ("playerStruckSound", Sound(root, "StruckSound")),
            ("rigid", rigid), ("guns", guns), ("allGuns", allGuns ?? new List<GameObject>()), ("meleeDamage", 10f));
        manager.Set("meleeCollider", melee.Add<MeleeSendBack>(("manager", manager), ("whiteScreenDisplay", whiteScreen), ("collider", meleeBox)));

        var feet = Obj("Feet", root, new Vector3(0, -1, 0));
        var dash = Obj("DashParticle", root);
        dash.SetActive(false);
        root.Add<PlayerMovementController>(("rigid", rigid), ("collider", capsule), ("dashParticle", dash), ("playerTransform", root.transform),
            ("jumpForce", 6f), ("speed", 10f), ("manager", manager), ("slamPrefab", Effect("Slam")), ("anim", manager.Get<Animator>("anim")),
            ("feetPos", feet.transform), ("footSounds", Sound(root, "FootSounds")), ("slideSoundSource", Sound(root, "SlideSound")),
            ("dashSoundSource", Sound(root, "DashSound")), ("fallingSoundSource", Sound(root, "FallingSound")),
            ("slamSound", Clip(0.5f)), ("jumpSound", Clip(0.3f)), ("landingSound", Clip(0.3f)), ("footStepSound", Clip(0.3f)));
        return manager;
    }

    /// <summary>Solid ground: a box whose top is at y = 0.</summary>
    public static GameObject Floor(float size = 100)
    {
        var floor = Obj("Floor", null, new Vector3(0, -0.5f, 0));
        floor.Add<BoxCollider>(("size", new Vector3(size, 1, size)));
        return floor;
    }

    /// <summary>A box trigger zone.</summary>
    public static GameObject Zone(string name, Vector3 position, float size = 2)
    {
        var zone = Obj(name, null, position);
        zone.Add<BoxCollider>(("isTrigger", true), ("size", Vector3.one * size));
        return zone;
    }

    /// <summary>
    /// An enemy standing at position: its agent, a ragdoll of two body parts (Body, Head) with colliders and
    /// rigidbodies on the Enemy layer, blood and death effects, and its sounds.
    /// </summary>
    public static EnemyManager Enemy(GameObject root, float hp = 50, string tag = "Enemy")
    {
        root.tag = tag;
        root.layer = Layer("Enemy");
        var rigid = root.Add<Rigidbody>();
        var agent = root.Add<UnityEngine.AI.NavMeshAgent>(("speed", 3f), ("stoppingDistance", 1.5f));
        var manager = root.Add<EnemyManager>(("anim", root.Add<Animator>()), ("BloodDrop", Effect("BloodDrop").GetComponent<ParticleSystem>()),
            ("hp", hp), ("deathTimer", 10f), ("sound", Sound(root, "DeathSound")), ("rightFootsound", Sound(root, "RightFoot")),
            ("leftFootsound", Sound(root, "LeftFoot")), ("spawnSound", Sound(root, "SpawnSound")), ("deathParticle", Effect("DeathParticle")),
            ("rigid", rigid), ("agent", agent));
        var body = Obj("Body", root, new Vector3(0, 1, 0), root.layer);
        body.Add<BoxCollider>(("size", new Vector3(0.6f, 1f, 0.4f)));
        var head = Obj("Head", root, new Vector3(0, 1.8f, 0), root.layer);
        head.Add<SphereCollider>(("radius", 0.25f));
        foreach (var part in new[] { body, head })
            part.Add<BodyPartManager>(("bloodParticle", Effect("Blood")), ("manager", manager), ("rigid", part.Add<Rigidbody>()));
        return manager;
    }

    /// <summary>The end-of-level screen in the player's HUD: its counters, grades and animator.</summary>
    public static EndLevelScreen EndScreen(PlayerManager player)
    {
        var ui = Obj("EndScreen", player.transform.Find("HUD").gameObject);
        return ui.Add<EndLevelScreen>(("manager", player), ("timeFillAmount", 100f), ("timeText", Label(ui, "Time")),
            ("killFillAmount", 100f), ("killText", Label(ui, "Kills")), ("styleFillAmount", 100f), ("styleText", Label(ui, "Style")),
            ("styleNote", Label(ui, "StyleGrade")), ("timeNote", Label(ui, "TimeGrade")), ("killNote", Label(ui, "KillGrade")),
            ("moneyGained", Label(ui, "Money")),
            ("animator", ui.Add<Animator>(("runtimeAnimatorController", new AnimatorController("Hidden").State("EndScreen", 1, true)))));
    }

    /// <summary>The player prefab that StartPos spawns, with the guns a save can give (allGuns, by ID).</summary>
    public static GameObject PlayerPrefab()
    {
        var holder = Host.Prefab("Guns");
        var allGuns = new List<GameObject> { Weapon(holder, 0).gameObject, Weapon(holder, 1, damage: 20).gameObject };
        var prefab = Host.Prefab("Player");
        EndScreen(Player(prefab, null, allGuns));
        return prefab;
    }

    /// <summary>
    /// The level's scene: the floor, the start point that spawns the player, one enemy, a checkpoint at
    /// z = 20 and the end of the level at z = 30, with the level's timer and enemy list.
    /// </summary>
    public static void Scene(GameObject playerPrefab)
    {
        Floor();
        Obj("StartPos", null, new Vector3(0, 1, 0)).Add<StartPos>(("playerPrefab", playerPrefab));
        var enemy = Enemy(Obj("Enemy", null, new Vector3(4, 0, 12)), 30);
        Zone("CheckPoint", new Vector3(0, 1, 20)).Add<CheckPoint>();
        Zone("EndOfLevel", new Vector3(0, 1, 30)).Add<EndOfLevelArea>();
        Obj("LevelInfo").Add<LevelInfoStockage>(("timer", 60f), ("enemies", new[] { enemy.gameObject }));
    }

    /// <summary>Registers the level as the build's scene 0, loads it and returns the player StartPos spawned.</summary>
    public static PlayerManager Start()
    {
        var prefab = PlayerPrefab();
        Host.AddScene("Level1", () => Scene(prefab));
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        Host.Frame();
        return Object.FindObjectOfType<PlayerManager>();
    }

    /// <summary>Reads a serialized field by name, as the inspector shows it.</summary>
    public static T Get<T>(this object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new System.ArgumentException(target.GetType().Name + " has no field " + field);
    }
}
