/*
 * Places the player at level start. Awake reuses an existing PlayerManager or spawns one here and
 * loads its saved state. Update reloads the current scene whenever the player object no longer
 * exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class StartPos : MonoBehaviour
{
    [HideInInspector]
    public PlayerManager player;
    [SerializeField] private GameObject playerPrefab;

    private void Awake()
    {
        player = FindObjectOfType<PlayerManager>();
        if (player == null)
        {
            player = Instantiate(playerPrefab, this.transform.position, this.transform.rotation).GetComponent<PlayerManager>();
            player.LoadPlayer();
            // Only a player with no checkpoint is moved to this start pose.
            if (player.currentCeckpoint == 0)
            {
                player.transform.position = this.transform.position;
                player.transform.rotation = this.transform.rotation;
            }
        }
    }
    public void Update()
    {
        if(player == null)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }
}
