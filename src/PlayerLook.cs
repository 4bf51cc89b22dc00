/*
 * Component whose Start and Update hooks are empty, so it has no effect.
 */
using UnityEngine;

public class PlayerLook : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
