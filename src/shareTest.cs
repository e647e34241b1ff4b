/*
 * Holds references for a credit display and returns to BuildScene with a one-second black fade.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class shareTest : MonoBehaviour
{
    public GameObject moneySystem;
    public Text creditText;

    private void OnEnable()
    {
    }


    public void gotoMain()
    {
        Initiate.Fade("BuildScene", Color.black, 1.0f, LoadSceneMode.Single);
    }
}
