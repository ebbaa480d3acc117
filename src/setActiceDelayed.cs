using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class setActiceDelayed : MonoBehaviour
{
public float delay;

    void Awake()
    {

    }

    void Start()
    {
        StartCoroutine(Delay());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Activates this object after delay seconds; the coroutine needs the object active to run at
    /// all.
    /// </summary>
    IEnumerator Delay(){
          
        yield return new WaitForSeconds(delay);
        this.gameObject.SetActive(true);
    }
}
