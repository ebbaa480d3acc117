using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Pulsate : MonoBehaviour
{
    [SerializeField] float  pulseScale;
    [SerializeField] float  pulseDuration;
    float startScale;

    // Start is called before the first frame update
    void Start()
    {
        // The x scale serves as the uniform base, because DOScale sets all axes to one value.
        startScale=transform.localScale[0];
        StartCoroutine(Pulse());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Pulse()
    {
        transform.DOScale(startScale + pulseScale, pulseDuration).SetEase(Ease.InOutQuad);
        yield return new WaitForSeconds(pulseDuration);
        // Flipping the sign swings the scale between startScale ± pulseScale. For example, base 1
        // and pulse 0.1 give 1.1, 0.9, 1.1.
        pulseScale=pulseScale*-1;
        StartCoroutine(Pulse());
    }
}
