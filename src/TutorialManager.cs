using UnityEngine;
using MoreMountains.Tools;

/// <summary>
/// Shows the tutorial's step windows one at a time.
/// </summary>
public class TutorialManager : Singleton<TutorialManager>
{
    public GameObject[] steps;

    public void InitTutorial()
    {
        ViewNextStep(0);
    }

    /// <summary>
    /// Shows step id and hides the others.
    /// </summary>
    public void ViewNextStep(int id)
    {
        for (int i = 0; i < steps.Length; i++)
        {
            steps[i].SetActive(i == id);
        }
    }
}
