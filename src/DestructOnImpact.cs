/*
 * Destroys its own object on the first collision it receives.
 */
using UnityEngine;

public class DestructOnImpact : MonoBehaviour
{
    private void OnCollisionEnter(Collision collision)
    {
        Destroy(gameObject);
    }
}
