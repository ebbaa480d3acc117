/*
 * Fills one shop slot for a character. Set loads a display container from Resources and places the
 * character model inside it. It then chooses between a bundle layout, an equip button and a buy
 * button. UnlockAnimal later moves a bought slot into the equip state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class CharacterCost : MonoBehaviour
{
    [SerializeField]
    private Text costText;
    public int id;
    [SerializeField]
    private GameObject equipButton;
    [SerializeField]
    private Text equipText;
    [SerializeField]
    private GameObject buyButton;
    [SerializeField]
    private GameObject circleDiscount;
    [SerializeField]
    private Text textDiscount;

    public string animalName;

    public void Set(int cost, int _id, string name, bool isBundle, int discount)
    {
        // Set must run before the button fields matter. Each call adds another container and model
        // under this slot.
        GameObject mainCharacter = Instantiate((Resources.Load("MainSceenCharacter") as GameObject), transform);
        mainCharacter.name = name;
        GameObject animalPrefab = Instantiate((Resources.Load("CharacterModels/Character_" + name) as GameObject), mainCharacter.transform);
        animalPrefab.layer = LayerMask.NameToLayer("UI");
        // The punch amplitude is taken from the prefab's own scale before the next line sets it to
        // 1.4. For example, a scale of 1 gives a punch of 0.3.
        animalPrefab.transform.DOPunchScale(animalPrefab.transform.localScale * 0.3f, 0.5f, 3, 0.6f);
        animalPrefab.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
        animalPrefab.name = _id.ToString();
        animalPrefab.AddComponent<BlinkEyes>();


        costText.text = cost.ToString();
        id = _id;
        animalName = name;

        if (isBundle)
        {
            equipButton.SetActive(false);
            costText.fontSize = 70;
            // Bundles reuse the cost label as a centred, upper-cased localized "Buy" caption, so
            // the numeric cost written above is replaced.
            costText.text = GameControll.instance.HashTableLang.GetUITextTutorial("Buy").ToUpper();
            costText.alignment = TextAnchor.MiddleCenter;

        }
        else
        {
            // A discount of 15 shows "-15%". Zero or a negative value leaves the circle as it is.
            if (discount > 0)
            {
                circleDiscount.SetActive(true);
                textDiscount.text = "-" + discount.ToString() + "%";
            }

            // A stored value of 1 under the character name plus "Item" marks it as already owned.
            if (PlayerPrefs.GetInt(animalName + "Item") == 1)
            {
                equipButton.SetActive(true);
                buyButton.SetActive(false);
            }
            else if (cost < 1)
            {
                // Any cost below 1, including 0 or a negative cost, makes the character equippable
                // without buying.
                equipButton.SetActive(true);
                buyButton.SetActive(false);
            }
            else
            {
                equipButton.SetActive(false);
                buyButton.SetActive(true);
            }

            equipText.text = GameControll.instance.HashTableLang.GetUITextTutorial("Equip");

        }
    }

    /// <summary>
    /// Same button state as an owned character, set without touching PlayerPrefs.
    /// </summary>
    public void UnlockAnimal()
    {
        equipButton.SetActive(true);
        buyButton.SetActive(false);
    }
}
