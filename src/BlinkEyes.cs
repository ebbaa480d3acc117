using System.Collections;
using UnityEngine;

/// <summary>
/// Put on animal models: every few seconds, at random, the eyes close for a moment through the
/// model material's "_Blink" value.
/// </summary>
public class BlinkEyes : MonoBehaviour
{
    public float minInterval = 2f;
    public float maxInterval = 5f;
    public float blinkTime = 0.15f;

    void OnEnable()
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        Material material = GetComponent<Renderer>().material;
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(minInterval, maxInterval));
            material.SetFloat("_Blink", 1);
            yield return new WaitForSeconds(blinkTime);
            material.SetFloat("_Blink", 0);
        }
    }
}
