using UnityEngine;

public class IslandRotate : MonoBehaviour
{
    public int speed = 50;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Scaled by deltaTime, so speed is in degrees per second about z. Subtracting turns the
        // object the opposite way to a positive angle.
        Vector3 temp = new Vector3(0, 0, Time.deltaTime * speed);
        transform.eulerAngles -= temp;
    }
}
