/*
 * Drives a corner badge that shows how many fruits of one kind were matched. Activate fires the
 * "Activate" animator trigger and then restyles the badge through UpdateGraphics. The match count
 * (1 to 3) picks a scale, position, visible slot pairs and an "xN" label, and the fruit name picks
 * the bar colour and the sprite written into the shown slots. ResetMatch returns the layout to the
 * one-match state with an empty label and fires "IsLast".
 */
using UnityEngine;
using UnityEngine.UI;

public class CornerFruit : MonoBehaviour
{
    public enum TypeofFruit { Watermelon, Blueberry, Orange }
    public TypeofFruit typeofFruit;
    public int amtMatch;

    [SerializeField] private Sprite[] sprites;
    [SerializeField] private Color[] colors;
    [SerializeField] private Image[] bars;
    [SerializeField] private Transform fruits;
    [SerializeField] private Text number;

    /// <summary>
    /// Scale and local position of the fruits group for one, two and three matches; fewer matches
    /// get a larger, differently placed group.
    /// </summary>
    private float match1s = 1.8f, match2s = 1.4f, match3s = 1.2f;
    private Vector3 match1p = new Vector3(-10.7f, -6.73f, 0 ), match2p = new Vector3(-11.46f, -4.34f, 0), match3p = new Vector3(-11.51f, -5.32f, 0);
    /// <summary>
    /// Six slots used in pairs: slots 0–1 are never toggled here, 2–3 appear from two matches on
    /// and 4–5 only at three.
    /// </summary>
    [SerializeField] private Image[] matches = new Image[6];

    private Animator animator;

    void Awake()
    {
        // The Animator must sit on the same GameObject; it is cached because ResetMatch, Activate
        // and UpdateGraphics all fire triggers on it.
        animator = GetComponent<Animator>();
    }

    public void ResetMatch()
    {
        fruits.localScale = Vector3.one * match1s;
        fruits.localPosition = match1p;
        matches[2].enabled = false;
        matches[3].enabled = false;
        matches[4].enabled = false;
        matches[5].enabled = false;
        number.text = string.Empty;
        animator.SetTrigger("IsLast");
    }

    [ContextMenu("TestActivate")]
    private void TestActivate()
    {
        // Enum names equal the strings UpdateGraphics switches on, so this test runs the same path
        // as a real call.
        Activate(typeofFruit.ToString(), amtMatch);
    }

    public void Activate(string type, int matchAmt)
    {
        animator.SetTrigger("Activate");
        UpdateGraphics(type, matchAmt);
    }

    private void UpdateGraphics(string type, int matchAmt)
    {
        // Counts outside 1–3 leave layout and label untouched, and only three matches also fires
        // "IsLast" after "Activate".
        switch (matchAmt)
        {
            case 1:
                fruits.localScale = Vector3.one * match1s;
                fruits.localPosition = match1p;
                matches[2].enabled = false;
                matches[3].enabled = false;
                matches[4].enabled = false;
                matches[5].enabled = false;
                number.text = "x1";
                break;
            case 2:
                fruits.localScale = Vector3.one * match2s;
                fruits.localPosition = match2p;
                matches[2].enabled = true;
                matches[3].enabled = true;
                matches[4].enabled = false;
                matches[5].enabled = false;
                number.text = "x2";
                break;
            case 3:
                fruits.localScale = Vector3.one * match3s;
                fruits.localPosition = match3p;
                matches[2].enabled = true;
                matches[3].enabled = true;
                matches[4].enabled = true;
                matches[5].enabled = true;
                number.text = "x3";
                animator.SetTrigger("IsLast");
                break;
        }
        // Names must match exactly; for example ("Blueberry", 2) colours both bars with colors[1]
        // and sets slots 0–3 to sprites[1], while an unknown name changes neither colours nor
        // sprites.
        switch (type)
        {
            case "Watermelon":
                bars[0].color = colors[0];
                bars[1].color = colors[0];
                ChangeSprite(matchAmt, 0);
                break;
            case "Blueberry":
                bars[0].color = colors[1];
                bars[1].color = colors[1];
                ChangeSprite(matchAmt, 1);
                break;
            case "Orange":
                bars[0].color = colors[2];
                bars[1].color = colors[2];
                ChangeSprite(matchAmt, 2);
                break;
        }
    }

    /// <summary>
    /// matchAmt is the match count. For example, 2 matches re-sprite slots 0–3.
    /// </summary>
    private void ChangeSprite(int matchAmt, int fruitIndex)
    {
        for (int a = 0; a < matchAmt * 2; a++)
        {
            matches[a].sprite = sprites[fruitIndex];
        }
    }
}
