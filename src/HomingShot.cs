/*
 * Enemy projectile that flies straight toward the point half a unit above the player's position at
 * spawn and hurts the player on contact. Once a melee parry calls sendBack, it flies along the
 * camera's view eight times faster and explodes on enemies. Its Rigidbody velocity is overwritten
 * every frame, so collision forces never bend its path.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomingShot : MonoBehaviour
{
    GameObject target = null;

    [SerializeField]
    float speed;
    [SerializeField]
    GameObject explosionPrefab;
    [SerializeField]
    Rigidbody rigid;
    PlayerManager playerManager;

    bool sentBack = false;

    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player");
        playerManager = FindObjectOfType<PlayerManager>();
        if(playerManager != null)
        {
            transform.rotation = Quaternion.LookRotation(playerManager.transform.position + Vector3.up/2 - transform.position);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(playerManager == null)
        {
            gameObject.SetActive(false);
        }
        rigid.velocity = transform.forward * speed;
    }

    public void sendBack(Vector3 senderPos)
    {
        sentBack = true;
        gameObject.layer = 12;
        transform.rotation = Camera.main.transform.rotation;
        // Eight times faster: a speed of 5 becomes 40.
        speed *= 8;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Contacts with the melee collider, the room layer or colliders on its own layer are
        // ignored; sendBack changes that layer, so the filter changes with it.
        if(collision.collider.gameObject.name != "MeleeCollider" && collision.collider.gameObject.layer != LayerMask.NameToLayer("Room") && collision.collider.gameObject.layer != gameObject.layer)
        {


            if (sentBack)
            {
                // Every BodyPartManager within 4 units takes 5 damage pushed away from the blast,
                // each scoring 40 as Friendly Fire.
                Collider[] cols = Physics.OverlapSphere(transform.position, 4.0f);
                List<Transform> alreadyHitColliders = new List<Transform>();

                GameObject effect = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
                Destroy(effect, 1);

                foreach (Collider c in cols)
                {
                        BodyPartManager manager = c.gameObject.GetComponent<BodyPartManager>();
                        if (manager != null)
                        {
                            int Score = 0;
                            List<string> hitpoints = new List<string>();

                            hitpoints.Add("Friendly Fire\n");
                            Score += 40;

                            manager.TakeDamage(5, (manager.transform.position - transform.position).normalized * 1000, hitpoints, Score);

                        }
                    
                }
                Destroy(gameObject);
            }
            else
            {
                // An unreflected shot deals 25 only to colliders whose name contains Player, but
                // it disappears on any other accepted contact.
                if (collision.collider.gameObject.name.Contains("Player"))
                {
                    playerManager.TakeDamage(25, true, 10);
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnDestroy()
    {
    }
}
