using UnityEngine;

public class Magnet : MonoBehaviour
{
    public Transform NailTarget;
    // Start is called before the first frame update
    void Start()
    {
        // Each magnet lasts 10 seconds.
        Destroy(this.gameObject, 10);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
