/*
 * Once its EnemyManager's hp drops to zero or below, the object explodes. It spawns the explosion
 * effect for one second, damages the player if they are inside a 4-unit sphere, and destroys
 * itself.
 */
using UnityEngine;

public class EsplosiveBarrel : MonoBehaviour
{
    [SerializeField]
    EnemyManager manager;
    [SerializeField]
    GameObject explosionPrefab;
    [SerializeField]
    Collider collider1;
    GameObject target;
    PlayerManager playerManager;
    // Start is called before the first frame update
    void Start()
    {
        target = GameObject.FindGameObjectWithTag("Player");
        playerManager = target.GetComponent<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
        if (manager.GetHp() <= 0f)
        {
            Collider[] cols = Physics.OverlapSphere(transform.position, 4f);
            Destroy(Instantiate(explosionPrefab, transform.position,Quaternion.identity), 1f);
            foreach (Collider col in cols) 
            {
                // Only colliders on the Player-tagged object itself match, and each one found
                // takes 40 hp from the player.
                if (col.gameObject == target)
                {
                    playerManager.hp -= 40;
                }
            }
            
            
            Destroy(gameObject);
        }

    }
}
