/*
 * Keeps a set of ground helper transforms with a use counter for each one. It hands out a random
 * helper on request and zeroes every counter when disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MoreMountains.InfiniteRunnerEngine;
using System;

public class PlatformObjetsSpawner : MonoBehaviour
{
    public Transform[] helpersForGround;
    public int[] usesForHelper;


    private void Start()
    {
        usesForHelper = new int[helpersForGround.Length];
    }


    IEnumerator InstantiateMatchObjects()
    {
        yield return new WaitForSeconds(0.1f); addObjectsToPlatform();
    }

    public void addObjectsToPlatform()
    {
    }

    public GameObject GetRandHelper()
    {
        // The integer Range excludes its upper bound, so with at least one helper the check
        // passes. With an empty array, Range(0, 0) returns 0, the check fails, and null is
        // returned.
        int i = UnityEngine.Random.Range(0, helpersForGround.Length);
        if (i >= 0 && i < helpersForGround.Length)
        {
            return helpersForGround[i].transform.gameObject;
        }
        return null;
    }

    private void OnDisable()
    {
        if (usesForHelper != null)
        {
            for (int i = 0; i < usesForHelper.Length; i++)
            {
                usesForHelper[i] = 0;
            }
        }
    }
}
