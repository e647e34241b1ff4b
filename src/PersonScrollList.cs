/*
 * Fills a scroll panel with one PersonButton per Item, taking buttons from a pool and passing each
 * its list index. setupPersonList swaps in a new list and refreshList reuses the current one, and
 * both destroy the existing children first. Each item's texture is read from a PNG named after the
 * person.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

[System.Serializable] // to be able to see it in inspector
public class Item
{
    public string personName;
    public Texture2D personImage;
}
public class personScrollList : MonoBehaviour
{
    public List<Item> itemList;
    public Transform contentPanle;
    public SimpleObjectPool buttonObjectPool;
    public static personScrollList instance;
    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public void setupPersonList(List<Item> mItemList)
    {

        foreach (Transform child in contentPanle)
        {
            Destroy(child.gameObject);
        }
        // If mItemList is this same list, the clear empties it before it is reassigned.
        itemList.Clear();
        itemList = mItemList;
        addButtons();

    }
    public void refreshList()
    {
        foreach (Transform child in contentPanle)
        {
            Destroy(child.gameObject);
        }
        addButtons();

    }

    void addButtons()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Item item = itemList[i];
            GameObject newButton = buttonObjectPool.GetObject();
            newButton.transform.SetParent(contentPanle);
            // The coroutine runs up to its yield at once, so the texture is set before setup
            // copies it.
            StartCoroutine(loadImage(item));
            PersonButton personButton = newButton.GetComponent<PersonButton>();
            personButton.setup(item, this, i);
        }
    }

    IEnumerator loadImage(Item item)
    {
        byte[] bytes = System.IO.File.ReadAllBytes(Charectors.getStorageLocation()+item.personName+".png");
        Texture2D texture = new Texture2D(130, 130, TextureFormat.RGB24, false);
        texture.LoadImage(bytes);
        item.personImage = texture;
        yield return null;

    }

}
