/*
 * Makes a ranged enemy turn toward the player on the horizontal plane and fire on a timer. While
 * the enemy has health, Update triggers the Shooting animation one second after start and then
 * every three seconds; Shoot spawns the projectile at shootStart.
 */
using UnityEngine;
using UnityEngine.AI;

public class ShooterBehaviour : MonoBehaviour
{
    [SerializeField] private GameObject shootPrefab;
    [SerializeField] private Transform shootStart;
    [SerializeField] private EnemyManager manager;
    [SerializeField] private Animator anim;

    private float shooterTimer = 1;

    private PlayerManager playerManager;
    // Start is called before the first frame update
    void Start()
    {
        playerManager = FindObjectOfType<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if(playerManager!=null && !manager.killed)
        {
            
            Vector3 dir = (playerManager.transform.position - this.transform.position).normalized;
            // Zeroing y keeps the enemy upright when the player is above or below it.
            dir.y = 0;
            this.transform.rotation = Quaternion.LookRotation(dir);
        }

        if (manager.GetHp() > 0  && shooterTimer>0 )
        {
            shooterTimer -= Time.deltaTime;
            if(shooterTimer <= 0)
            {
                anim.SetTrigger("Shooting");
                shooterTimer = 3;
            }
            
        }
    }

    void Shoot()
    {
        Instantiate(this.shootPrefab, this.shootStart.position, Quaternion.identity);
    }
}
