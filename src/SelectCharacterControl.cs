/*
 * Drives a drag-and-drop character picker. Pressing a card copies its sprite into a floating
 * selection image that follows the mouse. Releasing over the object named Character copies the
 * held sprite into the image under the pointer. The held sprite sits in characterSelection.sprite,
 * and Update clears it on any left-button release. Cards also handle buying, which stores the id
 * parsed from the object name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectCharacterControl : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler
{
    [SerializeField]
    private GameObject currentSelection;
    [SerializeField]
    private Image characterSelection;
    [SerializeField]
    private Image thisCharacter;

    private Sprite selectedCharacter;
    private string iDanimal;

    private Image target;

    void Start()
    {
        // Card names look like prefix_id, and the part after the first underscore becomes the id.
        // A name without an underscore makes Split return one element, so index 1 throws.
        if (gameObject.name != "Character")
        {
            string[] splitArray = gameObject.name.Split('_');
            iDanimal = splitArray[1];
        }

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (eventData.pointerEnter.name != "Character")
        {
            // Reads the Image child of the currently selected UI object, so the pressed card must
            // be selectable and must have a child named Image.
            GameObject selected = EventSystem.current.currentSelectedGameObject;

            selectedCharacter = selected.transform.Find("Image").GetComponent<Image>().sprite;
            characterSelection.sprite = selectedCharacter;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (gameObject.name == "Character" && characterSelection.sprite != null)
        {
            target = eventData.pointerEnter.GetComponent<Image>();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // A drop happens on exit in the frame the left button is released. The image stored on
        // enter receives the held sprite.
        if (Input.GetMouseButtonUp(0) && gameObject.name == "Character" && characterSelection.sprite != null)
        {
            target.sprite = characterSelection.sprite;
            target = null;

            characterSelection.sprite = null;
        }
    }

    void Update()
    {
        if (characterSelection.sprite != null)
        {
            currentSelection.transform.position = Input.mousePosition;
        }
        // Any left-button release ends the hold, whether or not the sprite was dropped.
        if (Input.GetMouseButtonUp(0))
        {
            characterSelection.sprite = null;
        }
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.pointerEnter != null)
        {
            if (eventData.pointerEnter.name == "Image")
            {
                currentSelection.SetActive(true);

                if (selectedCharacter != null)
                {
                    currentSelection.transform.position = Input.mousePosition;
                }
            }

            if (characterSelection.sprite == null)
            {
                currentSelection.SetActive(false);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (selectedCharacter != null)
        {
            currentSelection.transform.localPosition = Vector3.zero;
        }
        currentSelection.SetActive(false);
    }

    /// <summary>
    /// Marks the animal as owned by writing 1 under its id key, makes this card's image clickable
    /// and hides the pressed buy button.
    /// </summary>
    public void BuyAnimal()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        Debug.Log(iDanimal);
        PlayerPrefs.SetInt(iDanimal, 1);

        thisCharacter.GetComponent<Image>().raycastTarget = true;
        selected.SetActive(false);

    }
}
