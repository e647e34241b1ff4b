/*
 * On every enable, resets this RectTransform to unit scale and zero offsets, so its edges sit on
 * its anchors.
 */
using UnityEngine;

public class UIRectFitter : MonoBehaviour {

	void OnEnable() {
		RectTransform rect =  gameObject.GetComponent<RectTransform>();
		rect.localScale = new Vector3 (1f, 1f, 1f);
		rect.offsetMin = new Vector2(0f, 0f);
		rect.offsetMax = new Vector2(0f, 0f);
	}
}
