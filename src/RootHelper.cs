/*
 * Connects the scene to a native Android helper object and applies remote settings cached under
 * keys. On Android, Awake fetches the current activity and the helper singleton, runs checkFakeApp
 * and wires the banner click. Every native call is posted to the activity's UI thread through
 * runOnUiThread and is skipped on other platforms. Start calls HandleRemoteUpdate, which reads
 * cached JSON for a banner ad, a server URL override, a server-error flag and a minimum version,
 * then shows the matching UI. The remaining public methods are entry points for UI and native
 * code, such as recording a rooted device and showing the stored notification count.
 */
using UnityEngine;
using System;
using System.Globalization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;


using LitJson;

public class RootHelper : MonoBehaviour
{
    /// <summary>
    /// Both stay null off Android, which is why each native-call method checks the platform first.
    /// </summary>
    private AndroidJavaObject nativeHelper;
    private AndroidJavaObject activityContext;

    public Text nCountText;

    public GameObject congDialog;
    public Text mmText;

    public GameObject notifiPanel;

    public Image adsContainner;

    public GameObject ServerErrorDialog;
    public GameObject forceUpdateDailog;

    private RectTransform rectTransform;
    private string basePathApp = string.Empty;


    void Awake()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            using (AndroidJavaClass jc = new AndroidJavaClass("com.cyrarex.mylibrary.Helper"))
            {
                if (jc != null)
                    nativeHelper = jc.CallStatic<AndroidJavaObject>("instance");
            }


