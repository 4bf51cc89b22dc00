using UnityEngine;

/// <summary>
/// The saved setting runs from 0 to 100 and defaults to 60, giving a volume of 0.6.
/// </summary>
public class MusicManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource audio;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        audio.volume = PlayerPrefs.GetFloat("MusicSound", 60) / 100;
    }
}
