/*
 * When the Player-tagged object is inside this trigger, this resets the checkpoint count to 0 and
 * saves the position here. It then runs the end-screen payout and removes the area.
 */
using UnityEngine;

public class EndOfLevelArea : MonoBehaviour
{
    EndLevelScreen screen;
    PlayerManager player;
    // Start is called before the first frame update
    void Start()
    {
        // Both references are found at Start because neither is serialized.
        if (screen == null)
        {
            screen = GameObject.FindObjectOfType<EndLevelScreen>();
        }
        if(player == null)
        {
            player = GameObject.FindObjectOfType<PlayerManager>();
        }
    }

   
    private void OnTriggerStay(Collider other)
    {
        if(other.tag == "Player")
        {
            player.currentCeckpoint = 0;
            player.SavePlayer(transform.position);
            screen.AddMoney();
            Destroy(gameObject);
        }
    }
}
