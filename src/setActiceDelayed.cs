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
        // The wait runs on the game's controller, which stays active while this object is hidden.
        GameControll.instance.StartCoroutine(Delay());
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Activates this object after delay seconds; a hidden object runs no coroutine of its own.
    /// </summary>
    IEnumerator Delay(){
          
        yield return new WaitForSeconds(delay);
        this.gameObject.SetActive(true);
    }
}
