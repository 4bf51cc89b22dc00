/*
 * Binds the settings sliders to PlayerPrefs and to the audio mixer. Start loads the saved values
 * with defaults. Each frame Update writes every slider back to PlayerPrefs, refreshes the labels
 * and pushes the three volume sliders to the mixer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
public class VolumeManager : MonoBehaviour
{
    [SerializeField] Slider master, music, sensi,fx;
    [SerializeField] Text masterText,fxText,musicText, sensiText;
    [SerializeField] AudioMixer masterMixer;
    // Start is called before the first frame update
    void Start()
    {
        master.value = PlayerPrefs.GetFloat("MasterSound", 100);
        fx.value = PlayerPrefs.GetFloat("FxSound", 100);
        music.value = PlayerPrefs.GetFloat("MusicSound", 60);
        sensi.value = PlayerPrefs.GetFloat("Mouse Sensi", 60);
    }

    // Update is called once per frame
    void Update()
    {
        PlayerPrefs.SetFloat("MasterSound", master.value);
        PlayerPrefs.SetFloat("MusicSound", music.value);
        PlayerPrefs.SetFloat("Mouse Sensi", sensi.value);
        PlayerPrefs.SetFloat("FxSound", fx.value); 


        // A zero volume reads "OFF"; sensitivity has no off label.
        if (master.value != 0)
        {
            masterText.text = master.value.ToString();
        }
        else
        {
            masterText.text = "OFF";
        }

        if( music.value != 0)
        {
            musicText.text = music.value.ToString();
        }
        else
        {
            musicText.text = "OFF";
        }

        if (fx.value != 0)
        {
            fxText.text = fx.value.ToString();
        }
        else
        {
            fxText.text = "OFF";
        }

        sensiText.text = sensi.value.ToString();

        // Slider values are offset by -100 for the mixer, so 100 gives 0 and 60 gives -40.
        masterMixer.SetFloat("MasterVolume", master.value - 100);
        masterMixer.SetFloat("MusicVolume", music.value - 100);
        masterMixer.SetFloat("SoundVolume", fx.value - 100);

    }
}
