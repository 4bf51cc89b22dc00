using UnityEngine;

/// <summary>
/// Toggles the flashlight object on each F press; flashLight must be assigned or Update throws.
/// </summary>
public class FlashLight : MonoBehaviour
{
    public GameObject flashLight;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        { flashLight.SetActive(!flashLight.activeSelf); }
    }
}
