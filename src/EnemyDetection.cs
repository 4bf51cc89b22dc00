using System;
using UnityEngine;

public class EnemyDetection : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    private void OnTriggerStay(Collider other)
    {
        Vector3 dir = other.transform.position - transform.position;
        dir.Normalize();
        // The mask 9 is a bit mask covering layers 0 and 3, not layer index 9. The ray must reach
        // this same collider first.
        if(other.tag == "Enemy" && Physics.Raycast(transform.position,dir,out RaycastHit rayHit, float.PositiveInfinity,9))
        {
            if (other.gameObject == rayHit.collider.gameObject)
            {
                EnemyManager em = other.GetComponentInParent<EnemyManager>();
                
            }
        }
    }
}