            checkFakeApp();
        }


        // adsContainner must carry a Button. The click passes basePathApp, which stays empty
        // unless HandleRemoteUpdate found an ads config with useAds true.
        adsContainner.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            openOtherApp(basePathApp);
        });

    }

    void Start()
    {
        HandleRemoteUpdate();
    }



    /// <summary>
    /// Hands the activity and a data-directory path to the native helper, and no result is returned
    /// here.
    /// </summary>
    public void checkFakeApp()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
           {
               nativeHelper.Call("checkIsReal", new object[] { activityContext, "/data/user/0/" });
           }));
        }
    }



    /// <summary>
    /// Application.Quit is requested first, and the native appExit call is then posted on Android.
    /// </summary>
    public void exitApp()
    {
        Application.Quit();
        if (Application.platform == RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
           {
               nativeHelper.Call("appExit", new object[] { activityContext });


           }));
        }


    }


    /// <summary>
    /// Missing keys default to an empty string or "false", so each section is skipped. The stored
    /// error flag goes through bool.Parse, which throws FormatException on anything but "true" or
    /// "false" in any letter case.
    /// </summary>
    private void HandleRemoteUpdate()
    {


        string adsjson = ZPlayerPrefs.GetString("AppAds2", string.Empty);
        string baseApiJSon = ZPlayerPrefs.GetString("BaseApi2", string.Empty);
        string serverErrorStr = ZPlayerPrefs.GetString("ServerError2", "false");
        bool isServerError = bool.Parse(serverErrorStr);
        string forceUpdateJsonStr = ZPlayerPrefs.GetString("ForceUpdate2", string.Empty);

        if (adsjson != string.Empty)
        {
            JsonData json = JsonMapper.ToObject(adsjson);

            // The ads JSON needs "useAds", "path" and "img". When useAds is true, the banner
            // appears only after its image downloads.
            bool useAds = bool.Parse(json["useAds"].ToString());
            if (useAds)
            {
                basePathApp = json["path"].ToString();
                string img = json["img"].ToString();


                StartCoroutine(SetBannerImage(img));
            }
            else
            {
                adsContainner.gameObject.SetActive(false);
            }
        }

        // The override is rewritten on every start: "basepath" when "use" is true, and an empty
        // string otherwise.
        if (baseApiJSon != string.Empty)
        {
            JsonData json = JsonMapper.ToObject(baseApiJSon);

            bool use = bool.Parse(json["use"].ToString());
            if (use)
            {
                string basePath = json["basepath"].ToString();
                ZPlayerPrefs.SetString("FORCE_SERVER_URL", basePath);
            }
            else
            {
                ZPlayerPrefs.SetString("FORCE_SERVER_URL", string.Empty);
            }


        }


        if (isServerError)
        {

            ServerErrorDialog.SetActive(true);

        }


        if (forceUpdateJsonStr != string.Empty)
        {
            JsonData forceupdateJson = JsonMapper.ToObject(forceUpdateJsonStr);
            bool force = bool.Parse(forceupdateJson["update"].ToString());

            if (force)
            {
                string vers = forceupdateJson["version"].ToString();
                checkNewUpdate(vers);
            }
        }


    }


    /// <summary>
    /// System.Version compares components numerically, so "1.2" is below "1.10" because 2 is less
    /// than 10. A string with a single component, such as "3", makes the constructor throw.
    /// </summary>
    public void checkNewUpdate(string vers)
    {
        Version appVersion = new Version(Application.version);

        Version remoteVersion = new Version(vers);


        if (appVersion < remoteVersion)
        {
            forceUpdateDailog.SetActive(true);
        }
    }

    /// <summary>
    /// A download error ends the coroutine and leaves the banner as it was. On success the sprite
    /// uses a bottom-left pivot, and the banner slides to (-125, 30) over one second.
    /// </summary>
    IEnumerator SetBannerImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
            yield break;

        adsContainner.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        www.Dispose();


        adsContainner.gameObject.SetActive(true);
        rectTransform = adsContainner.GetComponent<RectTransform>();
        iTween.ValueTo(rectTransform.gameObject, iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(-125f, 30), "time", 1f, "easeType", iTween.EaseType.linear, "onupdatetarget", gameObject, "onupdate", "MoveGuiElement"));
    }


    /// <summary>
    /// iTween calls this on each tween update; rectTransform is assigned in SetBannerImage before
    /// the tween starts.
    /// </summary>
    public void MoveGuiElement(Vector2 position)
    {

        rectTransform.anchoredPosition = position;

    }


    /// <summary>
    /// Only starts the native check; no result comes back through this method.
    /// </summary>
    public void checkRoot()
    {
        if (Application.platform == RuntimePlatform.Android)
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
           {
               nativeHelper.Call("checkRootDevice", new object[] { });



           }));





    }

    public void openHelp()
    {
        if (Application.platform == RuntimePlatform.Android)
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
               {
                   nativeHelper.Call("openYoutubeChannel", new object[] { activityContext, "makejokeofcreator" });



               }));




    }

    public void updateApp()
    {
        if (Application.platform == RuntimePlatform.Android)
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
               {
                   nativeHelper.Call("openAppStore", new object[] { activityContext, "com.cyrarex.makejokeofcreator" });



               }));
    }

    /// <summary>
    /// appName goes to the native openAppStore call; the banner passes basePathApp here.
    /// </summary>
    public void openOtherApp(string appName)
    {

        if (Application.platform == RuntimePlatform.Android)
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
               {
                   nativeHelper.Call("openAppStore", new object[] { activityContext, appName });



               }));
    }

    /// <summary>
    /// "yt" and "app" hand data to native calls; any other action value makes no native call.
    /// </summary>
    public void openAction(string action, string data)
    {

        Debug.Log("action: " + action + " data= " + data);

        switch (action)
        {
            case "yt":
                if (Application.platform == RuntimePlatform.Android)
                    activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {

                        nativeHelper.Call("watchYoutubeVideo", new object[] { activityContext, data });

                    }));





                break;
            case "app":
                if (Application.platform == RuntimePlatform.Android)
                    activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                    {

                        nativeHelper.Call("openAppStore", new object[] { activityContext, data });


                    }));


                break;
            case "bonus":

                GameObject moneyHelper = GameObject.Find("MoneyHelper");

                if (moneyHelper != null)
                {
                }


                break;

        }
    }


    /// <summary>
    /// Field names match the JSON keys of one notification item, and NotificationReply wraps a
    /// status with a list of these.
    /// </summary>
    [System.Serializable]
    public class Notification
    {
        public string id;
        public string title;
        public string type;
        public string url;
        public string created_on;
    }

    public class NotificationReply
    {
        public string status { get; set; }
        public List<Notification> data { get; set; }

    }

    void showCongDialog()
    {
        notifiPanel.SetActive(false);
        congDialog.SetActive(true);
    }



    public void reqNotiC()
    {
        getNotiReq();
    }






    /// <summary>
    /// Shows the stored notification count. The animation runs when the count is above zero and
    /// stops otherwise, and is skipped entirely when no NotiAnimation instance exists.
    /// </summary>
    public void getNotiReq()
    {

        int notificationIdCount = ZPlayerPrefs.GetInt("notificationIdCount");

        nCountText.text = "" + notificationIdCount;


        if (NotiAnimation.instance != null)
        {
            if (notificationIdCount > 0)
            {
                NotiAnimation.instance.startAnim();
            }
            else
            {
                NotiAnimation.instance.stopAnim();
            }

        }
    }


    /// <summary>
    /// Stores a lasting "Rooted" flag and marks the IAP manager if one exists. The data argument is
    /// ignored.
    /// </summary>
    public void RootedDevice(string data)
    {
        ZPlayerPrefs.SetInt("Rooted", 1);

        if (MyIAPManager.instance != null)
        {
            MyIAPManager.instance.phoneIsRoot = true;
        }


    }

}
