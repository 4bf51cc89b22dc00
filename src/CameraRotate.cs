using UnityEngine;

public class CameraRotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private float mouseX;
    private float mouseY;
    // Update is called once per frame
    void Update()
    {
        // Vertical mouse movement is negated so that moving the mouse up pitches the camera up.
        mouseX = -Input.GetAxis("Mouse Y");
        mouseY = Input.GetAxis("Mouse X");
        transform.localEulerAngles  += new Vector3(mouseX, mouseY,0f);

    }
}
