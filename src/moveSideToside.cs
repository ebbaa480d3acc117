/*
 * Swings the object along world X between distance to the left and to the right of its parent,
 * starting a new InOutBack tween every waitBeforeChangeDirection seconds. The coroutine restarts
 * itself and reads the targets from the parent each time, so the swing follows the parent.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class moveSideToside : MonoBehaviour
{
    [SerializeField] float translationTime, distance, waitBeforeChangeDirection;
    Vector3 initialPosition;
    Transform _parent;
    private void Start()
    {
        _parent = transform.parent;
        StartCoroutine(TranslationCo());
    }
    IEnumerator TranslationCo()
    {
        transform.DOMoveX(_parent.transform.position.x - distance, translationTime).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(waitBeforeChangeDirection);
        transform.DOMoveX(_parent.transform.position.x + distance, translationTime).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(waitBeforeChangeDirection);
        StartCoroutine(TranslationCo());
    }
}
