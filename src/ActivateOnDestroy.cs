/*
 * Destroys its own GameObject destroyAfter seconds after Awake and, in OnDestroy, activates every
 * listed object, which Start can first hide.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivateOnDestroy : MonoBehaviour
{
    [SerializeField] private float destroyAfter = 5f;
    [SerializeField] private List<GameObject> toActivate = new List<GameObject>();

    [SerializeField] private bool deactivateGameobjectsAtStart;


    private void Awake()
    {
        // Scheduled in Awake, so the countdown starts before Start runs; with the default of 5,
        // OnDestroy fires about five seconds later.
        Destroy(gameObject, destroyAfter);
    }

    private void Start()
    {
        if (deactivateGameobjectsAtStart)
        {
            foreach (GameObject t in toActivate)
            {
                t.SetActive(false);
            }
        }
    }

    void OnDestroy()
    {
        foreach (GameObject t in toActivate)
        {
            t.SetActive(true);
        }
    }
}
