/*
 * Runs waves in sequence. All waves start hidden, and the player entering the trigger shows wave
 * 0. Each time the current wave's alive list empties, that wave is hidden and the next one shown.
 * After the last wave the manager destroys itself: with 3 waves, clearing index 2 makes
 * currentWave 3 and ends it.
 */
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    [SerializeField] private Wave[] waves;

    /// <summary>
    /// -1 means the waves have not started yet.
    /// </summary>
    private int currentWave = -1;
    // Start is called before the first frame update
    void Start()
    {
        foreach(Wave wave in waves)
        {
            wave.gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(currentWave >= 0)
        {
            if(waves[currentWave].aliveEnemies.Count == 0)
            {
                waves[currentWave].gameObject.SetActive(false);
                currentWave++;
                if(currentWave == waves.Length)
                {
                    Destroy(this.gameObject);
                    return;
                }
                if (waves[currentWave] != null)
                {
                    waves[currentWave].gameObject.SetActive(true);
                }
            }

            if(currentWave == waves.Length)
            {
                Destroy(this.gameObject);
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Player" && currentWave < 0)
        {
            currentWave = 0;
            waves[currentWave].gameObject.SetActive(true);
        }
    }
}
