using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays an Open animation when the player enters its trigger and Close when they leave. With
/// killLock set, the door will not open until every listed WaveManager has been destroyed, and two
/// sprites stay visible while the lock holds.
/// </summary>
public class AutoDoor : MonoBehaviour
{
    [SerializeField] private Animator anim;
    [SerializeField] private List<WaveManager> managers = new List<WaveManager>();

    [SerializeField] private bool killLock;
    [SerializeField] private GameObject killLockSprite1;
    [SerializeField] private GameObject killLockSprite2;

    private bool canOpen;

    void Start()
    {
        canOpen = !killLock;
    }

    void Update()
    {
        foreach (WaveManager manager in managers)
        {
            // Drops one destroyed manager per frame and returns, because removing inside the
            // foreach would break the enumeration; the lock check then waits for the next frame.
            if (manager == null)
            {
                managers.Remove(manager);
                return;
            }
        }

        if (killLock && managers.Count == 0)
        {
            canOpen = true;
        }

        killLockSprite1.GetComponent<SpriteRenderer>().enabled = !canOpen;
        killLockSprite2.GetComponent<SpriteRenderer>().enabled = !canOpen;
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" && canOpen)
        {
            anim.Play("Open");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            anim.Play("Close");
        }
    }
}
