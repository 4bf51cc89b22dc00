/*
 * Kills whatever enters its trigger: a body part takes overwhelming damage labelled Minced, and a
 * collider under a PlayerManager sets that player's hp to zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grinder : MonoBehaviour
{
    GameObject target = null;
    PlayerManager playerManager = null;
    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player");
        playerManager = target.GetComponent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        BodyPartManager manager = other.GetComponent<BodyPartManager>();
        if(manager != null)
        {
            List<string> hitpoints = new List<string>();
            hitpoints.Add("Minced\n");
            // Deals 9999 damage with no push and a score of 60; both checks run independently, so
            // one collider can trigger both.
            manager.TakeDamage(9999, Vector3.zero, hitpoints, 60);
        }

        PlayerManager player = other.GetComponentInParent<PlayerManager>();

        if (player != null)
        {
            player.hp = 0;
        }
    }
}
