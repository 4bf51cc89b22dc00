/*
 * Enemy face that turns toward the player at 45 degrees per second while its EnemyManager reports
 * hp above zero, and goes limp under physics once dead. Its public entry points work as follows:
 * Shoot spawns a projectile, StartBigShot shows a charge effect at the mouth, and BigShot fires a
 * raycast beam. That beam is drawn with the line renderer, which Update fades out.
 */
using System.Collections.Generic;
using UnityEngine;

public class MalicousFaceBehaviour : MonoBehaviour
{
    PlayerManager target;

    [SerializeField]
    GameObject projectilePrefab;
    [SerializeField]
    GameObject explosionPrefab;
    [SerializeField]
    LineRenderer lineRenderer;
    [SerializeField]
    GameObject chargeShot;
    [SerializeField]
    GameObject mouth;
    [SerializeField]
    Rigidbody rigid;
    [SerializeField]
    EnemyManager manager;
    [SerializeField]
    Animator anim;

    // Start is called before the first frame update
    void Start()
    {
        target = FindObjectOfType<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (manager.GetHp() > 0 && target != null)
        {
            Quaternion direction = Quaternion.LookRotation((target.gameObject.transform.position - transform.position).normalized);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, direction, 45 * Time.deltaTime);
        }
        else
        {
            anim.enabled = false;
            rigid.isKinematic = false;
            rigid.useGravity = true;
        }

        // The beam's width drops by 0.7 per second, so BigShot's width of 0.7 fades to zero in one
        // second and is clamped there.
        lineRenderer.startWidth -= Time.deltaTime * 0.7f;
        lineRenderer.endWidth -= Time.deltaTime * 0.7f;
        if (lineRenderer.startWidth <= 0)
        {
            lineRenderer.startWidth = 0;
            lineRenderer.endWidth = 0;
        }

    }

    public void Shoot()
    {
        Instantiate(projectilePrefab, transform.position, transform.rotation);
    }

    public void BigShot()
    {
        lineRenderer.startWidth = 0.7f;
        lineRenderer.endWidth = 0.7f;
        Ray ray = new Ray(transform.position, transform.forward);
        // The ray ignores the room's layer and the face's own.
        int mask = 1 << LayerMask.NameToLayer("Room") | 1 << gameObject.layer;
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, ~mask))
        {
            // A coin hit turns the beam into a chain: GetClosestTarget extends the list that
            // starts at the face and impact point, the line is drawn through every point, and the
            // player scores 600 as CHARGEBACK.
            Coin coin = hit.collider.GetComponent<Coin>();
            if (coin != null)
            {
                List<Vector3> pos = new List<Vector3>();
                pos.Add(transform.position);
                pos.Add(hit.point);
                coin.GetClosestTarget(pos, 50, explosionPrefab);

                lineRenderer.positionCount = pos.Count;
                lineRenderer.SetPositions(pos.ToArray());

                List<string> hitpoints = new List<string>();
                hitpoints.Add("CHARGEBACK");
                target.AddScore(hitpoints, 600);

            }
            else
            {
                Vector3[] poss = { transform.position, hit.point };
                lineRenderer.positionCount = poss.Length;
                lineRenderer.SetPositions(poss);
                // Without a coin, the player is hurt for 50 only when within 4 units of the impact
                // point; the explosion spawns either way.
                if (Vector3.Distance(target.transform.position, hit.point) <= 4)
                {
                    target.TakeDamage(50, true, 10);
                }
                Instantiate(explosionPrefab, hit.point, Quaternion.identity);
            }
        }
    }

    public void StartBigShot()
    {
        // The charge effect is parented to the mouth at its origin, so it follows the head as it
        // turns, and it is removed after 2 seconds.
        GameObject shot = Instantiate(chargeShot, mouth.transform);
        shot.transform.localPosition = Vector3.zero;
        Destroy(shot, 2f);
    }

    public void AnimTricks()
    {

    }

    private void OnDrawGizmos()
    {
        // The position terms cancel, leaving transform.forward, so the gizmo is a one-unit line
        // along the face's facing direction.
        Vector3 forwardise = (this.transform.position + this.transform.forward - this.transform.position).normalized;

        Gizmos.DrawLine(this.transform.position, this.transform.position + forwardise);
    }
}
