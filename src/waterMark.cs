/*
 * Adds a TextMesh at start that shows the WaterMark string at font size 30.
 */
using UnityEngine;

public class waterMark : MonoBehaviour
{
    public string WaterMark = "N";
    // Use this for initialization
    void Start()
    {
        TextMesh textMesh = this.gameObject.AddComponent<TextMesh>();
        textMesh.text = WaterMark;
        textMesh.fontSize = 30;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
