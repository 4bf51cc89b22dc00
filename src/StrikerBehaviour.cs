/*
 * Controls a melee enemy that walks on the navmesh, punches when in reach and lunges using
 * physics. It switches between two modes. In navmesh mode the agent is on and the rigidbody is
 * kinematic. In physics mode, entered through JumpForward, the agent is off, gravity is on and the
 * capsule collider is enabled. Update returns it to navmesh mode once ground is found just below
 * and no attack is playing.
 */
using UnityEngine;
using UnityEngine.AI;

public class StrikerBehaviour : MonoBehaviour
{
    [SerializeField] private EnemyManager manager;
    [SerializeField] private AudioSource attackSound;
    [SerializeField] private Animator anim;
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private Rigidbody rigid;
    [SerializeField] private CapsuleCollider capsuleCollider;
    private GameObject player;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerManager>().gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if(player != null && manager.GetHp() > 0)
        {
            // Reach is the agent's stopping distance plus half a unit.
            if(agent.enabled && agent.isOnNavMesh && Vector3.Distance(player.transform.position,this.transform.position) < agent.stoppingDistance +0.5f)
            {
                Vector3 dir = (player.transform.position - this.transform.position).normalized;
                dir.y = 0;
                this.transform.rotation = Quaternion.LookRotation(dir);
                Strike();
            }   
            
            if(anim.GetCurrentAnimatorStateInfo(0).IsName("Attack"))
            {
                agent.enabled = false;
            }
            else if(Physics.Raycast(this.transform.position,Vector3.down , 0.2f))
            {
                // Ground within 0.2 units below ends the lunge.
                capsuleCollider.enabled = false;
                agent.enabled = true;
                rigid.isKinematic = true;
                rigid.useGravity = false;
            }

            if (!agent.enabled)
            {
                Vector3 dir = (player.transform.position - this.transform.position).normalized;
                dir.y = 0;
                this.transform.rotation = Quaternion.LookRotation(dir);
            }
        }
    }

    public void Strike()
    {
        attackSound.Play();
        anim.SetTrigger("Punch");
    }

    public void JumpForward()
    {
        capsuleCollider.enabled = true;
        agent.enabled = false;
        rigid.isKinematic = false;
        rigid.useGravity = true;
        // The launch direction weights forward twice as much as up: facing +z it is (0, 1, 2)/√5 ≈
        // (0, 0.45, 0.89), and times 20 that gives about 8.9 up and 17.9 forward.
        Vector3 dir = (this.transform.forward * 2 + Vector3.up).normalized;
        rigid.AddForce(dir * 20, ForceMode.VelocityChange);
    }

    private void OnDrawGizmos()
    {
        Vector3 dir = (this.transform.forward * 2 + Vector3.up).normalized;
        Gizmos.DrawLine(this.transform.position, this.transform.position + dir);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.name.Contains("Player"))
        {
            // Any collider whose name contains "Player" takes 25 damage.
            collision.collider.GetComponent<PlayerManager>().TakeDamage(25, true, 10f);
        }
    }
}
