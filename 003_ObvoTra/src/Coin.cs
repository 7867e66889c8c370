/*
 * Animates a pooled coin in two phases. For 0.23 seconds after it is enabled, it eases toward
 * circleTarget each frame. It then starts one eased move to finalTarget after the set Delay. When
 * it leaves the camera view, it is handed to CoinPool.ReturnObjToPool, and its flags are reset for
 * its next use. circleTarget must be set before the first Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Coin : MonoBehaviour
{
    [SerializeField] private float speed;
    [SerializeField] private float circleSpeed = 3f;
    private bool shouldMoveInCircle = true;
    private Transform circleTarget;
    private Vector3 finalTarget;
    private float delay;
    private bool startedCoroutine;

    public Transform CircleTarget
    {
        set => circleTarget = value;
    }

    public Vector3 FinalTarget
    {
        set => finalTarget = value;
    }

    public float Delay
    {
        set => delay = value;
    }

    void OnEnable()
    {
        StartCoroutine(MoveUp());
    }

    void Update()
    {
        if (shouldMoveInCircle)
        {
            transform.position = Vector3.Lerp(transform.position, circleTarget.position,
                circleSpeed * Time.deltaTime);
        }
        else if (!startedCoroutine)
        {
            // StartCoroutine runs ChangeObjectPosition up to its first yield, so startedCoroutine
            // is already true when this call returns, and later frames don't start the move again.
            StartCoroutine(ChangeObjectPosition(finalTarget, 0.12f,true));
        }
    }

    IEnumerator MoveUp()
    {
        yield return new WaitForSeconds(0.23f);
        shouldMoveInCircle = false;
    }

    void OnBecameInvisible()
    {
        CoinPool.instance.ReturnObjToPool(gameObject);
        shouldMoveInCircle = true;
        startedCoroutine = false;
    }

    public IEnumerator ChangeObjectPosition(Vector3 targetPos, float duration,bool startedCo)
    {
        startedCoroutine = startedCo;
        yield return new WaitForSeconds(delay);

        float elapsed_time = 0;
        Vector3 startPos = transform.position;

        while (elapsed_time <= duration)
        {
            // The easing is quadratic: halfway through, t 0.5 gives EaseIn 0.25, so the coin has
            // covered only a quarter of the way.
            transform.position = Vector3.Lerp(startPos, targetPos, EaseIn(elapsed_time / duration));
            yield return null;
            elapsed_time += Time.deltaTime;
        }
    }

    public static float EaseIn(float t)
    {
        return t * t;
    }
}
