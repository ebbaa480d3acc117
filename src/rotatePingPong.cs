/*
 * Swings this object between two Euler rotations for as long as it stays enabled. Forward tweens
 * to endRotation, waits, then starts Backward, which tweens to startRotation and starts Forward
 * again. Each enable restarts the chain from Forward, and nothing starts if enableRotation is off
 * at that moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class rotatePingPong : MonoBehaviour
{

    public Vector3 startRotation;
    public Vector3 endRotation;

    public float delayBetweenRotations;
    public bool enableRotation=true;
    public float timeForRotation=2;

    void OnEnable()
    {
        if (enableRotation)
        {
            StartCoroutine(Forward());
        }
    }



    IEnumerator StartWithDelay(){

        float rand = Random.Range(0, timeForRotation + 1);

        yield return new WaitForSeconds(timeForRotation + delayBetweenRotations+0.01f);
        if (rand > (1 + timeForRotation) / 2)
        {
            StartCoroutine(Forward());
        }else{
            StartCoroutine(Backward());
        }
    }

    IEnumerator Forward()
    {
        transform.DORotate(endRotation, timeForRotation).SetEase(Ease.InOutQuad);

        // Each step waits the tween time plus the pause plus 0.01 s. With timeForRotation 2 and
        // delayBetweenRotations 1, swings begin 3.01 s apart.
        yield return new WaitForSeconds(timeForRotation + delayBetweenRotations+0.01f);
        StartCoroutine(Backward());
    }

    IEnumerator Backward()
    {

        transform.DORotate(startRotation, timeForRotation).SetEase(Ease.InOutQuad);

        yield return new WaitForSeconds(timeForRotation + delayBetweenRotations + 0.01f);
        StartCoroutine(Forward());
    }

}
