using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callers must fill pos before Start runs, which is the frame after Instantiate.
/// </summary>
public class LineRendererShot : MonoBehaviour
{

    [System.NonSerialized]
    public List<Vector3> pos = new List<Vector3>();
    [SerializeField]
    LineRenderer line;

    float baseWidht;
    // Start is called before the first frame update
    void Start()
    {
        baseWidht = line.startWidth;
        line.positionCount = pos.Count;
        line.SetPositions(pos.ToArray());
        Destroy(gameObject, 1.0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Width falls by its starting value each second, reaching zero at about the one-second
        // destroy.
        line.endWidth -= (baseWidht) * Time.deltaTime;
        line.startWidth -= baseWidht * Time.deltaTime;
    }
}
