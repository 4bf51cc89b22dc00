using UnityEngine;
using UnityEngine.Audio;

public class VolumeUpdate : MonoBehaviour
{
    [SerializeField] private AudioMixer masterMixer;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Stored 0–100 settings map to mixer values from -100 to 0; the default music setting of
        // 60 gives -40. Runs every frame so changes apply at once.
        masterMixer.SetFloat("MasterVolume", PlayerPrefs.GetFloat("MasterSound", 100) - 100);
        masterMixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("MusicSound",60)-100);
        masterMixer.SetFloat("SoundVolume", PlayerPrefs.GetFloat("FxSound",100)-100);
    }
}
