using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class VFX_DoTweens : MonoBehaviour
{
    public GameObject pivotBottom;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(esperarReducirVel());

        // Starts at zero scale so the elastic tween grows the pivot to full size over two seconds.
        pivotBottom.transform.localScale = new Vector3(0, 0, 0);
        print(pivotBottom.transform.localScale);
        pivotBottom.transform.DOScale(new Vector3(1, 1, 1), 2).SetEase(Ease.OutElastic);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void spawn()
    {
    }

    /// <summary>
    /// Halves timeScale right after Start. This also slows the scale tween, which runs on scaled
    /// time.
    /// </summary>
    IEnumerator esperarReducirVel()
    {
        yield return new WaitForSeconds(0); ;
        Time.timeScale = 0.5f;
    }
}
