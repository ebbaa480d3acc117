/*
 * Fills the gameplay screen's labels with localized text at Start, looking each one up by key in
 * GameControll's language table. Every serialized Text field must be assigned, because each is
 * written without a null check. GameControll.instance must already exist when Start runs. The text
 * is set only once, so a later language change leaves these labels unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextGamePlayGamanager : MonoBehaviour
{

    [SerializeField]
    private Text tapToPlay;

    [SerializeField]
    private Text continueTxt;

    [SerializeField]
    private Text continuePauseTxt;

    [SerializeField]
    private Text pause;

    [SerializeField]
    private Text reward;

    [SerializeField]
    private Text options;

    [SerializeField]
    private Text watchVideo;

    [SerializeField]
    private Text buy;

    [SerializeField]
    private Text claim;

    [SerializeField]
    private Text doubleTxt;

    [SerializeField]
    private Text distance;

    [SerializeField]
    private Text rateUs;

    [SerializeField]
    private Text exitGame;

    [SerializeField]
    private Text contact;

    [SerializeField]
    private Text menu;

    [SerializeField]
    private Text claimClone;

    // Start is called before the first frame update
    void Start()
    {
        InitChangeLanguage();
    }

    private void InitChangeLanguage()
    {
        // Every key goes through GetUITextTutorial, the same lookup that the tutorial step texts
        // use.
        tapToPlay.text = GameControll.instance.HashTableLang.GetUITextTutorial("TapToPlay");
        continueTxt.text = GameControll.instance.HashTableLang.GetUITextTutorial("Continue");
        pause.text = GameControll.instance.HashTableLang.GetUITextTutorial("Pause");
        reward.text = GameControll.instance.HashTableLang.GetUITextTutorial("Reward");
        options.text = GameControll.instance.HashTableLang.GetUITextTutorial("Options");
        watchVideo.text = GameControll.instance.HashTableLang.GetUITextTutorial("WatchVideo");
        buy.text = GameControll.instance.HashTableLang.GetUITextTutorial("Buy");
        claim.text = GameControll.instance.HashTableLang.GetUITextTutorial("Claim");
        doubleTxt.text = GameControll.instance.HashTableLang.GetUITextTutorial("Double");
        distance.text = GameControll.instance.HashTableLang.GetUITextTutorial("Distance");
        exitGame.text = GameControll.instance.HashTableLang.GetUITextTutorial("ExitGame");
        rateUs.text = GameControll.instance.HashTableLang.GetUITextTutorial("RateUs");
        // continuePauseTxt has its own key, separate from the "Continue" key of continueTxt, so
        // the two labels can read differently.
        continuePauseTxt.text = GameControll.instance.HashTableLang.GetUITextTutorial("ContinuePause");
        menu.text = GameControll.instance.HashTableLang.GetUITextTutorial("Menu");
        contact.text = GameControll.instance.HashTableLang.GetUITextTutorial("Contact");
        // Reuses the "Claim" key for the duplicate label, so both claim labels always read the
        // same.
        claimClone.text = GameControll.instance.HashTableLang.GetUITextTutorial("Claim");

    }
}
