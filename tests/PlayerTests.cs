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

        player.AddScore(new List<string> { "Gun\n", " +HeadShot\n" }, 30);
        Assert.Equal(30, player.currentScore);
        Assert.Equal(" +HeadShot\nGun\n", player.Get<Text>("scoreText").text);
        player.AddScore(new List<string> { "Melee\n" }, 80);
        Assert.Equal(130, player.currentScore, 3);
        Assert.Equal(2, player.killNumber);
        Assert.Equal(0.1f, player.Get<Image>("noteBar").fillAmount, 3);
        Host.Frame();
        Assert.Equal("<color=Green>C</color>haotic", player.Get<Text>("noteText").text);
        Assert.Equal("Score: 130", scoreLabel.text);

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
        GameObject Active() => player.guns.Single(g => g.activeSelf);
        Assert.Equal(player.guns[0], Active());

        Press(KeyCode.E);
        Assert.Equal(player.guns[0], Active());
        Press(KeyCode.A);
        Assert.Equal(player.guns[2], Active());
        Press(KeyCode.E);
        Assert.Equal(player.guns[0], Active());
    }
}
