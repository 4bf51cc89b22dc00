using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// This is a coroutine, so run it through StartCoroutine. It keeps the local z and restores the
    /// starting local position once elapsed passes duration.
    /// </summary>
    public IEnumerator Shake(float magnitude, float duration)
    {
        Vector3 originalPos = transform.localPosition;

        float elapsed = 0.0f;

        while (elapsed <= duration)
        {
            // Each frame jumps to a random x and y between -1 and 1 local units. The magnitude
            // parameter does not scale it.
            float x = UnityEngine.Random.Range(-1f, 1f);
            float y = UnityEngine.Random.Range(-1f, 1f);

            transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
