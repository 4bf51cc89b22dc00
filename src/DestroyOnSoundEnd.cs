using System.Collections.Generic;
using UnityEngine;

public class DestroyOnSoundEnd : MonoBehaviour
{
    [SerializeField]
    List<AudioSource> sources = new List<AudioSource>();
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        foreach(AudioSource source in sources) 
        {
            if (!source.isPlaying)
            {
                // Returning right after Remove keeps the foreach from continuing over a changed
                // list, so at most one finished source goes per frame.
                sources.Remove(source);
                // Only the AudioSource component is destroyed, not its GameObject.
                Destroy(source);
                return;
            }
        }
        
    }
}
