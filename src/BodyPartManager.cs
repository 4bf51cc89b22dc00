using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gives one limb of an enemy its own hit points and forwards every hit to the EnemyManager. Once
/// both the enemy and this part are at zero or below, Update strips the part's colliders, joints
/// and rigidbodies, spawns blood and scales it to nothing. Death pushes this part with the stored
/// hit force, or, once the part is dead, a Rigidbody found above it.
/// </summary>
public class BodyPartManager : MonoBehaviour
{
    [SerializeField] private GameObject bloodParticle;
    [SerializeField] private EnemyManager manager;

    [System.NonSerialized]
    public Vector3 deathForce = Vector3.zero;

    public Rigidbody rigid;
    private bool dead;
    private float hp;

    void Start()
    {
        // Read once in Start from the manager's hp at that moment; an enemy at 50 gives this part
        // 100.
        hp = manager.GetHp() * 2;
    }

    void Update()
    {
        if (manager.GetHp() <= 0 && hp <= 0 && !dead)
        {
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();
            Rigidbody[] rigids = gameObject.GetComponentsInChildren<Rigidbody>();
            CharacterJoint[] cHolders = gameObject.GetComponentsInChildren<CharacterJoint>();
            foreach (var c in colliders)
            {
                Destroy(c);
            }
            foreach (var cH in cHolders)
            {
                Destroy(cH);
            }
            foreach (var r in rigids)
            {
                Destroy(r);
            }

            Instantiate(bloodParticle, transform.position, transform.rotation);
            transform.localScale = Vector3.zero;
            dead = true;
        }
    }

    public void Death()
    {
        if (!dead)
        {
            rigid.AddForce(deathForce, ForceMode.Impulse);
        }
        else
        {
            Rigidbody body = transform.parent.gameObject.GetComponentInParent<Rigidbody>();
            if (body != null)
            {
                body.AddForce(deathForce, ForceMode.Impulse);
            }
        }

    }
    public void TakeDamage(float damage, Vector3 force, List<string> scoreStrings, int toAdd)
    {
        hp -= damage;
        deathForce = force;
        manager.TakeDamage(transform.position, damage, scoreStrings, toAdd);
        if (manager.killed)
        {
            Death();
        }
    }
}
