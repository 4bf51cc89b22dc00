/*
 * Gives the player a gun once, through a trigger. The first Player-tagged entry calls GunReady on
 * the PlayerManager found at Start and destroys the pedestal and display gun. gunGiven then
 * ignores later entries.
 */
using UnityEngine;

public class givePlayerGuns : MonoBehaviour
{
    private PlayerManager manager;
    [SerializeField]GameObject pedestal;
    [SerializeField]GameObject gunTogive;
    [SerializeField]GameObject gun;
    bool gunGiven = false;
    void Start()
    {
        manager = FindObjectOfType<PlayerManager>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player" && !gunGiven)
        {
            gunGiven = true;
            manager.GunReady();
            Destroy(pedestal);
            Destroy(gun);
        }
    }
}
