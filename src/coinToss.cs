using UnityEngine;

public class coinToss : MonoBehaviour
{
    [SerializeField] private Coin coinPrefab;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            // Uses the parent's position but this object's rotation.
            Instantiate(coinPrefab, transform.parent.transform.position, transform.rotation);
        }
    }
}
