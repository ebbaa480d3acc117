/*
 * Shakes a group of UI elements and shows a multiplier label. Awake records each element's
 * anchored position. Every ShakeElements call kills running tweens, snaps the elements back to
 * those positions and starts a fresh position shake before updating the text.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Shake : MonoBehaviour
{
    [SerializeField]
    public Text number;
    private Vector2 initPosition;
    private int swarmCount;

    /// <summary>
    /// Holds four positions, so the loops assume at most five RectTransforms under this object.
    /// </summary>
    private Vector2[] childrenInitPositions = new Vector2[4];
    private RectTransform[] elements;

    public float strength = 100f;
    public int vibrato = 10;
    public float random = 90f;
    private bool flag;

    private void Awake()
    {
        // The result includes this object's own RectTransform. Both loops skip the last entry
        // found.
        elements = GetComponentsInChildren<RectTransform>();
        print(childrenInitPositions[0]);
        for (int i = 0; i < elements.Length - 1; i++)
        {
            childrenInitPositions[i] = elements[i].anchoredPosition;
        }

        if (number == null)
            number = GetComponentInChildren<Text>();
    }
    public void ShakeElements(int swarmCount)
    {
        for (int i = 0; i < elements.Length - 1; i++)
        {
            if (flag)
            {
                elements[i].DOKill();
            }

            elements[i].DOKill();

            // Resetting before each shake keeps repeated or overlapping shakes from drifting the
            // elements away from their start.
            elements[i].anchoredPosition = childrenInitPositions[i];

            flag = true;
            elements[i].DOShakePosition(.2f, strength, vibrato, random).OnComplete(SwitchFlag);

        }

        // For example, 7 displays "x7".
        number.text = "x" + swarmCount;
    }

    void SwitchFlag()
    {
        flag = false;
    }
}
