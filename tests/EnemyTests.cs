/*
 * Tests enemy behaviours. Each test builds its scene inside Host.Load, moves time on with Host.Run
 * and Host.Frame, and then asserts on the enemy, the player or the spawned objects. Instead of
 * real clips, each enemy's Animator is given a hand-built AnimatorController, so every animation
 * event fires at a known moment. The checks are timed against those moments: the attack events,
 * the damage to the player and the removal of dead enemies.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : Play
{
    /// <summary>An enemy that keeps its place, its animator driven by the given controller.</summary>
    static EnemyManager Standing(string name, Vector3 position, float hp, AnimatorController controller)
    {
        var enemy = Level.Enemy(Level.Obj(name, null, position), hp);
        // A zero agent speed keeps the enemy where it was placed, so only turning and attacks
        // change between asserts.
        enemy.GetComponent<NavMeshAgent>().speed = 0;
        // The stock controller is replaced so that the timed events given by each test drive the
        // behaviour.
        enemy.GetComponent<Animator>().runtimeAnimatorController = controller;
        return enemy;
    }

    [Fact]
    public void J17_ShooterAndHomingShots()
    {
        Arena(0);
        EnemyManager shooter = null;
        Host.Load(() =>
        {
            // Shoot lasts 0.5, and its "Shoot" event fires at 0.2 after the "Shooting" trigger. At
            // 0.9 of run time no shot exists yet; at 0.9 + 0.35 = 1.25 exactly one does.
            shooter = Standing("Shooter", new Vector3(0, 0, 10), 50,
                new AnimatorController("Idle").State("Shoot", 0.5f, events: (0.2f, "Shoot")).Trigger("Shooting", "Shoot"));
            shooter.gameObject.Add<ShooterBehaviour>(("shootPrefab", Prefabs.Homing()), ("shootStart", Level.Obj("Muzzle", shooter.gameObject, new Vector3(0, 1.5f, 1)).transform),
                ("manager", shooter), ("anim", shooter.GetComponent<Animator>()));
        });
        Host.Run(0.9f);
        // A yaw of 180 faces negative z. It is checked to one decimal place.
        Assert.Equal(180, shooter.transform.eulerAngles.y, 1);
        Assert.Empty(All<HomingShot>());
        Host.Run(0.35f);
        Assert.Single(All<HomingShot>());
        Host.Run(0.6f);
        // The asserts set one hit at 25 hp (75 here, 50 after the next run), and the shot is gone
        // once it has hit.
        Assert.Equal(75, Player.hp);
        Assert.Empty(All<HomingShot>());
        Host.Run(3);
        Assert.Equal(50, Player.hp);

        // 100 damage against 50 hp kills the shooter. The 3.5 run that follows shows that no shot
        // spawns and no hp is lost after death.
        shooter.TakeDamage(shooter.transform.position, 100, new System.Collections.Generic.List<string>(), 0);
        Host.Run(3.5f);
        Assert.Empty(All<HomingShot>());
        Assert.Equal(50, Player.hp);
    }

    [Fact]
    public void J18_Boss()
    {
        Arena(0);
        EnemyManager boss = null;
        LineRenderer beam = null;
        Image bar = null, orange = null;
        GameObject mouth = null;
        Host.Load(() =>
        {
            // Attack is the default state and runs for 3. Its events fire at 2.2 (Shoot), 2.4
            // (StartBigShot) and 2.6 (BigShot), and the later asserts sit just after each one:
            // 2.3, 2.5 and 2.7.
            boss = Standing("Malicious Face", new Vector3(0, 1, 15), 100,
                new AnimatorController("Attack", 3).State("Attack", 3, true, null, (2.2f, "Shoot"), (2.4f, "StartBigShot"), (2.6f, "BigShot"))
                    .State("Beam", 1, events: (0f, "BigShot")).Trigger("Beam", "Beam"));
            // The boss starts at yaw 90. The asserts show 135 after 1 and 180 after 2.3.
            boss.transform.rotation = Quaternion.Euler(0, 90, 0);
            var head = boss.transform.Find("Head").gameObject;
            head.Add<WeakSpot>(("bodyPart", head.GetComponent<BodyPartManager>()), ("manager", boss));
            mouth = Level.Obj("Mouth", boss.gameObject);
            beam = boss.gameObject.Add<LineRenderer>(("startWidth", 0f), ("endWidth", 0f));
            boss.gameObject.Add<MalicousFaceBehaviour>(("projectilePrefab", Level.Effect("Projectile")), ("explosionPrefab", Level.Effect("Explosion")),
                ("lineRenderer", beam), ("chargeShot", Level.Effect("Charge")), ("mouth", mouth), ("rigid", boss.GetComponent<Rigidbody>()),
                ("manager", boss), ("anim", boss.GetComponent<Animator>()));
            var hud = Level.Obj("BossBar");
            bar = Level.Bar(hud, "Hp");
            orange = Level.Bar(hud, "Orange");
            hud.Add<BossHpBarManager>(("orangeHpBar", orange), ("hpBar", bar), ("boss", boss), ("bossName", Level.Label(hud, "Name")));
            Level.Zone("Room", new Vector3(0, 1, 4)).layer = Level.Layer("Room");
        });
        Host.Run(1);
        Assert.Equal(135, boss.transform.eulerAngles.y, 0);
        Host.Run(1.3f);
        Assert.Equal(180, boss.transform.eulerAngles.y, 0);
        // The projectile is found by its clone name among the Untagged objects.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Projectile(Clone)");
        Host.Run(0.2f);
        // After StartBigShot, the mouth holds exactly one child.
        Assert.Single(mouth.transform.Cast<Transform>());
        Host.Run(0.2f);
        Assert.Equal(50, Player.hp);
        Assert.InRange(beam.startWidth, 0.5f, 0.7f);
        // The hp bar stays full because the beam hit the player, not the boss.
        Assert.Equal(1, bar.fillAmount);

        // With a coin placed between the boss and the player, triggering Beam (whose BigShot event
        // fires at time 0) kills the boss within one frame, and the score text names CHARGEBACK.
        Host.Load(() => Object.Instantiate(Prefabs.Coin(), new Vector3(0, 1, 8), Quaternion.identity));
        boss.GetComponent<Animator>().SetTrigger("Beam");
        Host.Frame();
        Assert.True(boss.killed);
        Assert.Contains("CHARGEBACK", Player.Get<Text>("scoreText").text);
        Host.Frame();
        // The main bar drops to 0 one frame later. The orange bar is still above 0.01 after 0.5,
        // so it trails the main bar.
        Assert.Equal(0, bar.fillAmount);
        Host.Run(0.5f);
        Assert.True(boss.transform.position.y < 0.5f);
        Assert.True(orange.fillAmount > 0.01f);
        Host.Run(1);
        Assert.True(bar == null);
    }

    [Fact]
    public void J15_EnemyDamageDeathRagdoll()
    {
        Arena(5);
        // deathTimer is set to 2 so that the dead enemy is gone by the final 2-second run.
        Enemy.Set("deathTimer", 2f);
        Host.Run(0.5f);
        // By these asserts the enemy walks from z 5 to about 3.5 in 0.5, then holds at about 1.5.
        Assert.InRange(Enemy.transform.position.z, 3.4f, 3.6f);
        Host.Run(1.5f);
        Assert.Equal(1.5f, Enemy.transform.position.z, 1);

        var body = Enemy.transform.Find("Body").GetComponent<BodyPartManager>();
        body.TakeDamage(10, Vector3.forward, new List<string> { "Gun\n" }, 20);
        // 10 damage leaves 40, so the enemy started at 50.
        Assert.Equal(40, Enemy.GetHp());
        Assert.Equal(500, All<ParticleSystem>().Single(p => p.name == "BloodDrop(Clone)").emission.GetBurst(0).count.constant);

        Player.hp = 50;
        // The first hit kills the enemy. The extra hit after death must not count a second kill:
        // killNumber stays 1 and the score rises only by the 20 passed in.
        body.TakeDamage(100, Vector3.forward * 50, new List<string> { "Gun\n" }, 20);
        body.TakeDamage(10, Vector3.forward, new List<string> { "Gun\n" }, 20);
        Assert.True(Enemy.killed);
        Assert.Equal(1, Player.killNumber);
        Assert.Equal(20, Player.currentScore);
        // Hp was set to 50 just before, so the kill restored 30.
        Assert.Equal(80, Player.hp);
        var head = Enemy.transform.Find("Head");
        Assert.Equal(Level.Layer("DeadEnemy"), head.gameObject.layer);
        Assert.False(head.GetComponent<Rigidbody>().isKinematic);
        Host.Frame();
        // One frame after death, the hit body part is shrunk to zero and loses its collider, while
        // the head keeps its scale.
        Assert.Equal(Vector3.zero, body.transform.localScale);
        Assert.Null(body.GetComponent<Collider>());
        Assert.Equal(Vector3.one, head.localScale);
        float y = Enemy.transform.position.y;
        Enemy.Bump();
                // Bump lifts the enemy by exactly 1 at once. The next assert shows it keeps rising
                // over the following 0.1.
                Assert.Equal(y + 1, Enemy.transform.position.y, 2);
        Host.Run(0.1f);
        Assert.True(Enemy.transform.position.y > y + 1.5f);

        Host.Run(2);
        Assert.True(Enemy == null);
    }

    [Fact]
    public void J16_Striker()
    {
        Arena(0);
        EnemyManager striker = null;
        CapsuleCollider feet = null;
        Host.Load(() =>
        {
            striker = Level.Enemy(Level.Obj("Striker", null, new Vector3(0, 0, 4)));
            striker.GetComponent<Animator>().runtimeAnimatorController = new AnimatorController("Idle")
                .State("Attack", 0.6f, events: (0.2f, "JumpForward")).Trigger("Punch", "Attack");
            // The feet collider starts disabled. The landing loop expects it disabled again after
            // the jump.
            feet = striker.gameObject.Add<CapsuleCollider>(("center", new Vector3(0, 0.25f, 0)), ("radius", 0.25f), ("height", 0.45f), ("enabled", false));
            striker.gameObject.Add<StrikerBehaviour>(("manager", striker), ("attackSound", Level.Sound(striker.gameObject, "Attack")),
                ("anim", striker.GetComponent<Animator>()), ("agent", striker.agent), ("rigid", striker.GetComponent<Rigidbody>()), ("capsuleCollider", feet));
        });
        var sound = striker.GetComponent<StrikerBehaviour>().Get<AudioSource>("attackSound");
        Host.Run(0.9f);
        Assert.True(sound.isPlaying);
        Assert.True(striker.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Attack"));
        // While attacking, the navmesh agent is off, so physics moves the striker.
        Assert.False(striker.agent.enabled);
        Host.Run(0.5f);
        Assert.Equal(75, Player.hp);
        bool landed = false;
        // The loop waits up to 60 frames for the landing, which is seen when the agent is back on,
        // the feet collider is off and the rigidbody is kinematic again.
        for (int i = 0; i < 60 && !landed; i++)
        {
            Host.Frame();
            landed = striker.agent.enabled && !feet.enabled && striker.GetComponent<Rigidbody>().isKinematic;
        }
        Assert.True(landed);
    }
}
