/*
 * Tracks whether a shop weapon is owned through a PlayerPrefs entry keyed and valued by its
 * description string; a free weapon (cost 0) or one marked bought writes that entry in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunInfo : MonoBehaviour
{
    [SerializeField]
    private Text costDisplay;

    public string description;
    public string name;
    public Sprite image;
    public int cost;
    public bool bought;
    public GameObject gunPrefab;

    // Start is called before the first frame update
    void Start()
    {
        if (cost == 0)
        {
            bought = true;
        }

        if (bought)
        {
            PlayerPrefs.SetString(description, description);
        }

        if (PlayerPrefs.GetString(description, "") == description)
        {
            bought = true;
            costDisplay.text = "Already owned";
        }
        else
        {
            bought = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Polled each frame so a purchase from ShopBuyPanel.BuyGun, which writes the same entry,
        // marks the weapon owned and updates the label.
        if (PlayerPrefs.GetString(description, "") == description)
        {
            bought = true;
            costDisplay.text = "Already owned";
        }
    }
}
