using UnityEngine;


public class SwingObject : MonoBehaviour
{

    private float max = 15f;

    private float count;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // count is in degrees and grows by 10 per second, so one full swing lasts 36 seconds.
        count += Time.deltaTime * 10;

        if (count > 360) {
            count = 0;
        }
        // x = sin(count°) × 15 and stays between -15 and 15; for example, count 90 gives x 15.
        transform.position = new Vector3(Mathf.Sin(count*Mathf.PI/180)*max, transform.position.y, transform.position.z);
    }
}
