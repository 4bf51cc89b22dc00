using UnityEngine;
using UnityEngine.UI;

public class InCheck : MonoBehaviour
{

    // Start is called before the first frame update
    Text text;
    private void Awake()
    {
        // Finds a scene object by the name "Text", so renaming that object breaks this lookup.
        text = GameObject.Find("Text").GetComponent<Text>();
    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Any collider counts here, because there is no tag filter.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        text.text = "IN";
        text.color = Color.red;
    }

    private void OnTriggerExit(Collider other)
    {
        text.text = "OUT";
        text.color = Color.blue;
    }
}
