/*
 * Continue screen. Each time it is enabled, it shows a coin price and runs a countdown in real
 * time while a heart icon pulses. If the countdown ends, it requests the final score and hides
 * itself. StopCounter halts both the countdown and the pulse. RestartCounter starts a new
 * countdown of a given length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ContinueController : MonoBehaviour
{
    [SerializeField]
    private Image heartCounter;
    [SerializeField]
    private Text counter;
    [SerializeField]
    private Text coinsCostText;
    [SerializeField]
    private Text currentCoins;
    IEnumerator coroutine, heartBeatingCo;
    /// <summary>
    /// The price doubles after each enable, so it is 50, then 100, then 200 over successive
    /// showings. It resets only when this component is recreated.
    /// </summary>
    private int costContinue = 50;


    private void OnEnable()
    {
        heartCounter.transform.localScale = new Vector3(1, 1, 1);
        // Kept in a field so StopCounter can stop this exact countdown.
        coroutine = Counter(6f);
        StartCoroutine(coroutine);
        coinsCostText.text = costContinue.ToString();
        // The level manager receives the price for this showing before it is doubled for the next
        // one.
        GameControll.instance._levelManager.costContinue = costContinue;
        costContinue = costContinue + costContinue;
        currentCoins.text = PlayerPrefs.GetInt("coins", 0).ToString();

        
       
    }

    //Recomeça a contagem para o continue se a pessoa decide ver mais algum anúncio
    public void RestartCounter(float duration)
    {
        // Reassigns the field, so StopCounter afterwards stops only the newest countdown.
        coroutine = Counter(duration);
        StartCoroutine(coroutine);
    }

    //Usado para parar o Coroutine e deixar de passar o tempo se a pessoa decidiu continuar
    public void StopCounter()
    {
        // Needs a countdown to have started, because Counter is what sets heartBeatingCo.
        heartCounter.DOKill();
        StopCoroutine(coroutine);
        StopCoroutine(heartBeatingCo);
        heartCounter.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Uses realtimeSinceStartup, so the countdown is unaffected by Time.timeScale.
    /// </summary>
    IEnumerator Counter(float duration)
    {
        heartBeatingCo = HeartBeating();
        StartCoroutine(heartBeatingCo);
        float timeToReactivate = duration + Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < timeToReactivate)
        {
            // The cast truncates, so 5.7 seconds left displays as 5 and the last partial second
            // shows 0.
            int lapsedTime = (int)(timeToReactivate - Time.realtimeSinceStartup);
            counter.text = lapsedTime.ToString();

            yield return null;
        }

        //Passou o tempo do contador, chama a tela de Game Over
        GameControll.instance._guiManager.CalculateFinalScore(false);
        this.gameObject.SetActive(false);

    }

    IEnumerator HeartBeating()
    {
        // SetUpdate(true) runs both punches on unscaled time. The second punch starts 0.2 s after
        // the first, giving a double beat.
        heartCounter.transform.DOPunchScale(heartCounter.transform.localScale * 0.05f , 0.2f, 2, 0.5f).SetEase(Ease.OutExpo).SetUpdate(true);

        heartCounter.transform.DOPunchScale(heartCounter.transform.localScale * 0.12f, 0.3f, 2, 0.5f).SetEase(Ease.OutExpo).SetDelay(0.2f).SetUpdate(true);
        heartCounter.DOKill();

        // Waits one real second, then starts a fresh instance and stores it so StopCounter can
        // stop the current beat.
        yield return new WaitForSecondsRealtime(1);

        heartBeatingCo = HeartBeating();
        StartCoroutine(heartBeatingCo);
    }
}
