/*
 * Moves this object back and forth along world z on timers while enabled. Each enable starts from
 * the position recorded in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class sidePusher : MonoBehaviour
{
 private Vector3 originalPosition;
public float distance;
public float velocity;
public float wait1;
public float wait2;


    private void OnEnable() {

transform.position = originalPosition;
StartCoroutine(ON_());
        
    }
    void Awake()
    {
        originalPosition = transform.position;
    }

    /// <summary>
    /// Waits wait1, tweens forward by distance over velocity seconds, then hands over to OFF_.
    /// wait2 counts from the start of the tween, so a wait2 shorter than velocity makes the return
    /// start from a mid-move z.
    /// </summary>
    IEnumerator ON_(){
  
yield return new WaitForSeconds(wait1);
      transform.DOMoveZ(transform.position.z + distance,velocity);
 
  StartCoroutine(OFF_());
    }

IEnumerator OFF_(){
  
yield return new WaitForSeconds(wait2);

      transform.DOMoveZ(transform.position.z - distance,velocity);
     StartCoroutine(ON_());
}
}
