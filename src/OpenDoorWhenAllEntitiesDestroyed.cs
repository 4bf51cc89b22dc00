using System.Collections.Generic;
using UnityEngine;

public class OpenDoorWhenAllEntitiesDestroyed : MonoBehaviour
{
    [SerializeField]
    private Animator anim;

    [SerializeField] private List<GameObject> managers = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        // Removing from a list while looping over it would throw, so one destroyed entry goes per
        // frame and the loop leaves at once.
        foreach (GameObject manager in managers)
        {
            if(manager == null)
            {
                managers.Remove(manager);
                return;
            }
        }

        // Opens once the list is empty, then disables itself so the animation plays one time.
        if (managers.Count == 0)
        {
            anim.Play("Open");
            this.enabled = false;
        }

    }
}
