/*
 * Nearly freezes play for a tutorial when a Player collides with this block, and resumes on the
 * next click. The collision shows the tutorial window and drops timeScale to 0.001. Update waits
 * for the click, hides the window and starts ResumeTime, which ramps time back and then flashes an
 * optional congratulation text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class scaleTimeForTutorial : MonoBehaviour
{
    private bool scaling;
    public GameObject TutorialWindow1;
    public GameObject congratsText;

    private void Update()
    {
        if (scaling && Input.GetMouseButtonDown(0))
        {
            scaling = false;
            StartCoroutine(ResumeTime());

            TutorialWindow1.transform.DOScale(0, 0.01f);
        }
    }
    private void OnCollisionEnter(Collision o)
    {
        if (o.gameObject.tag == "Player")
        {
            // Disabling the box collider keeps the pause from triggering again.
            gameObject.GetComponent<BoxCollider>().enabled = false;

            TutorialWindow1.transform.DOScale(1, 0.001f);


            scaling = true;
            Time.timeScale = 0.001f;
        }

    }

    /// <summary>
    /// Adds 0.5 per step, capped at 1, so from 0.001 it goes to 0.501 and then 1, restarting itself
    /// after a short scaled wait each time. Once time is back at 1, it waits 0.9 s, pops the text
    /// in over 0.15 s, holds it for 1 s and shrinks it.
    /// </summary>
    IEnumerator ResumeTime()
    {

        if (Time.timeScale < 1)
        {
            Time.timeScale = Mathf.Min(Time.timeScale + 0.5f, 1);
            yield return new WaitForSeconds(0.001f);
            StartCoroutine(ResumeTime());
        }
        else if (congratsText != null)
        {
            yield return new WaitForSeconds(0.9f);
            congratsText.transform.DOScale(1, 0.15f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(1);
            congratsText.transform.DOScale(0, 0.15f);
        }
    }

}
