/*
 * Spawns a group of enemies one at a time and tracks which are still alive. Awake parents each
 * listed enemy under the wave, hides it and adds it to aliveEnemies. Update then reveals the
 * enemies with a spawn effect and drops dead or destroyed ones. An empty list marks the wave as
 * cleared for WaveManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour
{
    [System.NonSerialized]
    public List<EnemyManager> aliveEnemies = new List<EnemyManager>();
    [SerializeField] private EnemyManager[] enemiesOfTheWave;
    [SerializeField] private GameObject spawnParticle;

    private float spawnTimer = 0.15f;
    // Start is called before the first frame update
    void Awake()
    {
        foreach(EnemyManager enemy in enemiesOfTheWave)
        {
            enemy.gameObject.transform.parent = this.transform;
            enemy.gameObject.SetActive(false);
            aliveEnemies.Add(enemy);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // The first enemy appears 0.15 seconds in, then one more every 0.05 seconds.
        if (spawnTimer > 0) 
        { 
            spawnTimer -= Time.deltaTime;
            if (spawnTimer <= 0)
            {
                foreach(EnemyManager enemy in aliveEnemies)
                {
                    if (enemy != null && !enemy.gameObject.activeSelf)
                    {
                        enemy.gameObject.SetActive(true);
                        Destroy(Instantiate(spawnParticle, enemy.gameObject.transform.position, enemy.transform.rotation), 0.4f);
                        break;
                    }
                }
                spawnTimer = 0.05f;
            }
        }

        foreach(EnemyManager enemy in aliveEnemies)
        {
            if(enemy == null || enemy.GetHp() <= 0)
            {
                aliveEnemies.Remove(enemy);
                // Returns right after a removal because changing the list breaks the running
                // foreach; at most one enemy is dropped per frame.
                return;
            }
        }
    }
}
