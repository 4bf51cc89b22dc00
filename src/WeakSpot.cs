/*
 * Turns a hit on a weak spot into multiplied damage on its body part. With the default multiplier
 * of 2, a 10 damage hit deals 20, labelled " +Headshot", with no knockback.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeakSpot : MonoBehaviour
{
    [SerializeField] private float damageMultiplier = 2 ;
    [SerializeField] private string bodyString = "Headshot";
    [SerializeField] private BodyPartManager bodyPart;
    private PlayerManager playerManager;
    public EnemyManager manager;

    private void Start()
    {
        playerManager = FindObjectOfType<PlayerManager>();
    }

    private void Update()
    {


    }

    public void GotHit(float damage)
    {
        // An empty bodyString makes the spot ignore hits.
        if (bodyString !="")
        {
            // A killing hit on a weak spot scores 100, not the 40 used elsewhere.
            int toAdd = 100;
            List<string> strings = new List<string>();
            strings.Add(" +" + this.bodyString + "\n");
            if (bodyPart != null)
            {
                bodyPart.TakeDamage(damage * this.damageMultiplier, Vector3.zero, strings, toAdd);
            }
        }
    }
}
