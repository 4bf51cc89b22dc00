/*
 * On a right-click, casts a ray from the main camera's centre and, unless it hits a plank, plants
 * a magnet at the hit point as a child of the struck object, then spawns a shot line from the
 * cannon end to that point.
 */
using UnityEngine;

public class MagnetShot : MonoBehaviour
{
    [SerializeField] private GameObject prefabMagnet;
    [SerializeField] private Transform cannonEnd;
    [SerializeField] private LineRendererShot linePrefab;
    [SerializeField] private float damage;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            ShootMagnet();
        }
    }

    private void ShootMagnet()
    {
        RaycastHit hit;
        // Sets one bit for the Room layer and one for this object's layer, then inverts them, so
        // the ray hits every other layer; with Room on layer 8 and this object on 9, the mask
        // before inversion is 0x300.
        int mask = 1 << LayerMask.NameToLayer("Room") | 1 << this.gameObject.layer;
        mask = ~mask;
        
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hit, Mathf.Infinity, mask))
        {
            if (!hit.collider.name.Contains("Plank"))
            {
                GameObject magnet = Instantiate(prefabMagnet, hit.point, Quaternion.Euler(this.transform.rotation.eulerAngles.x, this.transform.rotation.eulerAngles.y, this.transform.rotation.eulerAngles.z));
                magnet.transform.parent = hit.collider.gameObject.transform;
                LineRendererShot line = Instantiate(linePrefab, this.cannonEnd.position, Camera.main.transform.rotation);

                line.pos.Add(this.cannonEnd.position);
                line.pos.Add(hit.point);
            }
        }
    }

}
