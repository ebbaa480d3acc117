/*
 * Trigger volume that shows tutorial step id when the first playable character enters it.
 */
using UnityEngine;

public class ActiveStepTutorial : MonoBehaviour
{
    [SerializeField]
    private int id;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == GameControll.instance._levelManager.CurrentPlayableCharacters[0].gameObject)
        {
            TutorialManager.Instance.ViewNextStep(id);
        }
    }
}
