/*
 * Turns off every listed object when a Player-tagged collider enters the trigger. If
 * reactivateOnLeave is set, it turns them back on when that collider exits.
 */
using UnityEngine;

public class DeactivateOnTrigger : MonoBehaviour
{
    [SerializeField]
    GameObject[] toDeactivate;
    [SerializeField]
    bool reactivateOnLeave;
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            foreach(GameObject go in toDeactivate)
            {
                go.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Without reactivateOnLeave, the objects stay off once deactivated.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player" && reactivateOnLeave)
        {
            foreach (GameObject go in toDeactivate)
            {
                go.SetActive(true);
            }
        }
    }
}
