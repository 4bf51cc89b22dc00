using UnityEngine;

/// <summary>
/// Keeps the level timer and the enemy count; the count is read from the array once, at Start.
/// </summary>
public class LevelInfoStockage : MonoBehaviour
{
    public float timer;
    [SerializeField]
    private GameObject[] enemies;

    [System.NonSerialized]
    public int enemyAmount = 0;

    // Start is called before the first frame update
    void Start()
    {
        if (enemies != null)
        {
            enemyAmount = enemies.Length;
        }
    }
}
