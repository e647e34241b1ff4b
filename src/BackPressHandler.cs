/*
 * Registers the device with the backend at launch and stores the reply's credits, notification
 * count, watermark and version data in ZPlayerPrefs, then shows the matching dialogs. startReq
 * runs checkInternetConnection first and then posts a SetUser form through doWebRequest, whose
 * JSON callback writes prefs, runs the version check and sets the credit total through
 * MoneySystem. doWebRequest and checkInternetConnection are static coroutines that other
 * components reuse. On a failed request doWebRequest reaches the dialog through the static
 * instance, so this component's Awake must have run before any request fails. Update also quits on
 * the Android back key in BuildScene.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackPressHandler : MonoBehaviour
{
    public GameObject canvasObj;
    public GameObject serverTimeoutDailog;

    public GameObject congDialog;

    public Text congDialogTxt;

    public GameObject internetCheckDialog;

    public Text testTxt;

    public GameObject appUpdater;
    public GameObject forceUpdateDialog;

    public GameObject loadingBar;

    public GameObject fakeAppDialog;

    public Text notiCountText;


    /// <summary>
    /// Set in Awake; the static doWebRequest uses it to show serverTimeoutDailog, so the last
    /// awakened instance receives every timeout.
    /// </summary>
    public static BackPressHandler instance;

    private static int server_retry_count;


    private void Awake()
    {
        instance = this;
    }

    #region Server Config

    /// <summary>
    /// Default endpoint, used only when no override URL is stored under FORCE_SERVER_URL.
    /// </summary>
    public static string basePath = "http://backend.example/api/index.php";

    /// <summary>
    /// Pref keys, request names sent in the "type" form field, credit amounts and form field names
    /// shared by the networking code. MONEY_TYPE_ADD and MONEY_TYPE_REMOVE are sent as cType.
    /// </summary>
    public static class Constants
    {
        public const string SERVER_ID = "SERVER_ID";
        public const string FORCE_SERVER_URL = "FORCE_SERVER_URL";
        public const string USER_REGISTER = "SetUser";
        public const string REGISTER_CREDIT = "SetCredit";
        public const string ADD_REMOVE_CREDIT = "AddRemoveCredit";
        public const string USER_SET_WATERMARK = "SetWatermark";
        public const string USER_PURCHASE = "SetPurshase";
        public const string USER_SET_NOTIFICATION = "setNotification";
        public const string USER_GET_NOTIFICATION = "getNotification";
        public const string MAP_NOTIFICATION = "MapNotification";

        public const int MONEY_TYPE_ADD = 1;
        public const int MONEY_TYPE_REMOVE = 0;

        public const int MONEY_REMOVE_WATERMARK = 50;
        public const int MONEY_REMOVE_ADD_PERSON = 10;
        public const int MONEY_REMOVE_COSTOMIZE_PERSON = 5;
        public const int MONEY_REMOVE_SAVE_VIDEO = 5;

        public const int MONEY_ADD_IAP_MONEY_500 = 500;
        public const int MONEY_ADD_IAP_MONEY_100 = 100;
        public const int MONEY_ADD_ADS_MONEY = 2;

        public const string FORM_FIELD_DEVICE = "device";
        public const string FORM_FIELD_TYPE = "type";
        public const string FORM_FIELD_VERSION = "version";
        public const string FORM_FIELD_CREADIT = "credit";
        public const string FORM_FIELD_CREADIT_TYPE = "cType";
        public const string FORM_FIELD_WATERMARK = "watermark";
        public const string FORM_FIELD_ORDERID = "orderid";
        public const string FORM_FIELD_AMOUNT = "amount";
        public const string FORM_FIELD_CURRENCY = "currency";
        public const string FORM_FIELD_CREDITS = "credits";
        public const string FORM_FIELD_NOTIFICATION_ID = "noti_id";
    }

    /// <summary>
    /// A non-empty FORCE_SERVER_URL pref redirects every doWebRequest call, because this is the
    /// only place the URL is chosen.
    /// </summary>
    public static string getApiUrl()
    {
        string url = ZPlayerPrefs.GetString(Constants.FORCE_SERVER_URL, String.Empty);
        if (url != String.Empty)
            return url;

        return basePath;
    }

    #endregion


    /// <summary>
    /// In the editor the registration request starts at once. Elsewhere startReq runs only from
    /// onAppIsReal with "true" or from checkClick.
    /// </summary>
    void Start()
    {
        if (Application.isEditor)
        {
            loadingBar.SetActive(true);
            startReq();
        }
    }

    /// <summary>
    /// bool.Parse accepts only "true" or "false" in any letter case and throws on any other text.
    /// False shows fakeAppDialog and sends no request.
    /// </summary>
    public void onAppIsReal(string isReal)
    {
        if (!bool.Parse(isReal))
        {
            fakeAppDialog.SetActive(true);
        }
        else
        {
            loadingBar.SetActive(true);
            startReq();
        }
    }

    public void setNotificationCount()
    {
        if (notiCountText != null)
        {
            notiCountText.text = ZPlayerPrefs.GetInt("notificationIdCount").ToString();
        }
    }

    public void CloseApp()
    {
        Application.Quit();
    }

    /// <summary>
    /// Retry handler for the no-internet dialog. The dialog closes only when the probe succeeds,
    /// and registration is then restarted.
    /// </summary>
    public void checkClick()
    {
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (!isConnected)
            {
                internetCheckDialog.SetActive(true);
            }
            else
            {
                startReq();
                internetCheckDialog.SetActive(false);
            }
        }));
    }

    public void startReq()
    {

        // The connectivity probe finishes before the form is built, so the registration post is
        // sent only when the probe reported success.
        StartCoroutine(checkInternetConnection((isConnected) =>
        {
            if (isConnected)
            {
                WWWForm form = new WWWForm();
                form.AddField(Constants.FORM_FIELD_DEVICE, SystemInfo.deviceUniqueIdentifier);
                form.AddField(Constants.FORM_FIELD_VERSION, Application.version);
                form.AddField(Constants.FORM_FIELD_TYPE, Constants.USER_REGISTER);

                StartCoroutine(doWebRequest(action: (data) =>
                {
                    //hide loading
                    loadingBar.SetActive(false);
                    // data is null after a network or HTTP error, and doWebRequest then shows the
                    // timeout dialog itself. The loading bar is hidden in both cases.
                    if (data != null)
                    {
                        string status = data["status"].ToString();
                        if (status == "success")
                        {
                            // Each field is read as a string. int.Parse on notification or credits
                            // throws on non-numeric text, which ends the callback before later
                            // steps run.
                            JsonData userData = data["data"];
                            string registered = userData["registered"].ToString();
                            string credits = userData["credits"].ToString();
                            string notification = userData["notification"].ToString();
                            string version = userData["version"].ToString();
                            string forceUpdate = userData["fUpdate"].ToString();

                            // Saved before checkVersionReq because checkNewUpdate reads
                            // "forceUpdate" back from prefs.
                            ZPlayerPrefs.SetInt("notificationIdCount", int.Parse(notification));
                            ZPlayerPrefs.SetString("forceUpdate", forceUpdate);

                            checkVersionReq(version);
                            // Both branches replace the local total with the server's credits,
                            // because addMoney goes through TotalMoney. For example, 35 local and
                            // 20 from the server leaves 20. When "registered" is "True", the
                            // congratulation dialog also shows that number.
                            if (registered == "True")
                            {
                                addMoney(int.Parse(credits));
                                congDialogTxt.text = string.Empty+credits;
                                congDialog.SetActive(true);
                            }
                            else
                            {
                                addMoney(int.Parse(credits));
                            }

                            // While firstOpen is 0, doWebRequest waits 2 s before posting. The
                            // flag is set only after a successful registration reply.
                            if (ZPlayerPrefs.GetInt("firstOpen", 0) == 0)
                            {
                                ZPlayerPrefs.SetInt("firstOpen", 1);
                            }



                            setNotificationCount();
                            // The watermark is stored only when the reply's watermark entry is not
                            // null.
                            if (userData["watermark"] != null)
                            {
                                string watermarkTxt = userData["watermark"].ToString();
                                startReqGetWatermark(watermarkTxt);
                            }
                        }
                    }

                }, formData: form));
            }
            else
            {
                loadingBar.SetActive(false);
                internetCheckDialog.SetActive(true);
            }
        }));
    }

    /// <summary>
    /// Sets the flag that MoneySystem checks in MainScence before it applies the stored watermark
    /// text. The flag is set even when watermarkTxt is null.
    /// </summary>
    public void startReqGetWatermark(string watermarkTxt)
    {
        ZPlayerPrefs.SetInt("watermarktext", 1);
        if (watermarkTxt != null)
        {
            ZPlayerPrefs.SetString("watermarktextvalue", watermarkTxt);
        }
    }

    public void checkVersionReq(string version)
    {
        ZPlayerPrefs.SetString("appVersionId", version);
        checkNewUpdate();
    }

    /// <summary>
    /// System.Version compares component by component, so "1.2" is older than "1.10" because 2 &lt;
    /// 10, which a string comparison would get wrong. A malformed or empty version string makes the
    /// constructor throw. The forced dialog appears only when the stored flag is exactly "true" in
    /// lowercase.
    /// </summary>
    public void checkNewUpdate()
    {

        Version appVersion = new Version(Application.version);
        Version serverVersion = new Version(ZPlayerPrefs.GetString("appVersionId"));

        if (appVersion < serverVersion)
        {
            Debug.Log("Application Need update");
            appUpdater.SetActive(true);
            string forceUpdate = ZPlayerPrefs.GetString("forceUpdate");
            if (forceUpdate == "true")
            {
                forceUpdateDialog.SetActive(true);
            }
        }
        else
        {
            appUpdater.SetActive(false);
        }
    }


    /// <summary>
    /// Finds MoneyHelper by name on each call and overwrites its balance rather than adding to it.
    /// The object must exist in the scene.
    /// </summary>
    public void addMoney(int point)
    {
        GameObject moneyHelper = GameObject.Find("MoneyHelper");
        MoneySystem moneySystem = moneyHelper.GetComponent<MoneySystem>();
        moneySystem.TotalMoney(point);
    }

    /// <summary>
    /// Escape is the Android back key. It acts only in BuildScene, while canvasObj is active, and
    /// on the Android runtime.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneManager.GetActiveScene().name == "BuildScene")
            {
                if (canvasObj.activeSelf && Application.platform == RuntimePlatform.Android)
                {
                    showIntiAds();
                } 
            }
        }
    }

    public void showIntiAds(){
        Application.Quit();
    }


    public void hideCongru()
    {
        congDialog.SetActive(false);
    }

    /// <summary>
    /// Shared POST helper. It waits 2 s while firstOpen is 0, posts to getApiUrl with a 20 s
    /// timeout, and hands the parsed JSON or null to action.
    /// </summary>
    public static IEnumerator doWebRequest(System.Action<JsonData> action, WWWForm formData)
    {
        if (ZPlayerPrefs.GetInt("firstOpen", 0) == 0)
            yield return new WaitForSeconds(2);

        string apiUrlStr = getApiUrl();
        UnityWebRequest www = UnityWebRequest.Post(apiUrlStr, formData);
        www.chunkedTransfer = false;
        www.timeout = 20;

        yield return www.SendWebRequest();
        // On failure the callback runs before the timeout dialog is shown, so callers can hide
        // their own loading UI first.
        if (www.isNetworkError || www.isHttpError)
        {
            action.Invoke(null);
            instance.serverTimeoutDailog.SetActive(true);
        }
        else
        {
            // If the body is not valid JSON, the parse throws and neither the callback nor Dispose
            // runs.
            JsonData res = JsonMapper.ToObject(www.downloadHandler.text);
            action.Invoke(res);
        }
        www.Dispose();
    }



    /// <summary>
    /// Requests a fixed URL and writes its STATUS response header into testTxt when any headers
    /// came back.
    /// </summary>
    IEnumerator checkValidNetwork()
    {
        string url = "https://everyplay.com/apiv2/";

        WWW www = new WWW(url);

        yield return www;

        if (www.responseHeaders.Count > 0)
        {
            testTxt.text = www.responseHeaders["STATUS"];
        }
    }

    /// <summary>
    /// Treats the network as reachable when a GET to a fixed public address completes without
    /// error. The result arrives only through the callback once the request finishes.
    /// </summary>
    public static IEnumerator checkInternetConnection(Action<bool> action)
    {

        WWW www = new WWW("http://google.com");

        yield return www;

        if (www.error != null)
        {
            action.Invoke(false);
        }
        else
        {
            action.Invoke(true);
        }
        www.Dispose();
    }
}
