using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;

public class PressurePlate : MonoBehaviour
{
    public Door toOpen;
    public Animator anim;
    private bool down;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // A box sitting within one unit above the plate holds the door open; anything else, or
        // nothing, releases it every frame.
        if (Physics.Raycast(this.transform.position, this.transform.up, out RaycastHit hit,1 ))
        {
            if (hit.collider.gameObject.tag == "Boite")
            {
                down = true;
                toOpen.opening = true;
            }
            else
            {
                down = false;
                toOpen.opening = false;
            }
        }
        else
        {
            down = false;
            toOpen.opening = false;
        }
        // The animator mirrors the plate state each frame, so "Down" always matches the door flag.
        anim.SetBool("Down", down);
    }
}
