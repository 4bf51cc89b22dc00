using System.Collections.Generic;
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
            barrel = Level.Enemy(barrelObject, 10, "Untagged");
            barrelObject.Add<EsplosiveBarrel>(("manager", barrel), ("explosionPrefab", Level.Effect("Explosion")));
            enemy = Level.Enemy(Level.Obj("Enemy", null, new Vector3(20, 0, 0)));
            var grinder = Level.Zone("Grinder", new Vector3(20, 1, 0), 3);
            grinder.Add<Grinder>();
        });
        Host.Run(0.1f);

        barrel.TakeDamage(barrel.transform.position, 10, new List<string>(), 0);
        Host.Frame();
        Assert.Equal(60, player.hp);
        Host.Frame();
        Assert.True(barrel == null);
        Assert.True(enemy.killed);
        Assert.Contains("Minced", player.Get<Text>("scoreText").text);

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
            Level.Obj("Reveal").Add<ActivateOnDestroy>(("destroyAfter", 2f), ("toActivate", new[] { hidden }), ("deactivateGameobjectsAtStart", true));
            var speaker = Level.Obj("Speaker");
            done = speaker.Add<AudioSource>();
            playing = Level.Sound(speaker, "Long", 10);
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
        target.takeDamage(20);
        Host.Frame();
        Assert.True(crash.isPlaying);
        Assert.True(target != null);
        target.takeDamage(30);
        Host.Run(1.05f);
        Assert.True(target == null);
        Assert.True(crate == null);
        Assert.True(timed == null);
        Assert.False(hidden.activeSelf);
        Host.Run(1);
        Assert.True(hidden.activeSelf);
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
        Assert.Equal("", status.text);

        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Host.Key(KeyCode.W, false);
        Host.Run(0.1f);
        Assert.InRange(player.transform.position.z, 4, 6);
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.True(doomed == null);
        Assert.Equal("IN", status.text);
        Assert.Equal(Color.red, status.color);
        Assert.True(mark.enabled);

        Host.Key(KeyCode.W);
        Host.Run(0.5f);
        Host.Key(KeyCode.W, false);
        Host.Run(0.1f);
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.Equal("OUT", status.text);
        Assert.False(mark.enabled);
    }
}
