using UnityEngine;

public class waterMark : MonoBehaviour
{
    public string WaterMark = "N";
    // Use this for initialization
    void Start()
    {
        TextMesh txtm = this.gameObject.AddComponent<TextMesh>();
        txtm.text = WaterMark;
        txtm.fontSize = 30;
    }

    // Update is called once per frame
    void Update()
    {

    }
}
