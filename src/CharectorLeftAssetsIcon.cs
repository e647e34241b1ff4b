using UnityEngine;
using UnityEngine.UI;


public class CharectorLeftAssetsIcon : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        


            // Resets scale to 1 on start, since a UI element placed under a scaled parent may pick
            // up a different scale.
            var rect = this.gameObject.GetComponent<RectTransform>();
            rect.localScale = new Vector3(1f, 1f, 1f);

        
    }

}
