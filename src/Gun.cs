/*
 * Fires the player's weapon while Fire1 is held, limited by a cooldown, in one of three styles
 * chosen by shotType. Hitscan shots raycast from the camera, spawn a fading trail through
 * LineRendererShot, chain through coins and damage body parts. Shotgun and nail shots spawn
 * physics projectiles whose scripts get maxDmg as their damage. Start finds the camera, animator
 * and PlayerManager in the parents, and OnEnable restores the pose held in baseLocalPos and
 * baseRot, which ShopBuyPanel.EquipGun fills.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gun : MonoBehaviour
{

    [SerializeField]
    float maxDmg;
    [SerializeField]
    ParticleSystem muzzleFalsh;
    [SerializeField]
    ParticleSystem impact;
    [SerializeField]
    private float attackSpeed;
    [SerializeField]
    private LineRendererShot linePrefab = null;
    [SerializeField]
    private ShotType shotType = ShotType.HITSCAN;
    [SerializeField]
    private GameObject nailPrefab;
    [SerializeField]
    private GameObject shellPrefab;

    [SerializeField]
    private AudioSource gunSource;
    [SerializeField]
    private AudioClip gunSound;

    public enum ShotType
    {
        HITSCAN,
        SHOTGUN,
        NAIL
    }

    PlayerManager playerManager;

    Camera fpsCam;

    [SerializeField]
    Transform cannonEnd;

    [SerializeField]
    Animator anim;

    bool ready = false;

    [HideInInspector]
    public Vector3 baseLocalPos;
    [HideInInspector]
    public Quaternion baseRot;

    /// <summary>
    /// Cooldown counter that counts down in Update and is reset to attackSpeed each time the switch
    /// runs; with attackSpeed 0.2 at 60 fps, a shot fires about every 12 frames.
    /// </summary>
    float baseAttackSPeed;

    public int ID;
    // Start is called before the first frame update
    void Start()
    {
        if(anim == null)
        {
            anim = GetComponentInParent<Animator>();
        }

        fpsCam = GetComponentInParent<Camera>();
        playerManager = GetComponentInParent<PlayerManager>();
        ready = true;
    }

    // Update is called once per frame
    void Update()
    {

        // No firing while time is paused (shop, parry), without a cannonEnd, or once the player's
        // hp is at or below zero; the cooldown also stops counting then.
        if(Time.timeScale !=0 && cannonEnd != null && playerManager.hp >0)
        {

            baseAttackSPeed -= Time.deltaTime;
            if (Input.GetButton("Fire1"))
            {
                if (anim != null)
                {
                    anim.SetBool("Shooting", true);
                }

                if (baseAttackSPeed <= 0)
                {
                    switch (shotType)
                    {
                        case ShotType.HITSCAN:
                            muzzleFalsh.Play();
                            Shoot();
                            break;
                        case ShotType.SHOTGUN:
                            if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
                            {
                                ShotgunShot();
                            }
                            break;
                        case ShotType.NAIL:
                            ShootNail();
                            break;
                        default:
                            break;
                    }
                    // The cooldown restarts even when the shotgun case skipped its shot because
                    // the animator was not in Idle.
                    baseAttackSPeed = attackSpeed;

                   
                }
            }
            else
            {
                if (anim != null)
                {
                    anim.SetBool("Shooting", false);
                }
            }
        }

        
    }

    void Shoot()
    {
        gunSource.clip = gunSound;
        gunSource.Play();
        RaycastHit hit;
        int mask = 1 << LayerMask.NameToLayer("Room")|1<<gameObject.layer; // Layers of the room and of the gun itself.
        mask = ~mask;// Collide against everything except those layers. The ~ operator inverts the bitmask.

        if (anim != null)
        {
            anim.Play("Shoot");
        }
        if (Physics.Raycast(fpsCam.transform.position, fpsCam.transform.forward, out hit, Mathf.Infinity, mask))
        {
            // A hit on a collider whose name contains Plank produces no trail, damage or impact
            // effect.
            if (!hit.collider.name.Contains("Plank"))
            {

                BodyPartManager body = hit.transform.GetComponent<BodyPartManager>();
                Coin coin = hit.transform.GetComponent<Coin>();

                List<string> hitpoints = new List<string>();

                // The trail's points are added right after Instantiate; LineRendererShot reads
                // them in its Start, which runs later, before its first Update.
                LineRendererShot shot = Instantiate(linePrefab, cannonEnd.position, Camera.main.transform.rotation);
                shot.pos.Add(cannonEnd.position);
                shot.pos.Add(hit.point);

                // A coin hit extends the trail with the positions coin.GetClosestTarget puts into
                // the list.
                if(coin != null)
                {
                    List<Vector3> lastCoinPos = new List<Vector3>();
                    coin.GetClosestTarget(lastCoinPos, maxDmg);
                    foreach (Vector3 pos in lastCoinPos)
                    {
                        shot.pos.Add(pos);
                    }
                }

                if (body != null)
                {
                    Vector3 dir = (hit.point - fpsCam.transform.position).normalized;
                    int Score = 0;
                    // Damage stacks in steps of maxDmg: with maxDmg 10, a head collider hit from 2
                    // units deals 30 and scores 40 + 20 + 20 = 80, while a body hit from farther
                    // deals 10 and scores 20.
                    float dmg = maxDmg;
                    if (hit.collider.name.Contains("Head"))
                    {
                        dmg += maxDmg;
                        hitpoints.Add(" +HeadShot\n");
                        Score += 40;

                    }

                    if (hit.distance < 3)
                    {
                        dmg += maxDmg;
                        hitpoints.Add(" +Critical\n");
                        Score += 20;
                    }

               
                     

                    hitpoints.Add("Gun\n");
                    Score += 20;

                    body.TakeDamage(dmg, transform.forward * 1000, hitpoints, Score);
                   
                    // Besides the knockback passed to TakeDamage, the hit rigidbody gets an
                    // impulse along the camera-to-hit direction scaled by maxDmg.
                    body.rigid.AddForce(dir * maxDmg, ForceMode.Impulse);
                }

                ParticleSystem shotImpact = Instantiate(impact, hit.point, Quaternion.LookRotation(hit.normal));
            }
        }
    }

    void ShootNail()
    {
        gunSource.clip = gunSound;
        gunSource.Play();
        Instantiate(muzzleFalsh, cannonEnd);
        playerManager.shakyCam(attackSpeed, 0);
        // Each nail is rotated by a random offset between -1 and 1 degree on x and y, then pushed
        // with an impulse of 40 along its own forward.
        GameObject shell = Instantiate(nailPrefab, cannonEnd.position, Quaternion.Euler(transform.rotation.eulerAngles.x + Random.Range(1f, -1f), transform.rotation.eulerAngles.y + Random.Range(1f, -1f), transform.rotation.eulerAngles.z));
        shell.GetComponent<Rigidbody>().AddForce(shell.transform.forward * 40, ForceMode.Impulse);
        shell.GetComponent<Nail>().damage = maxDmg;
    }

    void ShotgunShot()
    {
        gunSource.clip = gunSound;
        gunSource.Play();
        Instantiate(muzzleFalsh, cannonEnd.position, cannonEnd.rotation);
        playerManager.shakyCam(1, 20);
        anim.Play("None");
        anim.Play("Shoot");

        // Twelve pellets spawn one unit in front of the camera, each with up to 2 degrees of
        // random spread on x and y, an impulse of 100 and the full maxDmg as its own damage.
        for (int i = 0; i < 12; i++)
        {

            GameObject shell = Instantiate(shellPrefab, Camera.main.transform.position + Camera.main.transform.forward, Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x + Random.Range(2f, -2f), Camera.main.transform.rotation.eulerAngles.y + Random.Range(2f, -2f), Camera.main.transform.rotation.eulerAngles.z));
            shell.GetComponent<Rigidbody>().AddForce(shell.transform.forward * 100, ForceMode.Impulse);
            shell.GetComponent<ShotgunShot>().damage = maxDmg;
        }
    }



    void OnEnable()
    {
        // ready is still false on the first enable, which Unity runs before Start, so the prefab's
        // own pose is kept until a later re-enable restores the stored one.
        if (ready)
        {
            transform.localPosition = baseLocalPos;
            transform.localRotation = baseRot;
        }
    }
}
