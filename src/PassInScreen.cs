/*
 * Sends one randomly chosen object at a time along a curved path through transformPoints, hiding
 * it and picking the next when each run ends. Start hides all objects, then after delayBeforeStart
 * WaitForLoop and RestartLoop call each other in an endless loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PassInScreen : MonoBehaviour
{
    [SerializeField] Transform[]   spawnableObjects;
    [SerializeField] Transform[]   transformPoints;
    [SerializeField] Transform  startPos;
    [SerializeField] Transform  endPos;
    [SerializeField] float  duration=22f;
    [SerializeField] float  delayBeforeStart=5f;
    [SerializeField] float delayBetweenLoops=0f;

    Transform currentObject;
    Vector3[] pathPoints;
    float startTime=0f;


    private void Start() {
        pathPoints = new Vector3[3];

        for (int i = 0; i < transformPoints.Length; i++)
            {
                pathPoints[i] = transformPoints[i].position;
            }
        foreach (Transform g in spawnableObjects)
        {
            g.gameObject.SetActive(false);
        }
        
        currentObject = spawnableObjects[0];
        StartCoroutine(WaitForLoop(delayBeforeStart));
    }


    public void RestartLoop()
    {
        // The same object can be picked twice in a row.
        int i=Random.Range(0, spawnableObjects.Length);
        currentObject=spawnableObjects[i];
        currentObject.gameObject.SetActive(true);
        startTime = Time.time;
        currentObject.transform.position=startPos.position;
        // Catmull-Rom curve through the points in full 3D, resolution 5, with a red editor gizmo.
        currentObject.DOPath(pathPoints, duration,  PathType.CatmullRom, PathMode.Full3D, 5,Color.red).SetLookAt(0);
        // The next run waits for this tween's duration plus delayBetweenLoops.
        StartCoroutine(WaitForLoop(duration + delayBetweenLoops));
        print("current object"+currentObject);
    }

    void Update() {
       
    }


    IEnumerator WaitForLoop(float time)
    {
        yield return new WaitForSeconds(time);
        currentObject.gameObject.SetActive(false);
        RestartLoop();
    }
}
