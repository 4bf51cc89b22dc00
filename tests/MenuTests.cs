using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void J28_SettingsAndMusic()
    {
        PlayerPrefs.SetFloat("MasterSound", 80);
        var mixer = new AudioMixer();
        Slider Slider() => Level.Obj("Slider").Add<Slider>(("maxValue", 100f));
        Text master = null, music = null;
        Slider masterSlider = null;
        AudioSource song = null;
        Host.Load(() =>
        {
            var menu = Level.Obj("Settings");
            masterSlider = Slider();
            master = Level.Label(menu, "Master"); music = Level.Label(menu, "Music");
            menu.Add<VolumeManager>(("master", masterSlider), ("music", Slider()), ("sensi", Slider()), ("fx", Slider()),
                ("masterText", master), ("musicText", music), ("fxText", Level.Label(menu, "Fx")), ("sensiText", Level.Label(menu, "Sensi")),
                ("masterMixer", mixer));
            song = Level.Sound(menu, "Music");
            menu.Add<MusicManager>(("audio", song));
        });
        Host.Frame();
        Assert.Equal("80", master.text);
        Assert.Equal("60", music.text);
        Assert.True(mixer.GetFloat("MasterVolume", out float volume));
        Assert.Equal(-20, volume);
        Assert.Equal(0.6f, song.volume, 3);

        masterSlider.value = 0;
        Host.Frame();
        Assert.Equal("OFF", master.text);
        Assert.Equal(0, PlayerPrefs.GetFloat("MasterSound", 100));

        var other = new AudioMixer();
        Host.Load(() => Level.Obj("Mixer").Add<VolumeUpdate>(("masterMixer", other)));
        Host.Frame();
        other.GetFloat("MasterVolume", out volume);
        Assert.Equal(-100, volume);
        other.GetFloat("MusicVolume", out volume);
        Assert.Equal(-40, volume);
    }

    [Fact]
    public void J29_Pause()
    {
        var player = ScenePlayer();
        var screen = Level.Obj("PauseScreen");
        screen.SetActive(false);
        PauseManager pause = null;
        Host.Load(() => pause = Level.Obj("Pause").Add<PauseManager>(("pauseScreen", screen), ("manager", player)));
        Host.Frame();

        Press(KeyCode.Escape);
        Assert.True(screen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Cursor.visible);
        Press(KeyCode.Escape);
        Assert.False(screen.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);

        Press(KeyCode.Escape);
        pause.ResumeTime();
        Assert.Equal(1, Time.timeScale);
        Assert.False(Cursor.visible);

        player.hp = 0;
        screen.SetActive(false);
        Press(KeyCode.Escape);
        Assert.False(screen.activeSelf);
    }
}
