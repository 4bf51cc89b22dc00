using UnityEngine;

public class MenuButtons : MonoBehaviour
{
    [SerializeField] public GameObject tutoScreen;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// Marks the tutorial as seen in PlayerPrefs.
    /// </summary>
    public void closeScreen()
    {
        tutoScreen.SetActive(false);
        PlayerPrefs.SetInt("hasPlayedTuto", 1);
    }
}
