/*
 * Drives the player through the Host engine: each fact builds a scene with Level, ScenePlayer or
 * Arena, feeds it key presses, mouse moves and Host.Frame or Host.Run, then reads public fields
 * and private parts fetched by name with Get. The base Play constructor resets the engine before
 * each fact, and its Dispose fails the fact if any script logged an error, so an exception inside
 * an Update counts as a failure even when every assertion passes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void J2_StyleRankAndScore()
    {
        var player = ScenePlayer();
        var scoreLabel = Level.Obj("Score").Add<Text>();
        Host.Load(() => Level.Obj("ScoreUI").Add<UpdateScore>(("playerMovement", player), ("text", scoreLabel)));
        Host.Frame();

        // Each entry goes in front of the text so far, which reverses the two lines; the first
        // kill adds its 30 points unchanged.
        player.AddScore(new List<string> { "Gun\n", " +HeadShot\n" }, 30);
        Assert.Equal(30, player.currentScore);
        Assert.Equal(" +HeadShot\nGun\n", player.Get<Text>("scoreText").text);
        // 80 points raise the score by 100 here, a factor of 1.25, so the first kill already moved
        // the multiplier up.
        player.AddScore(new List<string> { "Melee\n" }, 80);
        Assert.Equal(130, player.currentScore, 3);
        Assert.Equal(2, player.killNumber);
        Assert.Equal(0.1f, player.Get<Image>("noteBar").fillAmount, 3);
        // noteText and the UpdateScore label are read only after this frame, once their Update has
        // run.
        Host.Frame();
        Assert.Equal("<color=Green>C</color>haotic", player.Get<Text>("noteText").text);
        Assert.Equal("Score: 130", scoreLabel.text);

        // With no further kills, 0.6 s drops the rank one step and clears the kill lines; about 5
        // s more hides the whole panel.
        Host.Run(0.6f);
        Assert.Equal("<color=blue>D</color>estructive", player.Get<Text>("noteText").text);
        Assert.Equal("", player.Get<Text>("scoreText").text);
        Host.Run(5.1f);
        Assert.False(player.Get<GameObject>("notePanel").activeSelf);
    }

    [Fact]
    public void J3_WeaponSlots()
    {
        var player = ScenePlayer(new[] { 0, -1, 2 });
        Host.Frame();
        // Single also fails when no gun or more than one is active, so each check proves exactly
        // one slot is shown.
        GameObject Active() => player.guns.Single(g => g.activeSelf);
        Assert.Equal(player.guns[0], Active());

        // Slot 1 holds id -1: E leaves slot 0 active, A reaches slot 2, and E then brings slot 0
        // back.
        Press(KeyCode.E);
        Assert.Equal(player.guns[0], Active());
        Press(KeyCode.A);
        Assert.Equal(player.guns[2], Active());
        Press(KeyCode.E);
        Assert.Equal(player.guns[0], Active());
    }

    [Fact]
    public void J7_Movement()
    {
        GameObject crate = null, box = null;
        // An enemy z of 0 places no enemy, leaving the player alone on the floor.
        Arena(0);
        var controller = Player.GetComponent<PlayerMovementController>();
        var feet = controller.Get<AudioSource>("footSounds");
        Transform body = Player.transform;
        // 0.3 s lets the body settle onto the floor at y 1 before any input.
        Host.Run(0.3f);
        Assert.True(controller.isGrounded);
        Assert.Equal(1, body.position.y, 1);

        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Assert.Equal(controller.Get<AudioClip>("footStepSound"), feet.clip);
        Host.Key(KeyCode.W, false);
        Host.Frame();
        // Half a second of W must cover about 5 units of z.
        Assert.InRange(body.position.z, 4.5f, 5.5f);

        Press(KeyCode.Space);
        Assert.Equal(controller.Get<AudioClip>("jumpSound"), feet.clip);
        Host.Run(0.2f);
        Assert.True(body.position.y > 1.5f);
        Host.Run(1);
        Assert.Equal(controller.Get<AudioClip>("landingSound"), feet.clip);

        float z = body.position.z;
        // A dash takes 33 of the 100 stamina, and 0.2 s later the body has moved 3.5 to 5 units
        // further.
        Press(KeyCode.LeftShift);
        Host.Run(0.2f);
        Assert.Equal(67, Player.stamina);
        Assert.InRange(body.position.z - z, 3.5f, 5f);

        z = body.position.z;
        // While LeftControl is held the forward speed stays at 20; releasing it stops forward
        // motion within 0.1 s.
        Host.Key(KeyCode.LeftControl);
        Host.Run(0.3f);
        Assert.Equal(20, Player.rigid.velocity.z, 1);
        Host.Key(KeyCode.LeftControl, false);
        Host.Run(0.1f);
        Assert.InRange(body.position.z - z, 5.5f, 8f);
        Assert.Equal(0, Player.rigid.velocity.z, 1);

        // 3.5 s idle brings stamina back to full before the next stage.
        Host.Run(3.5f);
        Assert.Equal(100, Player.stamina);
        Host.Load(() =>
        {
            crate = Level.Obj("Crate", null, body.position + new Vector3(2, 0.5f, 0));
            crate.Add<BoxCollider>();
            crate.Add<DestructibleEnvironement>(("destroySound", Level.Sound(null, "Crash")));
            box = Level.Obj("Box", null, body.position + new Vector3(-2, -0.5f, 0));
            box.Add<BoxCollider>();
            box.Add<Rigidbody>();
        });
        // Control pressed in the air brings the body down to y 1, costs 66 stamina from 100,
        // destroys the crate beside it and throws the box on the other side along -x faster than
        // 10.
        Press(KeyCode.Space);
        Host.Run(0.2f);
        Host.Key(KeyCode.LeftControl);
        Host.Frame();
        Host.Run(0.1f);
        Assert.Equal(1, body.position.y, 1);
        Assert.Equal(34, Player.stamina);
        // Compared with == so Unity's check for a destroyed object applies; the C# reference
        // itself is not null.
        Assert.True(crate == null);
        Assert.True(box.GetComponent<Rigidbody>().velocity.x < -10);

        // A 30-unit horizontal mouse move must leave the body's yaw at 50 degrees.
        Host.MouseMove(30, 0);
        Host.Frame();
        Assert.Equal(50, body.eulerAngles.y, 0);
    }

    [Fact]
    public void J5_CameraShake()
    {
        var player = ScenePlayer();
        var camera = player.Get<GameObject>("camera").transform;
        Host.Frame();
        // With the time scale at zero the shake must still move the camera.
        Time.timeScale = 0;
        player.shakyCam(0.5f, 10);
        var offsets = new List<Vector3>();
        // Offsets are taken from the camera's rest position (0, 0.81, 0); x and y stay within
        // 10/60 and z never moves.
        for (int i = 0; i < 20; i++) { Host.Frame(); offsets.Add(camera.localPosition - new Vector3(0, 0.81f, 0)); }
        Assert.Contains(offsets, o => o.magnitude > 0.001f);
        Assert.All(offsets, o => Assert.True(Mathf.Abs(o.x) <= 10 / 60f && Mathf.Abs(o.y) <= 10 / 60f && o.z == 0));
        // Once the shake ends the camera is back at rest exactly, with zero tolerance.
        Host.Run(0.2f);
        Near(new Vector3(0, 0.81f, 0), camera.localPosition, 0);

        // A lone CameraShake on an object at z -2 must keep its z, stay within 0.1 on x and y, and
        // then return exactly to its start.
        var shaken = Level.Obj("Shaken", null, new Vector3(0, 0.5f, -2)).AddComponent<CameraShake>();
        shaken.StartCoroutine(shaken.Shake(0.1f, 0.5f));
        // The time scale is global, so it goes back to 1 for this second shake to run in normal
        // time.
        Time.timeScale = 1;
        for (int i = 0; i < 20; i++)
        {
            Host.Frame();
            Vector3 p = shaken.transform.localPosition;
            Assert.True(Mathf.Abs(p.x) <= 0.1f && Mathf.Abs(p.y) <= 0.1f && p.z == -2);
        }
        Host.Run(0.3f);
        Near(new Vector3(0, 0.5f, -2), shaken.transform.localPosition, 0);
    }

    [Fact]
    public void J1_VitalsAndHud()
    {
        var player = Level.Start();
        var struck = player.Get<AudioSource>("playerStruckSound");
        var border = player.Get<Image>("hurtBorderImage");
        // The second hit is ignored, so hp is 70, not 40.
        player.TakeDamage(30);
        player.TakeDamage(30);
        Assert.Equal(70, player.hp);
        Assert.True(struck.isPlaying);
        Assert.Equal(1, border.color.a);
        Host.Frame();
        Assert.NotEqual(new Vector3(0, 0.81f, 0), player.Get<GameObject>("camera").transform.localPosition);
        Assert.Equal(0.7f, player.Get<Image>("hpBar").fillAmount, 3);
        // After 2.05 s a hit counts again and takes hp to 40.
        Host.Run(2.05f);
        player.TakeDamage(30);
        Assert.Equal(40, player.hp);

        // Stamina set to 34 holds for 2.9 s and only then refills, reaching 50 to 58 after 0.6 s
        // more; the bar shows stamina / 100.
        player.stamina = 34;
        Host.Run(2.9f);
        Assert.Equal(34, player.stamina);
        Host.Run(0.6f);
        Assert.InRange(player.stamina, 50, 58);
        Assert.Equal(player.stamina / 100, player.Get<Image>("staminaBar").fillAmount, 3);

        // At 0 hp one frame puts the animator in Dead; R then destroys this player, and the next
        // frame finds a fresh one at full hp at the spawn point.
        player.hp = 0;
        Host.Frame();
        Assert.True(player.Get<Animator>("anim").GetCurrentAnimatorStateInfo(0).IsName("Dead"));
        Press(KeyCode.R);
        Assert.True(player == null);
        Host.Frame();
        var next = Object.FindObjectOfType<PlayerManager>();
        Assert.NotNull(next);
        Assert.Equal(100, next.hp);
        Near(new Vector3(0, 1, 0), next.transform.position);
    }

    [Fact]
    public void J4_SaveCheckpointLoad()
    {
        // The save lives under Application.dataPath and is empty after Level.Start.
        string save = Application.dataPath + "/playerSave.txt";
        var player = Level.Start();
        Assert.Equal("", System.IO.File.ReadAllText(save));
        player.currentScore = 120;
        // Two seconds of W reach the first checkpoint, which saves the score set just before and
        // removes its CheckPoint object.
        Walk(KeyCode.W, 2);
        Assert.Equal(1, player.currentCeckpoint);
        Assert.Contains("\"currentScore\": 120", System.IO.File.ReadAllText(save));
        Assert.Null(GameObject.Find("CheckPoint"));

        // Destroying the player and running 0.1 s spawns a new one from the save: at the
        // checkpoint (0, 1, 20), score 120, and slot 0 holding an instantiated Gun0 with ID 0.
        Object.Destroy(player.gameObject);
        Host.Run(0.1f);
        player = Object.FindObjectOfType<PlayerManager>();
        Near(new Vector3(0, 1, 20), player.transform.position);
        Assert.Equal(120, player.currentScore);
        Assert.Equal("Gun0(Clone)", player.guns[0].name);
        Assert.Equal(0, player.guns[0].GetComponent<Gun>().ID);

        // Saving with checkpoint 0 makes the next spawn a fresh start: score 0 at the origin.
        player.currentCeckpoint = 0;
        player.SavePlayer(player.transform.position);
        Object.Destroy(player.gameObject);
        Host.Run(0.1f);
        player = Object.FindObjectOfType<PlayerManager>();
        Assert.Equal(0, player.currentScore);
        Near(new Vector3(0, 1, 0), player.transform.position);

        // With the file emptied, the next destroy-and-run leaves a save holding hp 100.
        System.IO.File.WriteAllText(save, "");
        Object.Destroy(player.gameObject);
        Host.Run(0.1f);
        Assert.Contains("\"hp\": 100", System.IO.File.ReadAllText(save));
    }

    [Fact]
    public void AddScore_TopRankKeepsTheBarFullAndScoresMore()
    {
        var player = ScenePlayer();
        Host.Frame();
        var bar = player.Get<Image>("noteBar");
        // currentNote is private and set by name; at note 6 kills score 2.75 times their points.
        player.Set("currentNote", 6f);
        bar.fillAmount = 0.9f;
        // From a bar at 0.9, 30 points leave it at 0.2 and add 30 × 2.75 = 82.5; 90 more take the
        // note to 7, where the bar stays full at 1.
        player.AddScore(new List<string>(), 30);
        Assert.Equal(0.2f, bar.fillAmount, 3);
        Assert.Equal(30 * 2.75f, player.currentScore, 3);
        player.AddScore(new List<string>(), 90);
        Assert.Equal(1, bar.fillAmount);
        Assert.Equal(7, player.Get<float>("currentNote"));
        Host.Frame();
        Assert.Equal("<color=red>BLOODBATH</color>", player.Get<Text>("noteText").text);
    }

    [Fact]
    public void LoadPlayer_KeepsSlotsOfNegativeIdsAndRestoresVitals()
    {
        // A save with hp 20 and stamina 5, gun1ID -1 and gun2ID 1.
        System.IO.File.WriteAllText(Application.dataPath + "/playerSave.txt", "{\"hp\": 20, \"stamina\": 5, \"position\": {\"x\": 2, \"y\": 1, \"z\": 6}, " +
            "\"currentScore\": 40, \"rotationY\": 90, \"gun1ID\": -1, \"gun2ID\": 1, \"currentCheckPoint\": 2}");
        // Vitals are not read from the file: hp and stamina start at 100, while score, position
        // and yaw come from it. Slot 0 keeps the scene's own Gun0 for id -1, and slot 1 gets an
        // instantiated Gun1.
        var player = Level.Start();
        Assert.Equal(100, player.hp);
        Assert.Equal(100, player.stamina);
        Assert.Equal(40, player.currentScore);
        Near(new Vector3(2, 1, 6), player.transform.position);
        Assert.Equal(90, player.transform.eulerAngles.y, 1);
        Assert.Equal("Gun0", player.guns[0].name);
        Assert.Equal("Gun1(Clone)", player.guns[1].name);
    }
}
