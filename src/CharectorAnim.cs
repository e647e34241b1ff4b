/*
 * Turns a press and release on this object's collider into head animations on the root Animator.
 * OnMouseDown stores the origin of the press ray, and OnMouseUp compares the release origin
 * against it on each axis separately, so one drag can trigger both a vertical and a horizontal
 * clip. On Android and iOS the first touch supplies the screen point instead of the mouse.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class CharectorAnim : MonoBehaviour
{

    public float minSwipeDistY;
    public float minSwipeDistX;

    Animator animator;
    Ray ray;
    Vector3 distance;

    void Awake()
    {
        animator = transform.root.gameObject.GetComponent<Animator>();
    }

    private void OnMouseDown()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {
            ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Touch _t = Input.GetTouch(0);
            ray = Camera.main.ScreenPointToRay(_t.position);
        }
        distance = ray.origin;
    }

    void OnMouseUp()
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
        {

            ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        }
        else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Touch _t = Input.GetTouch(0);
            ray = Camera.main.ScreenPointToRay(_t.position);
        }

        // Vertical travel of the ray origin in world units. For example, moving from y 0.2 to 0.9
        // gives 0.7, which plays HeadUp on layer 4 when minSwipeDistY is below 0.7.
        float SwipeDistY = (new Vector3(0, ray.origin.y, 0) - new Vector3(0, distance.y, 0)).magnitude;
        if (SwipeDistY > minSwipeDistY)
        {

            float swipeValue = Mathf.Sign(ray.origin.y - distance.y);
            if (swipeValue > 0)
            {
                animator.Play("HeadUp", 4);

            } //move up
            else if (swipeValue < 0)
            {
                animator.Play("HeadDown", 5);
            } //move down

        }
        float SwipeDistX = (new Vector3(ray.origin.x, 0, 0) - new Vector3(distance.x, 0, 0)).magnitude;
        if (SwipeDistX > minSwipeDistX)
        {

            // Drags toward positive x play HeadLeft on layer 2, and drags toward negative x play
            // HeadRight on layer 3.
            float swipeValue = Mathf.Sign(ray.origin.x - distance.x);
            if (swipeValue > 0)
            {
                animator.Play("HeadLeft", 2);

            }
            else if (swipeValue < 0)
            {
                animator.Play("HeadRight", 3);
            }

        }


    }

}
