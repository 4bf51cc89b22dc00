/*
 * The first time a collider whose name contains Player enters, this raises the player's checkpoint
 * count and saves their position here. It then removes itself so it counts only once.
 */
using System;
using System.Linq;
using UnityEngine;

public class CheckPoint : MonoBehaviour
{
    [SerializeField]
    PlayerManager manager;
    // Start is called before the first frame update
    void Start()
    {
        if(manager == null)
        {
            manager = GameObject.FindObjectOfType<PlayerManager>();
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if(other.name.Contains("Player"))
        {
            manager.currentCeckpoint += 1;
            manager.SavePlayer(transform.position);
            Destroy(gameObject);
        }
    }
}
