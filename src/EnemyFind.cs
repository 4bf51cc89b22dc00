using UnityEngine;
using UnityEngine.UI;

public class EnemyFind : MonoBehaviour
{
    // Start is called before the first frame update
    private Text exclamation;
    private void Awake()
    {
        // Needs the child path "ExCanvas/ExclamationText" with a Text component on it.
        exclamation = transform.Find("ExCanvas/ExclamationText").GetComponent<Text>();
    }
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        

    }

    /// <summary>
    /// Any collider that enters shows the mark, and leaving hides it.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        exclamation.enabled = true;
        

    }

    private void OnTriggerExit(Collider other)
    {
        exclamation.enabled = false;
    }
}
