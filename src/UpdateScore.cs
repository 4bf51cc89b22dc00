using UnityEngine;
using UnityEngine.UI;
public class UpdateScore : MonoBehaviour
{
    public PlayerManager playerMovement;
    public Text text;
    // Start is called before the first frame update
    void Start()
    {
        text.text = "Score: " + playerMovement.currentScore;
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame so the label follows score changes.
        text.text = "Score: " + playerMovement.currentScore;
    }
}
