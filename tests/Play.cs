using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The engine is global state: every test starts from a reset stand-in.</summary>
public abstract class Play : IDisposable
{
    protected Play() => Host.Reset();

    /// <summary>A script's exception is logged, as Unity does; no test expects one.</summary>
    public virtual void Dispose() => Assert.Empty(Host.Errors);

    /// <summary>Holds a key for one frame, then lets it go for one.</summary>
    protected static void Press(KeyCode key)
    {
        Host.Key(key);
        Host.Frame();
        Host.Key(key, false);
        Host.Frame();
    }

    protected static void Click(int button)
    {
        Host.MouseButton(button);
        Host.Frame();
        Host.MouseButton(button, false);
        Host.Frame();
    }

    protected PlayerManager Player;
    protected EnemyManager Enemy;

    /// <summary>Floor, the player at the origin facing +z, an enemy straight ahead at enemyZ (none at 0).</summary>
    protected void Arena(float enemyZ, Action<GameObject> arm = null, int[] guns = null, float enemyY = 0.8f)
    {
        Host.Load(() =>
        {
            Level.Floor();
            Player = Level.Player(Level.Obj("Player", null, new Vector3(0, 1, 0)), guns);
            arm?.Invoke(Player.guns[0]);
            if (enemyZ > 0) Enemy = Level.Enemy(Level.Obj("Enemy", null, new Vector3(0, enemyY, enemyZ)));
        });
        Host.Frame();
    }

    protected static void Walk(KeyCode key, float seconds)
    {
        Host.Key(key);
        Host.Run(seconds);
        Host.Key(key, false);
        Host.Run(0.1f);
    }

    protected static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"Expected {expected}, got {actual}");

    protected static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    protected static PlayerManager ScenePlayer(int[] gunIds = null)
    {
        PlayerManager player = null;
        Host.Load(() => player = Level.Player(Level.Obj("Player"), gunIds));
        return player;
    }
}
