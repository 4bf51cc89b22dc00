using UnityEngine;

/// <summary>
/// Horizontal mouse motion turns this object about Y, W or S moves it forward or back, and A or D
/// strafes; W and A win when both keys of a pair are held.
/// </summary>
public class PlayerMove : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }
    private float mouseY;
    // Update is called once per frame
    void Update()
    {
        mouseY = Input.GetAxis("Mouse X");
        transform.localEulerAngles += new Vector3(0f, mouseY,0f);
        // Gives 0.3 units per frame at 60 fps, scaled by deltaTime so speed holds at other frame
        // rates.
        float speed = 0.3f*Time.deltaTime*60;
        if (Input.GetKey(KeyCode.W))
        {
            transform.Translate(Vector3.forward * speed);
        }
        else if(Input.GetKey(KeyCode.S))
        {
            transform.Translate(Vector3.back * speed);
        }

        if (Input.GetKey(KeyCode.A))
        {
            transform.Translate(Vector3.left * speed);
        }
        else if(Input.GetKey(KeyCode.D))
        {
            transform.Translate(Vector3.right * speed);
        }

    }
}
