/*
 * Drives a fired nail that, while free, is pulled toward the scene's magnets one after another
 * and, on striking an enemy, sticks in it and deals damage. Each frame Update re-collects all
 * magnets and keeps an index into them. A loose nail steers by physics toward the current magnet's
 * NailTarget, while a stuck nail only advances the index as the root it is lodged in nears a
 * magnet. A coroutine destroys the nail after 10 seconds unless an enemy hit stops it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VFX_Ball;
public class Nail : MonoBehaviour
{
    [SerializeField] private Rigidbody rigid;
    [SerializeField] private Collider collider;
    [Range(0,500)]
    [SerializeField] private float pullForce;
    [SerializeField] private TrailRenderer trail;
    public float damage = 0.19f;
    private int currentMagnetTarget;
    private Magnet currentMagnet;
    private Magnet[] magnets;
    // Start is called before the first frame update
    void Start()
    {
        // The coroutine is started by name so that OnCollisionEnter can stop it by the same name.
        StartCoroutine("DestroyNail", 10f);
        if (collider == null)
            collider = GetComponent<Collider>();
        if (rigid == null)
            rigid = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.transform.parent == null)
        {
            // Keeps the nail pointing along its flight path.
            this.transform.rotation = Quaternion.LookRotation(rigid.velocity.normalized);
            magnets = FindObjectsOfType<Magnet>();
            if (currentMagnet == null && magnets.Length != 0)
            {
                currentMagnetTarget = 0;
                currentMagnet = magnets[currentMagnetTarget];
            }
            else if (currentMagnet != null)
            {
                // The pull grows with distance: with pullForce 10 and the target 5 units away, the
                // force toward it is 10 × 9.81 × 5 × 2 = 981, plus a steady forward push of
                // pullForce on the next line.
                rigid.AddForce((currentMagnet.NailTarget.transform.position - this.transform.position).normalized * pullForce * 9.81f * Vector3.Distance(this.transform.position, currentMagnet.NailTarget.transform.position) * 2);
                rigid.AddForce(this.transform.forward.normalized * pullForce);

                // Within 2 units the nail moves on to the next magnet, wrapping to index 0 after
                // the last one.
                if (Vector3.Distance(this.transform.position, currentMagnet.NailTarget.transform.position) < 2)
                {
                    currentMagnetTarget += 1;
                    if (currentMagnetTarget >= magnets.Length)
                    {
                        currentMagnetTarget = 0;
                    }
                    currentMagnet = magnets[currentMagnetTarget];
                }
            }
        }
        else
        {
            // Walks up to the topmost parent, the object the nail is lodged in, and compares its
            // position with the current magnet below.
            Transform current = this.transform.parent;
            while(current.parent!=null) 
            {
                current = current.parent;
            }
            magnets = FindObjectsOfType<Magnet>();

            if (currentMagnet == null && magnets.Length != 0)
            {
                currentMagnetTarget = 0;
                currentMagnet = magnets[currentMagnetTarget];
            }
            else if (currentMagnet != null && Vector3.Distance(current.transform.position,currentMagnet.transform.position) < 1)
            {
                currentMagnetTarget += 1;
                if (currentMagnetTarget >= magnets.Length)
                {
                    currentMagnetTarget = 0;
                }
                currentMagnet = magnets[currentMagnetTarget];
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Enemy") || collision.gameObject.layer == LayerMask.NameToLayer("DeadEnemy"))
        {
            // Stopping the timer keeps the lodged nail with its host; removing the trail,
            // rigidbody and collider turns it into a passive attachment.
            StopCoroutine("DestroyNail");
            Destroy(trail);
            Destroy(collider);
            Destroy(rigid);
            this.transform.position += this.transform.forward * (collider.bounds.size.z / 2);
            this.transform.parent = collision.collider.gameObject.transform;
            EnemyManager manager = collision.gameObject.GetComponentInParent<EnemyManager>();
            BodyPartManager bodyPart = collision.gameObject.GetComponent<BodyPartManager>();
            if (bodyPart != null)
            {
                int toAdd = 40;
                List<string> strings = new List<string>();
                strings.Add("Shotgun\n");
                // Enemies whose manager name contains "Malicious Face" take double damage.
                if (manager.name.Contains("Malicious Face"))
                {
                    bodyPart.TakeDamage(damage * 2, this.transform.forward * 1000 , strings, toAdd);
                }
                else
                {
                    bodyPart.TakeDamage(damage, this.transform.forward * 1000, strings, toAdd);
                }
            }
        }
    }


    IEnumerator DestroyNail(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(this.gameObject);
    }
}
