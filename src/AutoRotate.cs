/*
 * Horizontal mouse drags over this object's collider spin it about its up axis.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class AutoRotate : MonoBehaviour
{
    private float rotSpeed = 500.0F;

 

    void OnMouseDrag()
    {
        float rotX = Input.GetAxis("Mouse X") * rotSpeed * Mathf.Deg2Rad;

        transform.Rotate(Vector3.up, -rotX);
    }
}
