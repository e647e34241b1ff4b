/*
 * Keeps the free-credit button and its loading bar in step with whether MoneySystem's rewarded ad
 * is ready.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonHelp : MonoBehaviour
{
    public Button freeCreadit;
    public GameObject loadingBar;

    MoneySystem moneySys;
    // Start is called before the first frame update
    void Start()
    {
        // Update reads moneySys every frame, so the MoneyHelper object must exist when this
        // starts.
        GameObject moneyHelper = GameObject.Find("MoneyHelper");
        if (moneyHelper != null)
        {

            moneySys = moneyHelper.GetComponent<MoneySystem>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Toggles only when the state changes. That keeps it consistent with adVideoLoaded and
        // requestFreeAds, which set the same pair directly.
        if (moneySys.isAdsVideoLoaded())
        {
            if (loadingBar.activeSelf)
            {
                loadingBar.SetActive(false);
                freeCreadit.interactable = true;
            }
        }
        else
        {
            if (!loadingBar.activeSelf)
            {
                loadingBar.SetActive(true);
                freeCreadit.interactable = false;
            }
        }
    }

    public void adVideoLoaded()
    {
        loadingBar.SetActive(false);
        freeCreadit.interactable = true;
    }

    public void requestFreeAds()
    {
        loadingBar.SetActive(true);
        freeCreadit.interactable = false;
    }
}
