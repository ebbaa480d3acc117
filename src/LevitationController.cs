/*
 * Bobs the object up and down, or side to side when horizontal is set, with DOTween while
 * Levitation is on, and spins it every frame when rotation is on. OnEnable records the local
 * position and starts GoingUp, which tweens one leg, waits, then starts GoingDown; GoingDown
 * tweens back and starts GoingUp again, so the two coroutines alternate while the component stays
 * enabled. OnDisable stops that chain, kills the tweens and puts the object back at the recorded
 * position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LevitationController : MonoBehaviour
{
    public bool Levitation=false;
    public float height;
    public float translationTimeMe;
    public float waitTimeBeforeChangeDirectiont;
    public bool rotation;
    public float x;
    public float y;
    public float z;
    public float rotationSpeed;
    public Vector3 originalPosition;
    [SerializeField] private bool horizontal;
    public bool worldRotation = false;
    private bool coroutineEnable;
    private void OnEnable()
    {
        if(Levitation)
        { 
        // Both legs check this flag before tweening, and OnDisable clears it after stopping the
        // coroutines.
        coroutineEnable = true;
        originalPosition = transform.localPosition;
        transform.localPosition = originalPosition;
        StartCoroutine(GoingUp());
        }
    }
    private void OnDisable()
    {
        if (Levitation)
        {
            StopAllCoroutines();
            transform.DOKill();
            transform.localPosition = originalPosition;
            coroutineEnable = false;
        }
    }
    private void Awake()
    {
        if(Levitation)
        {
        }
    }
    private void Update()
    {
        if(rotation)
        {
            RotateMe();
        }
    }
    private IEnumerator GoingUp()
    {
        if(horizontal)
        {
            if(coroutineEnable)
            {
                transform.DOLocalMoveX(transform.localPosition.x + height, translationTimeMe).SetEase(Ease.InOutQuad);
                // Each target is taken from the current position, so the wait has to outlast the
                // tween. With translationTimeMe 1 and a pause of 0.2, the next leg starts after
                // 1.21 s from the end point of this one.
                yield return new WaitForSeconds(translationTimeMe + waitTimeBeforeChangeDirectiont+0.01f);
                StartCoroutine(GoingDown());
            }
        }            
        else
        {
            if(coroutineEnable)
            {
                transform.DOLocalMoveY(transform.localPosition.y + height, translationTimeMe).SetEase(Ease.InOutQuad);
                yield return new WaitForSeconds(translationTimeMe + waitTimeBeforeChangeDirectiont+0.01f);
                StartCoroutine(GoingDown());
            }
        }
    }
    private IEnumerator GoingDown()
    {
        if(horizontal)
        {
            if(coroutineEnable)
            {
                transform.DOLocalMoveX(transform.localPosition.x - height, translationTimeMe).SetEase(Ease.InOutQuad);
                yield return new WaitForSeconds(translationTimeMe + waitTimeBeforeChangeDirectiont+0.01f);
                StartCoroutine(GoingUp());
            }
        }            
        else
        {
            if(coroutineEnable)
            {
                transform.DOLocalMoveY(transform.localPosition.y - height, translationTimeMe).SetEase(Ease.InOutQuad);
                yield return new WaitForSeconds(translationTimeMe + waitTimeBeforeChangeDirectiont+0.01f);
                StartCoroutine(GoingUp());
            }
        }
    }
    private void RotateMe()
    {        
       if (worldRotation == true)
        {
            // The axis (x, y, z) is scaled by rotationSpeed per second. With y 1 and rotationSpeed
            // 90 the object turns 90 degrees a second around world up, or around its own axis in
            // the else branch.
            transform.Rotate(new Vector3(x,y,z) * Time.deltaTime * rotationSpeed, Space.World);
        }
        else
        {
            transform.Rotate(new Vector3(x, y, z) * Time.deltaTime * rotationSpeed);
        }
    }
}
