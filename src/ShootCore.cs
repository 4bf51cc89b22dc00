/*
 * Charges and fires a core on the right mouse button. A press starts charging only while the base
 * animator layer is in Idle, and Gun is disabled while charging. Holding fills the charge image
 * and fades its colour toward red. Releasing calls shoot, which resets the image, plays the shot
 * clip, shakes the camera and launches a ShotgunCore. The core's speed follows how long the button
 * was held.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShootCore : MonoBehaviour
{
    [SerializeField] private float chargeTime = 0.932f;
    [SerializeField] private Animator anim;
    [SerializeField] private GameObject corePrefab;
    [SerializeField] private Transform cannonEnd;
    [SerializeField] private float maxDmg;
    [SerializeField] private Gun gun;
    private PlayerManager playerManager;
    private float charge;
    private bool isCharging = false;
    [SerializeField] private AudioSource gunSource;
    [SerializeField] private AudioClip gunSound;
    [SerializeField] private AudioClip chargeSound;
    [SerializeField] private AudioClip maxChargeGunSound;
    [SerializeField] private Image chargeImage;

    // Start is called before the first frame update
    void Start()
    {
        playerManager = GetComponentInParent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1)) {
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle") && !isCharging)
            {
                charge = 0;
                isCharging = true;
                gunSource.loop = false;
                gunSource.clip = chargeSound;
                gunSource.Play();
            }
        }
        if(isCharging)
        {
            // The charge clip is set not to loop, so isPlaying goes false once it ends. The
            // max-charge clip then replaces it and loops until shoot swaps in the shot clip.
            if(!gunSource.isPlaying)
            {
                gunSource.clip = maxChargeGunSound;
                gunSource.loop = true;
                gunSource.Play();
            }
            // The colour uses the ratio from before this frame's increment. A ratio of 0 gives
            // (0,1,1), cyan, and a ratio of 1 gives (1,0,0), red.
            chargeImage.color = new Color(charge / chargeTime, 1-charge / chargeTime, 1 - charge / chargeTime);
            chargeImage.fillAmount = charge / chargeTime;
            charge += Time.deltaTime;
            // The clamp holds the ratio at most 1, so the fill and colour stop changing after
            // chargeTime seconds of holding.
            charge = Mathf.Clamp(charge, 0f, chargeTime);
        }
        if (Input.GetMouseButtonUp(1) && isCharging)
        {
            shoot();
            anim.Play("CoreShoot");
        }
        // This runs after the release check, so Gun is re-enabled on the same frame that shoot
        // clears isCharging.
        gun.enabled = !isCharging;
    }

    void shoot()
    {
        chargeImage.fillAmount = 0.25f;
        chargeImage.color = Color.cyan;
        isCharging = false;
        gunSource.loop = false;
        gunSource.clip = gunSound;
        gunSource.Play();
        playerManager.shakyCam(1,50);
        // The core spawns one unit ahead of the main camera and takes its rotation, so it flies
        // along the view direction.
        GameObject core = Instantiate(corePrefab, Camera.main.transform.position + Camera.main.transform.forward, Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x, Camera.main.transform.rotation.eulerAngles.y, Camera.main.transform.rotation.eulerAngles.z));
        // Launch speed scales with charge held, from 0 to 100; half of chargeTime gives 50. Lerp
        // clamps the ratio at 1.
        core.GetComponent<Rigidbody>().AddForce(core.transform.forward * 100 * Mathf.Lerp(0,1,charge/chargeTime), ForceMode.VelocityChange);
        // Damage is always maxDmg; only the launch speed depends on charge.
        core.GetComponent<ShotgunCore>().damage = maxDmg;
    }
}
