/*
 * Each time the object is enabled, it resets its rotation and turns about Z from 0 to 178 degrees
 * over 0.2 seconds, eased so it starts slowly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class CoinCircleRotator : MonoBehaviour
{
    void OnEnable()
    {
        transform.rotation = Quaternion.Euler(0, 0, 0);
        StartCoroutine(ChangeObjectRotation(178, 0.2f));
    }


   public IEnumerator ChangeObjectRotation(float targetZ, float duration)
    {
        float elapsed_time = 0;
        Vector3 rotEulers = transform.rotation.eulerAngles;
        float startRotZ = (float)rotEulers.z;

        while (elapsed_time <= duration)
        {
            // t runs from 0 to 1; at t 0.5 the angle is 178 × 0.25 = 44.5 degrees.
            rotEulers.z = Mathf.Lerp(startRotZ, targetZ, EaseIn(elapsed_time / duration));
            transform.rotation = Quaternion.Euler(rotEulers);
            yield return null;
            elapsed_time += Time.deltaTime;
        }
    }

    public float EaseIn(float t)
    {
        return t * t;
    }
}
