/*
 * Reacts to an object tagged Player entering its trigger by activating one list of objects and
 * destroying another, and can deactivate the first list when the player leaves or destroy itself
 * after firing. Update removes destroyed entries from the activation list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateOnTrigger : MonoBehaviour
{
    [SerializeField] private List<GameObject> toActivate = new List<GameObject>();
    [SerializeField] private List<GameObject> toDestroy = new List<GameObject>();

    [SerializeField] private bool deactivateOnLeave;
    [SerializeField] private bool destroyafterActivation;

    private void Update()
    {
        foreach (GameObject t in toActivate)
        {
            // Removes at most one destroyed entry per frame and returns at once, since continuing
            // a foreach after List.Remove would throw InvalidOperationException.
            if (t == null)
            {
                toActivate.Remove(t);
                return;
            }
        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            foreach (GameObject t in toActivate)
            {
                t.SetActive(true);
            }
            foreach (GameObject t in toDestroy)
            {
                Destroy(t);
            }

            if(destroyafterActivation)
            {
                Destroy(gameObject);
            }

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && deactivateOnLeave)
        {
            foreach (GameObject t in toActivate)
            {
                t.SetActive(false);
            }
        }
    }
}
