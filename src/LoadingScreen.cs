/*
 * Animates a loading screen: a localized "LoadingLevel" label repeatedly gains dots, and the
 * animator gets a random "Jump" trigger on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour {
    [SerializeField] private ParticleSystem fx;
    [SerializeField] private Animator animator;
    [SerializeField] private Text loadText;
    [SerializeField] private UIHashtableLang UIHashtableLang;
	[SerializeField] private float waitTime = 2;

    void Start()
    {
		StartCoroutine(RandomJump());
        StartCoroutine(Periods());

    }

    private IEnumerator Periods()
    {
        loadText.text = UIHashtableLang.GetUITextTutorial("LoadingLevel");
        // i runs 0 to 3, so four dots are added 0.6 s apart; the restarted coroutine then resets
        // the text, giving a 2.4 s cycle.
        for (int i = 0; i <= 3; ++i)
        {
            yield return new WaitForSeconds(.6f); 
            loadText.text += ".";
        }
        StartCoroutine(Periods());
    }

    private IEnumerator RandomJump()
	{
		yield return new WaitForSeconds(waitTime);
		// Each waitTime interval has a 70% chance to jump.
		if(Random.value < .7f) animator.SetTrigger("Jump");
		StartCoroutine (RandomJump());
	}


    public void ActivateJumpFX()
    {
        fx.Play();
    }

    public void DeactivateJumpFX()
    {
        fx.Stop();
    }



}
