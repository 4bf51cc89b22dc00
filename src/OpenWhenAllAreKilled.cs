using System.Collections.Generic;
using UnityEngine;

public class OpenWhenAllAreKilled : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField] private List<WaveManager> managers = new List<WaveManager>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Removes one destroyed manager per frame and returns at once, since the list cannot
        // change during the loop.
        foreach (WaveManager manager in managers)
        {
            if(manager == null)
            {
                managers.Remove(manager);
                return;
            }
        }

        // An empty list opens the door on the first frame.
        if (managers.Count == 0)
        {
            anim.Play("Open");
            this.enabled = false;
        }

    }
}
