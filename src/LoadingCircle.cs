/*
 * Spins the attached UI element continuously around its Z axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingCircle : MonoBehaviour
{
    private RectTransform rectComponent;
    private float rotateSpeed = 200f;

        // Start is called before the first frame update
        void Start()
        {
            rectComponent = GetComponent<RectTransform>();
        }

        // Update is called once per frame
        void Update()
        {
            // Speed is tied to time, not frames: 200 degrees per second, so one full turn takes
            // 1.8 s.
            rectComponent.Rotate(0f, 0f, rotateSpeed * Time.deltaTime);
        }
}
