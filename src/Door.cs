using UnityEngine;

public class Door : MonoBehaviour
{
    public Animator anim;
    public bool opening;
    // Start is called before the first frame update
    void Start()
    {
        opening = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Found is only updated once the current layer-0 state has played through at least once.
        if(anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
        {
            anim.SetBool("Found", opening);
        }
    }
}
