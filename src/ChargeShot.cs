/*
 * Runs the charged shot on the right mouse button: holding it starts the charge animation and
 * sound and turns off the regular gun, and releasing it calls shoot. shoot casts a ray from the
 * main camera along its forward axis and stops at the first Default-layer surface. Every enemy,
 * coin or destructible in front of that surface takes the shot. A coin passes the shot on through
 * Coin.GetClosestTarget, and a LineRendererShot tracer draws the chain of positions. A timer set
 * on each shot blocks the next charge until it runs out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChargeShot : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    Gun gun;
    [SerializeField]
    private Transform canonEnd;
    [SerializeField]
    ParticleSystem chargeParticle;
    [SerializeField]
    GameObject impact;
    [SerializeField]
    LineRendererShot linePrefab;
    [SerializeField]
    AudioSource shotSource;
    [SerializeField]
    AudioClip shotSound;
    [SerializeField]
    AudioClip chargeSound, maxChargeSound;
    [SerializeField]
    GameObject chargeSprite;
    [Range(3, 6.75f), SerializeField]
    float damage = 3;
    PlayerManager playerManager;
    /// <summary>
    /// After a shot, timer is set to cooldown plus 0.237, so the next charge can start 2.627
    /// seconds later. Update counts it down every frame, also below zero.
    /// </summary>
    float cooldown = 2.39f, timer;
    ParticleSystem go;
    bool isCharging;
    // Start is called before the first frame update
    void Start()
    {
        playerManager = gameObject.GetComponentInParent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;
        // A charge starts only once per press: isCharging stays true until release, and the timer
        // must have run out.
        if(Input.GetMouseButton(1) && !isCharging && timer <= 0f)
        {
            anim.Play("PiercerAltShot");
            isCharging = true;
            shotSource.loop = false;
            shotSource.clip = chargeSound;
            shotSource.Play();
        }
        if (isCharging)
        {
            // X and y scale grow with damage. At damage 3, Lerp(3, 6.75, 3/6.75) is about 4.67,
            // and times 0.02 that gives about 0.093. At 6.75 it reaches 0.135.
            chargeSprite.transform.localScale = new Vector3(Mathf.Lerp(3, 6.75f, damage / 6.75f), Mathf.Lerp(3, 6.75f, damage / 6.75f), Mathf.Lerp(3, 6.75f, damage)) * 0.02f;
            // The charge sound does not loop, so it ends on its own. Once it stops, the looping
            // max-charge sound plays for the rest of the hold.
            if(!shotSource.isPlaying)
            {
                shotSource.loop = true;
                shotSource.clip = maxChargeSound;
                shotSource.Play();
            }
            
        }
        // Releasing fires the shot at the damage set in its 3 to 6.75 range.
        if (isCharging && !Input.GetMouseButton(1))
        {
            shoot();
            anim.SetTrigger("AltShot");
            isCharging = false;
        }
        // The regular gun is off while charging and turns back on in the frame the shot is
        // released.
        gun.enabled = !isCharging;
        chargeSprite.SetActive(isCharging);
        
    }
    void shoot()
    {
        shotSource.loop = false;
        shotSource.clip = shotSound;
        shotSource.Play();
        timer = cooldown + 0.237f;
        playerManager.shakyCam(0.3f, 10);
        // Bit mask that selects the Enemy and Coin layers for the piercing ray.
        int mask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Coin");
            
        
        // toRay limits the piercing ray to the first Default-layer surface, so targets behind a
        // wall are not hit. With no wall in the way it stays infinite.
        float toRay = float.PositiveInfinity;
        if(Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hitO, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default")))
        {
            toRay = hitO.distance;
        }
        // RaycastAll returns every Enemy or Coin collider along the ray and ignores triggers, so
        // one shot pierces through all of them.
        foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.transform.position, Camera.main.transform.forward,toRay , mask, QueryTriggerInteraction.Ignore))
        {
            BodyPartManager bpm = hit.transform.GetComponent<BodyPartManager>();
            DestructibleEnvironement dest = hit.transform.GetComponent<DestructibleEnvironement>();
            Coin coin = hit.transform.GetComponent<Coin>();
            List<string> scoreStr = new List<string>();
            // Each hit is handled as a coin first, else as a body part, else as a destructible, so
            // only one branch runs per hit.
            if(coin != null)
            {
                LineRendererShot rend = Instantiate(linePrefab, canonEnd.position, Camera.main.transform.rotation);
                rend.pos.Add(canonEnd.position);
                rend.pos.Add(hit.point);
                List<Vector3> lastCoinPos = new List<Vector3>();

                // GetClosestTarget appends the positions of chained coins and the final weak spot
                // to lastCoinPos. Those positions extend the tracer past this coin.
                coin.GetClosestTarget(lastCoinPos,damage);
                foreach(Vector3 pos in lastCoinPos) 
                { 
                    rend.pos.Add(pos);  
                }
            }
            else if(bpm != null)
            {
                int toAdd = 0;
                if (bpm != null)
                {
                    // A headshot and close range each add the base damage once. At damage 3, a
                    // headshot under 3 units deals 9 and scores 80 + 40 + 40 = 160.
                    float damageFinal = damage;
                    if (hit.collider.name.Contains("Head"))
                    {
                        damageFinal += damage;
                        scoreStr.Add(" +HeadShot\n");
                        toAdd += 80;
                    }
                    if (hit.distance < 3)
                    {
                        damageFinal += damage;
                        scoreStr.Add(" +Critical\n");
                        toAdd += 40;
                    }
                    scoreStr.Add("ChargedShot\n");
                    toAdd += 40;
                    Vector3 pushForce = (hit.point - Camera.main.transform.position).normalized;
                    // The body part gets the final damage and a fixed force along this object's
                    // forward axis. A separate impulse of base damage then pushes it along the
                    // camera-to-hit direction.
                    bpm.TakeDamage(damageFinal , transform.forward * 100 * 10, scoreStr, toAdd);
                    bpm.rigid.AddForce(pushForce * damage, ForceMode.Impulse);
                }
            }
            else if(dest)
            {
                Destroy(dest.gameObject);
            }
            // An impact effect spawns at every hit, whichever branch ran.
            Instantiate(impact, hit.point, Quaternion.FromToRotation(canonEnd.position, hit.point));
        }
        int layerMask = 1 << LayerMask.NameToLayer("Default");
        // A second Default-layer ray draws the plain tracer to the wall. If it hits nothing, no
        // tracer is drawn.
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out RaycastHit hit2, float.PositiveInfinity, layerMask, QueryTriggerInteraction.Ignore))
        {
            LineRendererShot rend2 = Instantiate(linePrefab, canonEnd.position, Camera.main.transform.rotation);
            rend2.pos.Add(canonEnd.position);
            rend2.pos.Add(hit2.point);
        }
    }
}
