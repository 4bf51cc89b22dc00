using UnityEngine;

public class Breakble : MonoBehaviour
{
    [SerializeField]
    GameObject woodPart;
    float hp = 1f;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Only an hp of exactly zero triggers this. The wood piece spawns, is removed after five
        // seconds, and then this object is removed.
        if(hp == 0)
        {
            Destroy(Instantiate(woodPart, transform.position, Quaternion.identity), 5f);
            Destroy(gameObject);
        }
    }
}
