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
        enemy.GetComponent<NavMeshAgent>().speed = 0;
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
            shooter = Standing("Shooter", new Vector3(0, 0, 10), 50,
                new AnimatorController("Idle").State("Shoot", 0.5f, events: (0.2f, "Shoot")).Trigger("Shooting", "Shoot"));
            shooter.gameObject.Add<ShooterBehaviour>(("shootPrefab", Prefabs.Homing()), ("shootStart", Level.Obj("Muzzle", shooter.gameObject, new Vector3(0, 1.5f, 1)).transform),
                ("manager", shooter), ("anim", shooter.GetComponent<Animator>()));
        });
        Host.Run(0.9f);
        Assert.Equal(180, shooter.transform.eulerAngles.y, 1);
        Assert.Empty(All<HomingShot>());
        Host.Run(0.35f);
        Assert.Single(All<HomingShot>());
        Host.Run(0.6f);
        Assert.Equal(75, Player.hp);
        Assert.Empty(All<HomingShot>());
        Host.Run(3);
        Assert.Equal(50, Player.hp);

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
            boss = Standing("Malicious Face", new Vector3(0, 1, 15), 100,
                new AnimatorController("Attack", 3).State("Attack", 3, true, null, (2.2f, "Shoot"), (2.4f, "StartBigShot"), (2.6f, "BigShot"))
                    .State("Beam", 1, events: (0f, "BigShot")).Trigger("Beam", "Beam"));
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
        });
        Host.Run(1);
        Assert.Equal(135, boss.transform.eulerAngles.y, 0);
        Host.Run(1.3f);
        Assert.Equal(180, boss.transform.eulerAngles.y, 0);
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), g => g.name == "Projectile(Clone)");
        Host.Run(0.2f);
        Assert.Single(mouth.transform.Cast<Transform>());
        Host.Run(0.2f);
        Assert.Equal(50, Player.hp);
        Assert.InRange(beam.startWidth, 0.5f, 0.7f);
        Assert.Equal(1, bar.fillAmount);

        Host.Load(() => Object.Instantiate(Prefabs.Coin(), new Vector3(0, 1, 8), Quaternion.identity));
        boss.GetComponent<Animator>().SetTrigger("Beam");
        Host.Frame();
        Assert.True(boss.killed);
        Assert.Contains("CHARGEBACK", Player.Get<Text>("scoreText").text);
        Host.Frame();
        Assert.Equal(0, bar.fillAmount);
        Host.Run(0.5f);
        Assert.True(boss.transform.position.y < 0.5f);
        Assert.True(orange.fillAmount > 0.01f);
        Host.Run(1);
        Assert.True(bar == null);
    }
}
