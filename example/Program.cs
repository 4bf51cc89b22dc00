// The start: does Unity's part for one level (registers the build's scene, builds it from the project's
// classes, turns the frame loop) and plays it through with scripted input, printing what the game shows.
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays one level through with scripted input and prints what changes. Main builds the level,
/// finds the spawned player, the end screen and the enemy, then drives scripted input around calls
/// to Run. Run turns frames at 60 per second and calls Watch after each one. Watch compares the HUD
/// text, the save file and the end screen with what it printed last, so each change is printed
/// once. Main must set player and screen before the first Run, because Watch reads them on every
/// frame.
/// </summary>
public static class Program
{
    static PlayerManager player;
    static EndLevelScreen screen;
    /// <summary>
    /// The last HUD line and save text printed. Both start empty, so the first frame always prints
    /// the HUD.
    /// </summary>
    static string shown = "", save = "";
    /// <summary>
    /// Set once the end screen has been printed, so it is reported only once.
    /// </summary>
    static bool ended;

    public static void Main()
    {
        Host.Reset();
        // The player returned is the one StartPos spawned, after the load and one frame.
        player = Level.Start();
        screen = UnityEngine.Object.FindObjectOfType<EndLevelScreen>();
        var enemy = UnityEngine.Object.FindObjectOfType<EnemyManager>();
        Say($"scene {SceneManager.GetActiveScene().name} loaded: StartPos spawned the player at {player.transform.position}, an enemy waits at {enemy.transform.position}");
        Run(0.5f);

        Say("the enemy walks up to the player; the player turns to it (mouse) and fires (left button)");
        // 3.5 s is 210 frames.
        Run(3.5f);
        // The direction is taken from the positions after those frames, and Turn uses only its x
        // and z.
        Turn(enemy.transform.position - player.transform.position);
        // The button is held for 12 frames (0.2 s) and then released.
        Host.MouseButton(0);
        Run(0.2f);
        Host.MouseButton(0, false);
        Say($"enemy hp {enemy.GetHp()}, killed: {enemy.killed}");

        Say("the player turns back and walks (W) through the checkpoint to the end of the level");
        Turn(Vector3.forward);
        Host.Key(KeyCode.W);
        Run(3.5f);
        Host.Key(KeyCode.W, false);
        Run(0.5f);
        Say($"Points {PlayerPrefs.GetFloat("Points")}, TotalPoints {PlayerPrefs.GetFloat("TotalPoints")}, time scale {Time.timeScale}");
    }

    /// <summary>Moves the mouse for one frame so the player's yaw faces the direction.</summary>
    static void Turn(Vector3 direction)
    {
        // Atan2(x, z) gives the yaw in degrees from +z toward +x; for example, (1, 0, 1) gives 45.
        float target = Mathf.Rad2Deg * MathF.Atan2(direction.x, direction.z), yaw = player.transform.eulerAngles.y;
        // Wraps the difference into -180..180. With target 10 and yaw 350: -340 % 360 = -340, +540
        // = 200, % 360 = 200, -180 = 20.
        float delta = ((target - yaw) % 360 + 540) % 360 - 180;
        // Divides by Mouse Sensi/60, or 100/60 when the key is unset; a 30° turn at 100 moves 18.
        Host.MouseMove(delta / (PlayerPrefs.GetFloat("Mouse Sensi", 100) / 60), 0);
        // One frame, so the move is only seen for that frame.
        Run(1 / 60f);
    }

    static void Run(float seconds)
    {
        // The frame count is seconds × 60 rounded; for example, 1/60 gives 1 and 0.2 gives 12.
        for (int i = 0; i < Math.Round(seconds * 60); i++)
        {
            Host.Frame();
            Watch();
        }
    }

    /// <summary>
    /// Uses unscaled time, so stamps keep counting if the time scale changes.
    /// </summary>
    static void Say(string line) => Console.WriteLine($"[{Time.unscaledTime,5:F2}s] {line}");

    /// <summary>Prints the HUD, the save file and the end screen whenever they change.</summary>
    static void Watch()
    {
        string hud = $"hp {player.hp} ({player.Get<Image>("hpBar").fillAmount:P0} bar), stamina {player.stamina:F0}, rank {player.Get<Text>("noteText").text}, " +
            $"score {player.currentScore}, kills {player.killNumber}, score text \"{player.Get<Text>("scoreText").text.Replace("\n", " ").Trim()}\"";
        if (hud != shown) Say("HUD: " + (shown = hud));
        string path = Application.dataPath + "/playerSave.txt";
        // A missing file reads as "", which the check below skips.
        string text = File.Exists(path) ? File.ReadAllText(path) : "";
        if (text != save && text != "")
        {
            var json = JsonDocument.Parse(save = text).RootElement;
            var position = json.GetProperty("position");
            Say($"playerSave.txt written: checkpoint {json.GetProperty("currentCheckPoint")}, score {json.GetProperty("currentScore")}, " +
                $"position ({position.GetProperty("x")}, {position.GetProperty("y")}, {position.GetProperty("z")})");
        }
        var money = screen.Get<Text>("moneyGained");
        // The end screen counts as shown once its money text is not empty.
        if (!ended && money.text != "")
        {
            // Reports whether the animator has entered its EndScreen state.
            Say($"end screen ({(screen.Get<Animator>("animator").GetCurrentAnimatorStateInfo(0).IsName("EndScreen") ? "EndScreen" : "?")}): " +
                $"style {screen.Get<Text>("styleNote").text}, time {screen.Get<Text>("timeNote").text}, kills {screen.Get<Text>("killNote").text}, {money.text}");
            ended = true;
        }
    }
}
