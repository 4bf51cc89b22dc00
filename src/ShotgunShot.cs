/*
 * A pellet that lives at most 3 seconds. On contact it spawns an impact effect facing along the
 * surface normal. If the struck object itself has a BodyPartManager, that part is damaged and
 * pushed along the pellet's forward direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShotgunShot : MonoBehaviour
{
    [SerializeField] private GameObject impact;
    public float damage;

    void Start()
    {
        Destroy(gameObject, 3f);
    }

    void OnCollisionEnter(Collision collision)
    {
        ContactPoint contact = collision.GetContact(0);
        Instantiate(impact, contact.point, Quaternion.LookRotation(contact.normal));
        EnemyManager manager = collision.gameObject.GetComponentInParent<EnemyManager>();
        BodyPartManager part = collision.gameObject.GetComponent<BodyPartManager>();
        if (part != null)
        {
            int amount = 40;
            List<string> cause = new List<string>() {"Shotgun\n" };
            part.TakeDamage(damage, transform.forward * 1000, cause, amount);
        }
        // Room-layer hits keep the pellet alive, so it continues until the 3-second timer removes
        // it.
        if (collision.gameObject.layer != LayerMask.NameToLayer("Room"))
        {
            Destroy(gameObject);
        }
    }
}
