/*
 * Sets the RectTransform scale back to one each time the object is enabled.
 */
using UnityEngine;

public class UIRectFitterTwo : MonoBehaviour
{
    private void OnEnable()
    {
        RectTransform rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.localScale = new Vector3(1, 1, 1);
    }
}
