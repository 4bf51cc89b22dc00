/*
 * Holds a health value that damage lowers; the object is destroyed at zero or below.
 */
using UnityEngine;

public class Target : MonoBehaviour
{

    public float health = 50f;

    public void takeDamage(float amount)
    {
        health -= amount;
        if(health <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
