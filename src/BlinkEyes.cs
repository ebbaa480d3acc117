using System.Collections;
using UnityEngine;

/// <summary>
/// Put on animal models: every few seconds, at random, the eyes close for a moment through the
/// model material's "_Blink" value.
/// </summary>
public class BlinkEyes : MonoBehaviour
{
    void OnEnable()
    {
        StartCoroutine(Blink());
    }

    IEnumerator Blink()
    {
        Renderer model = GetComponent<Renderer>();
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2f, 5f));
            model.material.SetFloat("_Blink", 1);
            yield return new WaitForSeconds(0.15f);
            model.material.SetFloat("_Blink", 0);
        }
    }
}
