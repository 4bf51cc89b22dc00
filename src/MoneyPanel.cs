using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the saved point total each frame; with no save it shows 0.
/// </summary>
public class MoneyPanel : MonoBehaviour
{
    [SerializeField]
    private Text text;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        text.text = PlayerPrefs.GetFloat("Points", 0).ToString() + " P";
    }
}
