/*
 * Builds a list of character buttons from CharacterData assets and turns taps into character
 * choices. LoadCharacters fills characters and uiCharacters in the same order, and
 * UpdateCharacters pairs them by index. Update separates taps from drags and throttles them.
 * Select raycasts a tap into the scene and then picks an unlocked character, asks to confirm a
 * purchase, or opens the store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SelectCharacter : MonoBehaviour
{

    [SerializeField] private Camera uiCam;

    private bool isDrag;
    private Vector3 startMousePos;
    private float timeClick = 0f;
    [SerializeField] private Transform scrollContent;
    [SerializeField] private GameObject characterPrefab;
    private List<CharacterData> characters;
    private List<CharacterCost> uiCharacters = new List<CharacterCost>();

    private void Awake()
    {
        StartCoroutine(LoadCharacters());
        // Marks the Rhino entry as unlocked on every launch, because unlock checks read the animal
        // name plus "Item".
        PlayerPrefs.SetInt("RhinoItem", 1);
    }

    IEnumerator LoadCharacters()
    {
        yield return new WaitForSeconds(0.2f);
        // Sorting descending and then reversing leaves the list in ascending cost, with equal
        // costs in reverse load order.
        characters = Resources.LoadAll<CharacterData>("CharacterSO").OrderByDescending(x => x.cost).ToList();
        characters.Reverse();
        for (int i = 0; i < characters.Count; i++)
        {
            // The delays add up: after the first 0.2 s, the button at index 3 appears at 0.2 + 0 +
            // 0.05 + 0.1 + 0.15 = 0.5 s.
            yield return new WaitForSeconds(0.05f * i);
            GameObject button = Instantiate(characterPrefab, scrollContent);
            CharacterCost temp = button.GetComponent<CharacterCost>();
            if (characters[i].isBundle)
            {
                temp.Set(characters[i].cost, characters[i].id, characters[i].animalName, true,characters[i].discount);
            }
            else
            {
                temp.Set(characters[i].cost, characters[i].id, characters[i].animalName, false, characters[i].discount);
            }
            uiCharacters.Add(temp);
        }
    }

    public void UpdateCharacters(string _animalName) {
        for (int i = 0; i < uiCharacters.Count; i++)
        {
            // Index i is used for both lists, so this holds only while uiCharacters matches
            // characters entry for entry. A call made before loading ends covers only the buttons
            // created so far.
            if (PlayerPrefs.GetInt(characters[i].animalName + "Item", 0) == 1)
            {
                uiCharacters[i].UnlockAnimal();
            }
        }      
    }

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            isDrag = false;
            startMousePos = Input.mousePosition;
        }

        if (Input.GetMouseButton(0))
        {
            // This is the distance in pixels from the press point: moving 30 right and 40 up gives
            // exactly 50, which still counts as a tap.
            float distance = Mathf.Sqrt((Input.mousePosition.x - startMousePos.x) * (Input.mousePosition.x - startMousePos.x) + (Input.mousePosition.y - startMousePos.y) * (Input.mousePosition.y - startMousePos.y));
            if (distance > 50f)
            {
                isDrag = true;
            }
        }

        if (Input.GetMouseButtonUp(0) && isDrag == false 
            && Time.time > timeClick && GameControll.instance._guiManager.canSelectCharacter == true)
        {
            Select();
            // Ignores further taps for 0.4 s.
            timeClick = Time.time + 0.4f;


        }
    }

    private void Select()
    {
        Ray ray = uiCam.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (Physics.Raycast(ray, out hit))
        {
            if (hit.collider != null && hit.collider.CompareTag("Player"))
            {
                GameControll.instance._sfxControll.OpenWindow();
                CharacterData newCharacter = null;

                for (int i = 0; i < characters.Count; i++)
                {
                    // Colliders are matched to data when the GameObject name equals animalName; if
                    // several unlocked entries match, the last one is chosen.
                    if (hit.collider.name == characters[i].animalName)
                    {
                        if (PlayerPrefs.GetInt(characters[i].animalName + "Item", 0) == 1)
                        {
                            newCharacter = characters[i];


                        }
                        else
                        {
                            string animalName = hit.collider.name;

                            for (int b = 0; b < characters.Count; b++)
                            {
                                if (characters[b].animalName == animalName)
                                {
                                    // Locked entries that are not bundles go to a purchase
                                    // confirmation with their cost, while bundle entries open the
                                    // store.
                                    if (characters[b].isBundle == false)
                                    {
                                        GameControll.instance._guiManager.ConfirmationCharacter(characters[b].cost, characters[b].animalName, characters[i]);
                                    }
                                    else
                                    {
                                        GameControll.instance._guiManager.OpenStore();
                                    }
                                }
                            }
                        }

                    }
                }

                if (newCharacter != null)
                {
                    GameControll.instance._levelManager.SelectCharacter(1, newCharacter);
                }
            }
        }
    }
}
