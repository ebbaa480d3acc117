/*
 * Slides a coloured ribbon carrying a text label from a start point to a finish point, holds it,
 * then carries it onward out of view. Start sizes and tilts the ribbon and records the text's rest
 * position. Display runs one show, and a cooldown blocks overlapping calls until the whole show is
 * over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MoveCorner : MonoBehaviour
{
    public Color[] ribbonColors;
    public Transform finish;
    public Transform start;

    [SerializeField]
    float enterTime = 0.3f;
    [SerializeField]
    float waitTime = 0.3f;
    [SerializeField]
    float exitTime = 0.3f;

    [SerializeField]
    Transform ribbon;
    [SerializeField]
    Transform textBox;
    [SerializeField]
    GameObject textTransform;
    Vector3 initPosText;
    [SerializeField]
    Canvas canvas;

    /// <summary>
    /// Offset from finish back to start, used to push the ribbon past finish on exit.
    /// </summary>
    Vector3 vector; 
    bool coolDown = true;

    [ContextMenu("Test")]
    public void Test()
    {
        Display("TESTING", 0);
    }

    public void Display(string content, int colorid)
    {
        // Calls made during a running show are dropped, not queued; the cooldown spans enterTime +
        // waitTime + exitTime, 0.9 s with the defaults.
        if (coolDown)
        {
            gameObject.transform.position = start.position;
            transform.DOMove(finish.position, enterTime).SetEase(Ease.InOutCubic);

            textTransform.GetComponent<Text>().text = content;
            // The text is parked again and arrives 0.15 s after the ribbon.
            textTransform.transform.localPosition = initPosText + new Vector3(300, 0, 0);
            textTransform.transform.DOLocalMoveX(initPosText.x, enterTime + 0.15f).SetEase(Ease.InOutCubic);

            ChangeColor(colorid);

            StartCoroutine(WaitandExit());
            StartCoroutine(CoolDownCoroutine());
        }
    }

    void Start()
    {
        // The rest position is read before the 300-unit offset, so Display can slide the text back
        // to it.
        initPosText = textTransform.transform.localPosition;
        textTransform.transform.localPosition += new Vector3(300, 0, 0);
        vector = start.position - finish.position;
        Rect _rect = canvas.GetComponent<RectTransform>().rect;
        // Ribbon width is half the canvas diagonal: a 1920×1080 canvas gives √(960²+540²) ≈ 1101,
        // with height 70.
        Vector2 p = new Vector2(_rect.width * 0.5f, _rect.height * 0.5f);
        float d = p.magnitude;
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(d, 70);
        gameObject.transform.position = start.position;
        // Determine the target rotation.
        Quaternion target = Quaternion.LookRotation(finish.position - transform.position, transform.TransformDirection(Vector3.up));

        // Only the z and w parts of the look rotation are kept, discarding x and y so the ribbon
        // tilts within the screen plane.
        transform.rotation = new Quaternion(0, 0, target.z, target.w);
    }

    IEnumerator WaitandExit()
    {
        // waitTime counts from Display, alongside the entry tween, not after it.
        yield return new WaitForSeconds(waitTime);
        // Exits beyond finish: with start (0,0,0) and finish (10,0,0), vector is (-10,0,0) and the
        // target is (21,0,0).
        Vector3 newV = finish.position - vector*1.1f;
        transform.DOMove(newV, exitTime).SetEase(Ease.InOutCubic);
    }

    IEnumerator CoolDownCoroutine()
    {
        coolDown = false;
        yield return new WaitForSeconds(enterTime + waitTime + exitTime);
        coolDown = true;
    }
    void ChangeColor(int colorid)
    {
        ribbon.GetComponent<Image>().material.SetColor("_Color2", ribbonColors[colorid]);
        textBox.GetComponent<Image>().color = ribbonColors[colorid];

    }
}
