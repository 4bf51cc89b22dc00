using UnityEngine;

public class DestructibleEnvironement : MonoBehaviour
{
    [SerializeField]
    AudioSource destroySound;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// The destroy sound plays every time this object is destroyed, including when a charged shot
    /// removes it.
    /// </summary>
    private void OnDestroy()
    {
        destroySound.Play();
    }
}
