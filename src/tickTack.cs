using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts up once per second on a label.
/// </summary>
public class tickTack : MonoBehaviour
{
    [SerializeField]
    private Text _tickTack;

    private int tick = 0;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(tickMe());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator tickMe()
    {
        yield return new WaitForSeconds(1);
        tick++;
        _tickTack.text = tick.ToString();
        // Each tick starts a new coroutine, so the count continues until the object is disabled.
        StartCoroutine(tickMe());
    }
}
