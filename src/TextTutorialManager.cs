/*
 * Sets the six tutorial step labels and the loading label once at Start, from GameControll's
 * language table.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextTutorialManager : MonoBehaviour
{

    [SerializeField]
    private Text textStep1;

    [SerializeField]
    private Text textStep2;

    [SerializeField]
    private Text textStep3;

    [SerializeField]
    private Text textStep4;

    [SerializeField]
    private Text textStep5;

    [SerializeField]
    private Text textStep6;


    [SerializeField]
    private Text loading;


    // Start is called before the first frame update
    void Start()
    {
        InitChangeLanguage();
    }

    private void InitChangeLanguage()
    {
        // Each label must be assigned and GameControll.instance must exist by Start; the text is
        // not refreshed if the language changes later.
        textStep1.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step1");
        textStep2.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step2");
        textStep3.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step3");
        textStep4.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step4");
        textStep5.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step5");
        textStep6.text = GameControll.instance.HashTableLang.GetUITextTutorial("Step6");

        // The loading label uses the same tutorial lookup as the steps.
        loading.text = GameControll.instance.HashTableLang.GetUITextTutorial("Loading");
    }
}
