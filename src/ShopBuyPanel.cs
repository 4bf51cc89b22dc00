/*
 * Shop detail panel: OpenWeaponPanel selects a GunInfo and shows its name, image and description,
 * BuyGun spends saved Points on it, and EquipGun swaps it into one of the player's gun slots.
 * Update keeps the buttons in step with currentGun.bought, so the equip buttons appear once
 * GunInfo sees the purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ShopBuyPanel : MonoBehaviour
{
    [SerializeField]
    Text text;

    [SerializeField]
    Animator anim;

    [SerializeField]
    Text nameText;

    [SerializeField]
    Image image;

    [SerializeField]
    GameObject buttonSlot1;
    [SerializeField]
    GameObject buttonSlot2;
    [SerializeField]
    GameObject buyButton;

    [SerializeField]
    PlayerManager manager;

    GunInfo currentGun;

    [SerializeField]
    bool isopened = false;

    [SerializeField]
    bool isBaseMenu = false;

    void Start()
    {
        if (manager == null)
        {
            manager = FindObjectOfType<PlayerManager>();
        }
  
    }

    // Update is called once per frame
    void Update()
    {
        if (currentGun != null)
        {
            nameText.text = currentGun.name;
            image.sprite = currentGun.image;
            text.text = currentGun.description;
            buttonSlot1.SetActive(currentGun.bought);
            buttonSlot2.SetActive(currentGun.bought);
            buyButton.SetActive(!currentGun.bought);
        }
    }

    public void OpenWeaponPanel(GunInfo info)
    {
        currentGun = info;
        nameText.text = info.name;
        image.sprite = info.image;
        text.text = info.description;
        buttonSlot1.SetActive(info.bought);
        buttonSlot2.SetActive(info.bought);
        buyButton.SetActive(!info.bought);
    }


    public void BuyGun()
    {
        Debug.Log("Buying : " + currentGun.name);
        float money = PlayerPrefs.GetFloat("Points", 0);
        // With 150 Points and a cost of 100, 50 remain and the ownership entry that GunInfo checks
        // is written; with 80 Points nothing changes.
        if (money >= currentGun.cost)
        {
            money -= currentGun.cost;
            PlayerPrefs.SetFloat("Points", money);
            PlayerPrefs.SetString(currentGun.description, currentGun.description);
        }
    }

    public void PanelAnim(bool open)
    {
        if (open)
        {
            anim.Play("Open");
        }
        else
        {
            // Close only plays when the panel was open, so closing an already closed panel doesn't
            // animate.
            if (isopened)
            {
                anim.Play("Close");
            }
        }
        isopened = open;

        if(isBaseMenu)
        {
            // In the base menu the PlayerManager is disabled while the panel is open.
            manager.enabled = !open;
        }
    }

    public void ResumeTime()
    {
        Time.timeScale = 1;
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
    }

    public void EquipGun(int place)
    {
        // The old gun's parent and local position are read before Destroy so the new instance
        // takes the same slot; place 0 names it Gun1.
        Transform realTransform = manager.guns[place].transform.parent;

        Vector3 realPos = manager.guns[place].transform.localPosition;

        Destroy(manager.guns[place]);

        manager.guns[place] = Instantiate(currentGun.gunPrefab, realTransform);
        manager.guns[place].name = "Gun" + (place + 1);

        manager.guns[place].transform.localPosition = realPos;
        manager.guns[place].layer = manager.guns[place].transform.parent.gameObject.layer;

        // These values are stored so Gun.OnEnable restores this pose when the weapon is
        // re-enabled.
        manager.guns[place].GetComponent<Gun>().baseLocalPos = manager.guns[place].transform.localPosition;
        manager.guns[place].GetComponent<Gun>().baseRot = manager.guns[place].transform.localRotation;
    }
}
