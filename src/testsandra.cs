using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class testsandra : MonoBehaviour
{
    public int cubo;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(esperarReducirVel());
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// After two seconds, slows the whole game to a fifth of normal speed, and it stays slowed.
    /// </summary>
    IEnumerator esperarReducirVel()
    {
        yield return new WaitForSeconds(2);
        Time.timeScale = 0.2f;
    }

    public void testTweener()
    {
        // A negative punch squashes the object before it springs back.
        transform.DOPunchScale(new Vector3(-0.5f, -0.5f, -0.5f), 2, 5, 0.2f);
    }

}
