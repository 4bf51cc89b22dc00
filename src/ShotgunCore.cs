/*
 * Explodes a core when it touches anything outside the Room layer; Room hits leave it intact. The
 * explosion effect is removed after one second. Every Enemy- or Player-layer collider within 4
 * units is then hit: body parts take the stored damage, pushed away from the blast at 1000, and
 * players take 40.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotgunCore : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [SerializeField] private GameObject explosionPrefab;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer != LayerMask.NameToLayer("Room"))
        {
            Destroy(Instantiate(explosionPrefab, transform.position, Quaternion.identity), 1);
            // Each layer index becomes one bit in the mask, so OverlapSphere returns only
            // colliders on those two layers.
            int layermask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Player");
            Collider[] colliders = Physics.OverlapSphere(transform.position, 4, layermask);
            // A character with several colliders in range is hit once per collider and can take
            // damage more than once per explosion.
            foreach (Collider c in colliders)
            {
                BodyPartManager bodyPartManager = c.gameObject.GetComponentInParent<BodyPartManager>();
                if (bodyPartManager != null)
                {
                    int amount = 40;
                    List<string> cause = new List<string>() { "CoreEject\n" };
                    bodyPartManager.TakeDamage(damage, (bodyPartManager.transform.position - transform.position).normalized * 1000, cause, amount);
                }
                PlayerManager player = c.gameObject.GetComponentInParent<PlayerManager>();
                if (player != null)
                {
                    player.TakeDamage(40, true, 10);
                }
            }
            Destroy(gameObject);
        }
    }
}
