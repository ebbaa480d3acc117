/*
 * After a two-second pause, loads the gameplay scene in the background. Activation is held back
 * until progress reaches 0.9, the point where Unity parks a load whose activation is blocked, and
 * is then allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadLevel : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(LoadAsyncLevel());
    }
    IEnumerator LoadAsyncLevel()
    {
        yield return new WaitForSeconds(2);

        AsyncOperation operation = SceneManager.LoadSceneAsync("SR_Gameplay");

        operation.allowSceneActivation = false;

        while (!operation.isDone)
        {
            if (operation.progress >= 0.9f)
            {
                operation.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
