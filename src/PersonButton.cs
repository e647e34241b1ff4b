/*
 * Shows one character's name and image as a button, and clicking it makes that character active.
 * Clicking goes through AreaController when one exists; otherwise it binds the character to the
 * charectorBuilder object and refreshes that builder's slider and customize button. setup must run
 * before a click, because it stores the index used.
 */
using UnityEngine;
using UnityEngine.UI;

public class PersonButton : MonoBehaviour
{
    public Button buton;
    public Text nameText;
    public RawImage personImage;
    /// <summary>
    /// Index into Charectors.charectors, stored by setup.
    /// </summary>
    int currentPersonPos;



    Item item;
    personScrollList scrollList;

    // Start is called before the first frame update
    void Start()
    {
        buton.onClick.AddListener(HandleClick);
        // Resets the scale to one.
        gameObject.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    public void HandleClick()
    {
        Charectors.setupActivePos(currentPersonPos);
        if (AreaController.instance != null)
        {
            AreaController.instance.camButtonClicked(currentPersonPos);
        }
        else
        {
            CharectorObj charItem = Charectors.charectors[currentPersonPos];
            charItem.setGameObject(charectorBuilder.instance.gameObject);
            Charectors.actPos = currentPersonPos;
            charectorBuilder.instance.updateSlider();
            charectorBuilder.instance.enableCustomizeButton();
        }
    }

    public void setup(Item item, personScrollList scrollList, int pos)
    {
        currentPersonPos = pos;
        this.item = item;
        nameText.text = item.personName;
        personImage.texture = item.personImage;
        this.scrollList = scrollList;
    }
}
