/*
 * Keeps the main camera's x position equal to the target's x, first in Start and then every frame,
 * leaving its y and z untouched.
 */
using UnityEngine;

public class FollowCamera : MonoBehaviour
{
    public Transform target;

    private void Start()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.x = target.position.x;
        Camera.main.transform.position = cameraPos;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.x = target.position.x;
        Camera.main.transform.position = cameraPos;
    }
}
