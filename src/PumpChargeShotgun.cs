/*
 * Runs a chargeable pump shotgun whose charge, powerLevel, goes from -1 to 3 and drives both a
 * fill gauge and what a trigger pull does. Right-click plays the Pump animation, and
 * PowerUpShotgun raises the charge one step. In the idle pump state, Fire1 fires a pellet spread
 * at levels 0 to 2 or a close blast at level 3. Every shot sets the charge to -1, which forces a
 * Pump before the next shot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PumpChargeShotgun : MonoBehaviour
{
    [SerializeField] private float maxDmg;
    [SerializeField] private ParticleSystem muzzleFalsh;
    [SerializeField] private ParticleSystem impact;
    [SerializeField] private Transform cannonEnd;
    [SerializeField] private LineRendererShot linePrefab;
    [SerializeField] private GameObject shellPrefab;
    [SerializeField] private GameObject explosionPrefab;
    [SerializeField] private AudioSource gunSource;
    [SerializeField] private AudioSource pumpSource;
    [SerializeField] private Image chargeLevel;
    [SerializeField] private Animator anim;

    private PlayerManager playerManager;

    public int ID;

    /// <summary>
    /// -1 marks the spent state after a shot; 0 to 3 are the charge steps.
    /// </summary>
    private int powerLevel;
    private float clignoTimer;

    // Start is called before the first frame update
    void Start()
    {
        if(anim == null)
        {
            anim = this.GetComponentInParent<Animator>();
        }

        playerManager = GetComponentInParent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {

        // The gauge fills a quarter per step: -1 gives 0, 0 gives 0.25 and 3 gives 1. Its colour
        // moves from cyan toward red as it fills, so 0.25 gives (0.25, 0.75, 0.75).
        chargeLevel.fillAmount = 0.25f * (powerLevel+1);
        chargeLevel.color = new Color(chargeLevel.fillAmount, 1 - chargeLevel.fillAmount, 1 - chargeLevel.fillAmount, chargeLevel.color.a);
        if (powerLevel >= 3)
        {
            // At full charge the gauge's alpha flips between a and 1 - a every 0.2 seconds, so it
            // blinks.
            clignoTimer -= Time.deltaTime;
            if (clignoTimer < 0)
            {
                chargeLevel.color = new Color(chargeLevel.color.r, chargeLevel.color.g, chargeLevel.color.b, 1 - chargeLevel.color.a);
                clignoTimer = 0.2f;
            }
        }
        // Input is ignored while the game is paused or when the cannon or the animator is missing.
        if(Time.timeScale != 0 && cannonEnd!=null && anim != null)
        {
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("IdlePump"))
            {
                if (powerLevel < 0)// Check if on reset state
                {
                    anim.Play("Pump");
                    return;
                }
                if (Input.GetButton("Fire1"))
                {
                    if (powerLevel < 0) return;
                    else if (powerLevel < 3)
                    {
                        ShotgunShot();
                    }
                    else
                    {
                        PumpExplosion();
                    }
                    clignoTimer = 0.2f;
                }
                else if(Input.GetMouseButton(1)) //right button to power up the shotgun
                {
                    anim.Play("Pump");
                }
            }
        }
    }

    private void ShotgunShot()
    {
        gunSource.Play();
        Instantiate(muzzleFalsh, cannonEnd.position, cannonEnd.rotation);
        playerManager.shakyCam(1, 20);
        anim.SetTrigger("Shoot");
        int shellCount = 0;
        // Pellet count grows with the charge: 10, 16 or 24 pellets for levels 0, 1 and 2.
        if (powerLevel == 0) shellCount = 10;
        else if (powerLevel == 1) shellCount = 16;
        else if (powerLevel == 2) shellCount = 24;
        for(int i = 0; i < shellCount; i++)
        {
            // Each pellet spawns one unit ahead of the camera, with pitch and yaw tilted at random
            // by up to 2 degrees either way, and then gets an impulse of 100 along its own
            // forward.
            GameObject shot = Instantiate(shellPrefab,
                Camera.main.transform.position + Camera.main.transform.forward, 
                Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x + UnityEngine.Random.Range(2f, -2f), Camera.main.transform.rotation.eulerAngles.y + UnityEngine.Random.Range(2f, -2f), Camera.main.transform.rotation.eulerAngles.z));
            shot.GetComponent<Rigidbody>().AddForce(shot.transform.forward * 100, ForceMode.Impulse);
            shot.GetComponent<ShotgunShot>().damage = maxDmg;

        }
        powerLevel = -1;
    }
    private void PowerUpShotgun()
    {
        pumpSource.Play();
        powerLevel++;
        // Caps the charge at 3; from the spent -1 state, one call brings it to 0.
        if (powerLevel > 3) powerLevel = 3;
    }
    private void PumpExplosion()
    {
        Destroy(Instantiate(explosionPrefab, this.transform.position, Quaternion.identity), 1);
        // Hits only the Player and Enemy layers within a radius of 4, so the blast can also damage
        // the player holding the gun.
        int mask = 1 << LayerMask.NameToLayer("Player") | 1 << LayerMask.NameToLayer("Enemy");
        Collider[] cols = Physics.OverlapSphere(this.transform.position, 4, mask);
        foreach (Collider col in cols)
        {
            BodyPartManager bodyPart = col.gameObject.GetComponent<BodyPartManager>();
            if (bodyPart != null)
            {
                // A killing hit scores 40, as a nail hit does.
                int toAdd = 40 ;
                List<string> strings = new List<string>();
                strings.Add("CoreEject\n");
                // Body parts take 10 damage and are pushed away from the gun by 1000 times their
                // offset, so parts farther out are pushed harder.
                bodyPart.TakeDamage(10, (bodyPart.transform.position - this.transform.position) * 1000, strings, toAdd);
            }
            else
            {
                // A collider without a body part is checked for a PlayerManager up its hierarchy;
                // a player found this way takes 50 damage.
                PlayerManager playerManager = col.gameObject.GetComponentInParent<PlayerManager>();
                if (playerManager != null)
                {
                    playerManager.TakeDamage(50, true, 10f);
                }
            }
        }
        powerLevel = -1;
        return;
    }
}
