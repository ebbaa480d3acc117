/*
 * Drives the main menu: scene loading, the stampede selection panel, and which character entries
 * show as unlocked. Unlock state is kept in PlayerPrefs as integer keys named by character index,
 * where 1 means unlocked. Start marks several indices as unlocked and then updates the list to
 * match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameTuts.Helper;
using GlobalVariables;
using System;
using System.Runtime.Serialization.Formatters.Binary;

public class MainScreen : MonoBehaviour
{
    [SerializeField] private GameObject selectStampedePanel;
    [SerializeField] private Image character1, character2, character3;
    [SerializeField] private GameObject contentCharacters;
    private List<GameObject> buttons;
    void Start()
    {
        PlayerPrefs.SetInt("4",1);
        PlayerPrefs.SetInt("5", 1);
        PlayerPrefs.SetInt("8", 1);
        PlayerPrefs.SetInt("7", 1);
        PlayerPrefs.SetInt("11", 1);
        ShowUnlockAnimals();
    }
    public void Play(string scene)
    {
        SceneManager.LoadScene(scene);
    }
    public void Shop()
    {

    }
    public void Share()
    {

    }
    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
    }
    public void Settings()
    {

    }
    public void MyStampede()
    {
        selectStampedePanel.SetActive(true);
    }
    public void CloseStampede()
    {
        selectStampedePanel.SetActive(false);
        // Stores the text after the first underscore of each chosen sprite's name, so a sprite
        // named Icon_Zebra saves Zebra. A name with no underscore makes the index 1 lookup throw.
        string[] data1 = character1.sprite.name.Split('_');
        PlayerPrefs.SetString("character1", data1[1]);
        string[] data2 = character2.sprite.name.Split('_');
        PlayerPrefs.SetString("character2", data2[1]);
        string[] data3 = character3.sprite.name.Split('_');
        PlayerPrefs.SetString("character3", data3[1]);
        Debug.Log(data1[1]);
        Debug.Log(data2[1]);
        Debug.Log(data3[1]);
    }

    public void ShowUnlockAnimals()
    {
        // The +1 makes the indices run from 0 to childCount, so with 12 children the keys 0
        // through 12 are checked against children named Character_0 upward.
        int amount = contentCharacters.transform.childCount + 1;
        for (int i = 0; i < amount; i++)
        {
            if (PlayerPrefs.GetInt(i.ToString(), 0) == 1)
            {
                contentCharacters.transform.Find("Character_" + i).transform.Find("Buy").gameObject.SetActive(false);
                contentCharacters.transform.Find("Character_" + i).transform.Find("Image").GetComponent<Image>().raycastTarget = true;
            }
        }
    }
}
