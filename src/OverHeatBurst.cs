/*
 * Fires a right-click burst of nails from a charge meter. The charge grows by 25 per second up to
 * 100, and each burst costs 50. A full meter therefore allows two bursts back to back, and 50
 * spent refills in 2 seconds. The Gun component stays disabled for as long as a burst runs.
 */
using UnityEngine;

public class OverHeatBurst : MonoBehaviour
{
    [SerializeField] private float chargeLevel = 100;

    [SerializeField] private GameObject nailPrefab;
    [SerializeField] private Transform cannonEnd;
    [SerializeField] private GameObject MuzzleFlash;
    [SerializeField] private Gun gunScript;

    [HideInInspector]
    public bool isShooting;
    private int shotFired;

    [SerializeField] private GameObject gunSound;
    private PlayerManager playerManager;

    private void Start()
    {
        playerManager = GetComponentInParent<PlayerManager>();
    }

    void Update()
    {
        gunScript.enabled = !isShooting;
        //Charging
        chargeLevel += Time.deltaTime * 25;
        if (chargeLevel > 100)
            chargeLevel = 100;
        //Shooting
        if (Input.GetMouseButtonDown(1) && chargeLevel >= 50 && !isShooting)
        {
            shotFired = 0;
            isShooting = true;
            chargeLevel -= 50;
        }


        // Each frame of a burst shakes the camera and spawns a flash, a nail with up to one degree
        // of random pitch and yaw, and a sound parented to the nail. The burst lasts 57 frames, so
        // its length depends on frame rate: about 0.95 s at 60 fps.
        if (isShooting && shotFired < 57)
        {
            playerManager.shakyCam(Time.deltaTime, 25);
            shotFired++;
            GameObject flash = Instantiate(MuzzleFlash, cannonEnd);
            GameObject nail = Instantiate(nailPrefab, cannonEnd.position, Quaternion.Euler(transform.rotation.eulerAngles.x + Random.Range(1f, -1f), transform.rotation.eulerAngles.y + Random.Range(1f, -1f), transform.rotation.eulerAngles.z));
            nail.GetComponent<Rigidbody>().AddForce(nail.transform.forward * 80, ForceMode.VelocityChange);
            Instantiate(gunSound, nail.transform);
        }
        else if (shotFired >= 57)
        {
            // shotFired stays at 57 after a burst, so this branch runs every idle frame until the
            // next trigger resets the count.
            isShooting = false;
        }
    }
}
