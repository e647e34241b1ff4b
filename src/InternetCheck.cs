/*
 * Shows internetCheckDialog when BackPressHandler's shared connectivity probe fails and hides it
 * on success. The check runs once at start and again on every checkClick.
 */
using UnityEngine;

public class InternetCheck : MonoBehaviour
{
    public GameObject internetCheckDialog;

    // Start is called before the first frame update
    void Start()
    {
        checkClick();
    }

    public void checkClick()
    {
        StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
        {
            if (!isConnected)
            {
                internetCheckDialog.SetActive(true);
            }
            else
            {
                internetCheckDialog.SetActive(false);
            }
        }));
    }
}
