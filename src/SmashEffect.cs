/*
 * Launches the object away from a hazard. It detaches the object, spins it and moves it away, then
 * hands its transform to VFXControll, which tracks it on screen.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SmashEffect : MonoBehaviour
{
    public void ActivateSmash(Vector3 hazzardPosition)
    {
        GameControll.instance._vfxControll.PlaySmokeTrailPlayer(transform);
        transform.parent = null;
        float tweenDuration;
		Vector3 randomRotation = new Vector3(Random.Range(500, 1000), Random.Range(500, 1000), Random.Range(500, 1000));
		// When this 4 s spin completes, the object is destroyed, so the longer move below runs for
		// at most 4 s.
		transform.DOLocalRotate(randomRotation, 4, RotateMode.FastBeyond360).SetEase(Ease.OutCirc).OnComplete(CompleteMoveCallback);
		// The target is 60 units from the character along the direction away from the hazard.
		Vector3 newVec = (hazzardPosition - transform.position).normalized * 60f;

        if (hazzardPosition.x  <= transform.position.x)
        {
            tweenDuration = 10.5f;
        }
        else
        {
            tweenDuration = 20.5f;
        }
        transform.DOMove(transform.position - newVec, tweenDuration).SetEase(Ease.OutCirc);
        StartCoroutine(Explosion(3.4f));
    }

    void CompleteMoveCallback()
    {
        Destroy(gameObject);
    }

    IEnumerator Explosion(float wait)
    {
        // Setting this starts VFXControll's per-frame edge test for this object, and that test may
        // destroy the object first.
        GameControll.instance._vfxControll.tempTransform = transform;
        yield return new WaitForSeconds(wait);
    }



}
