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
            // Each frame jumps to a random x and y between -magnitude and magnitude local units.
            float x = UnityEngine.Random.Range(-1f, 1f) * magnitude;
            float y = UnityEngine.Random.Range(-1f, 1f) * magnitude;

            transform.localPosition = new Vector3(x, y, originalPos.z);

            elapsed += Time.deltaTime;

            yield return null;
        }

        transform.localPosition = originalPos;
    }
}
