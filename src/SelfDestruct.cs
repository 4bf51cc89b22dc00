using UnityEngine;

/// <summary>
/// Removes its object destroyDelay seconds after Start.
/// </summary>
public class SelfDestruct : MonoBehaviour
{

    public float destroyDelay;
    // Start is called before the first frame update
    void Start()
    {
        Destroy(this.gameObject, destroyDelay);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
