/*
 * Shows the current level label and fills a slider in equal steps, one per AddProgress call,
 * reaching 100 after clustersCount calls; it hides itself from level 31 on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgressLevel : MonoBehaviour
{
    [SerializeField] Slider slider;
    [HideInInspector] public float clustersCount;
    float stepProgress;

    [SerializeField] Text level;

    void Start()
    {
        if (GameControll.instance._levelManager.currentLevel >= 31)
        {
            gameObject.SetActive(false); //Disable ProgressBar at level>=31
        }
        level.text = GameControll.instance.HashTableLang.GetUITextTutorial("Level") + GameControll.instance._levelManager.currentLevel;
    }

    public void AddProgress()
    {
        StartCoroutine(AddProgressCo());
    }

    IEnumerator AddProgressCo()
    {
        // For example, clustersCount 4 gives 25 per step, which at 50 units per second takes about
        // half a second.
        stepProgress = 100 / clustersCount;
        float to = slider.value + stepProgress;
        while (slider.value <= to)
        {
            slider.value += Time.deltaTime * 50f;
            yield return null;
        }
    }
}
