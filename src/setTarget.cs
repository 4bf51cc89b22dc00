using UnityEngine;
using UnityEngine.AI;

public class setTarget : MonoBehaviour
{
    public GameObject target;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Repaths every frame; target must be set or this throws.
        GetComponent<NavMeshAgent>().SetDestination(target.transform.position);
        // Set every frame and never reset here.
        GetComponent<Animator>().SetInteger("moving",1);
    }
}
