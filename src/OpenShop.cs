/*
 * Within 3 units of the shop, plays its music and shows the prompt; holding F unlocks the cursor,
 * pauses time and opens the ShopBuyPanel.
 */
using UnityEngine;

public class OpenShop : MonoBehaviour
{
    [SerializeField]
    Animator anim;
    [SerializeField]
    private GameObject textOpen;
    [SerializeField]
    private AudioSource shopMusic;

    [SerializeField]
    ShopBuyPanel shopBuyPanel;

    GameObject player;
    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerManager>().gameObject;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if(player !=null && Vector3.Distance(player.transform.position, transform.position) < 3)
        {

            if(!shopMusic.isPlaying)
            {
                shopMusic.Play();
            }

            textOpen.SetActive(true);
            if (Input.GetKey(KeyCode.F))
            {

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                textOpen.SetActive(false);
                // At timeScale 0 FixedUpdate stops running, so this check is frozen until
                // ShopBuyPanel.ResumeTime restores time, and the music keeps playing meanwhile.
                Time.timeScale = 0;
                shopBuyPanel.PanelAnim(true);
            }
        }
        else
        {
            shopMusic.Stop();
            textOpen.SetActive(false);
        }
    }
}
