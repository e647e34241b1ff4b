/*
 * Holds the player's credit balance, which is the static MainPoint mirrored in the "creadit" pref.
 * It shows the balance in up to two labels and syncs spending and earning with the backend.
 * AddOrRemoveMoney computes the new balance locally and posts the change through startReqPoint,
 * which uses BackPressHandler.doWebRequest. The pref is written only when the server replies
 * success, while TotalMoney overwrites the balance with no request. Rewarded ads grant credits,
 * and in MainScence saving a recording spends credits and copies the session video and a picture
 * into persistent storage.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MoneySystem : MonoBehaviour
{
    public GameObject waterMarkText;
    /// <summary>
    /// Static, so all instances share it. Start, refreshMOney and AddOrRemoveMoney reload it from
    /// the pref, which stays the lasting value.
    /// </summary>
    public static int MainPoint;
    public Text pointText;
    public Text pointText2;

    /// <summary>
    /// Cached only when the matching label is assigned. ErrorAnim checks them before shaking.
    /// </summary>
    private RectTransform rectTransform;
    private RectTransform rectTransform2;


    public GameObject needCredit;
    public GameObject shareIcons;

    public string placementId = "rewardedVideo";

    private void Awake()
    {
        if (pointText2 != null)
        {
            rectTransform2 = pointText2.GetComponent<RectTransform>();
        }

        if (pointText != null)
        {
            rectTransform = pointText.GetComponent<RectTransform>();
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        // Outside MainScence a banner is requested. In MainScence the watermark is applied only
        // when BackPressHandler set the flag.
        MainPoint = ZPlayerPrefs.GetInt("creadit");
        setMoneyToText();
        if (SceneManager.GetActiveScene().name != "MainScence")
        {
            RequestBanner();
        }
        else
        {
            if (ZPlayerPrefs.GetInt("watermarktext") == 1)
            {
                string txt = ZPlayerPrefs.GetString("watermarktextvalue");
                setupWaterMarkText(txt);
            }
        }
    }

    public void setupWaterMarkText(string tv)
    {
        if (waterMarkText != null)
        {
            waterMarkText.GetComponent<TextMesh>().text = tv;
        }
    }

    public void refreshMOney()
    {
        MainPoint = ZPlayerPrefs.GetInt("creadit");
        setMoneyToText();
        if (SceneManager.GetActiveScene().name == "MainScence")
        {
            if (ZPlayerPrefs.GetInt("watermarktext") == 1)
            {
                string txt = ZPlayerPrefs.GetString("watermarktextvalue");
                setupWaterMarkText(txt);
            }
            // More than 4 means at least 5, matching MONEY_REMOVE_SAVE_VIDEO. With 12 credits the
            // server is asked to remove 5. On success the pref becomes 7, the files are copied and
            // the share icons appear.
            if (MainPoint > 4)
            {
                AddOrRemoveMoney(action: (isSuccess) => {
                    if (isSuccess)
                    {
                        // The picture is taken from lastPic.png, which must already exist, because
                        // File.Copy throws on a missing source.
                        string destPath = Application.persistentDataPath + "/lastPic.png";
                        copyVideoFile(GetVideoPath(), destPath);

                        shareIcons.SetActive(true);
                        needCredit.SetActive(false);
                    }
                }, value: BackPressHandler.Constants.MONEY_REMOVE_SAVE_VIDEO, type: BackPressHandler.Constants.MONEY_TYPE_REMOVE);

                
            }
            else
            {
                needCredit.SetActive(true);
                shareIcons.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Returns the first .mp4 found under the cache's sessions folder, searched recursively, or an
    /// empty string when there is none. GetFiles throws when the sessions folder is missing.
    /// </summary>
    public string GetVideoPath()
    {
        var dir = new DirectoryInfo(Application.temporaryCachePath).FullName + "/sessions";
        var videoInfos = new DirectoryInfo(dir).GetFiles("*.mp4", SearchOption.AllDirectories);
        string videoPath = string.Empty;
        foreach (var info in videoInfos)
        {
            videoPath = info.FullName;
            break;
        }

        return videoPath;
    } // Get TemporaryCache directory

    /// <summary>
    /// Copies the video and image into the VideoClips and imageClips folders under timestamped
    /// names. A copy is skipped when its target already exists, so two saves in the same second
    /// keep the first pair.
    /// </summary>
    public void copyVideoFile(string videoPath, string imagePath)
    {
        string directory = System.IO.Path.Combine(Application.persistentDataPath, "VideoClips");
        if (!File.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        string destVidPath = Application.persistentDataPath + "/VideoClips/" + GenerateFileName("video") + ".mp4";
        if (!File.Exists(destVidPath))
        {
            File.Copy(videoPath, destVidPath);
        }

        string imageDirectory = System.IO.Path.Combine(Application.persistentDataPath, "imageClips");
        if (!File.Exists(imageDirectory))
        {
            Directory.CreateDirectory(imageDirectory);
        }

        string destPathImg = Application.persistentDataPath + "/imageClips/" + GenerateFileName("image") + ".png";
        if (!File.Exists(destPathImg))
        {
            File.Copy(imagePath, destPathImg);
        }
    }

    /// <summary>
    /// Local time to the second, so names sort chronologically.
    /// </summary>
    public string GenerateFileName(string context)
    {
        return context + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
    }


    /// <summary>
    /// Removal needs enough balance. For example, 8 credits against a cost of 10 shakes the labels
    /// and reports false without any request. The server receives the amount and its type, not the
    /// new balance. The pref and labels change only after success, but MainPoint keeps the computed
    /// value until it is next reloaded.
    /// </summary>
    public void AddOrRemoveMoney(Action<bool> action, int value, int type = BackPressHandler.Constants.MONEY_TYPE_REMOVE)
    {
        MainPoint = ZPlayerPrefs.GetInt("creadit");

            if (type == BackPressHandler.Constants.MONEY_TYPE_ADD)
        {
            MainPoint = MainPoint + value;
        }
        else if(type == BackPressHandler.Constants.MONEY_TYPE_REMOVE){
            if (MainPoint >= value)
            {
                MainPoint = MainPoint - value;
            }
            else
            {
                ErrorAnim();
                action.Invoke(false);
                return;
            }
        }
        startReqPoint(action: (isSuccess) => { 
        if(isSuccess)
            {
                ZPlayerPrefs.SetInt("creadit", MainPoint);
                setMoneyToText();
            }
            action.Invoke(isSuccess);
        }, point :value,dVal: type);
    }

    /// <summary>
    /// Overwrites the balance with no server call. BackPressHandler uses it to apply the server's
    /// total.
    /// </summary>
    public void TotalMoney(int value)
    {
        MainPoint = value;
        ZPlayerPrefs.SetInt("creadit", MainPoint);
        setMoneyToText();
    }

    void setMoneyToText()
    {
        if (pointText != null)
        {
            pointText.text = MainPoint.ToString();
        }
        if (pointText2 != null)
        {
            pointText2.text = MainPoint.ToString();
        }
    }

    public int getMoney()
    {
        return ZPlayerPrefs.GetInt("creadit");
    }


    /// <summary>
    /// Shakes each present label 40 units along x for 0.5 s with spring easing.
    /// </summary>
    public void ErrorAnim()
    {
        if (rectTransform != null)
        {
            iTween.ShakePosition(pointText.gameObject, iTween.Hash("x", 40f, "easeType", iTween.EaseType.spring, "time", .5f));
        }

        if (rectTransform2 != null)
        {
            iTween.ShakePosition(pointText2.gameObject, iTween.Hash("x", 40f, "easeType", iTween.EaseType.spring, "time", .5f));
        }
    }

    /// <summary>
    /// Uses rectTransform, so pointText must be assigned.
    /// </summary>
    public void MoveGuiElement(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }

    public void destroyBannerAds()
    {
    }

    public void RequestBanner()
    {
        if (ZPlayerPrefs.GetInt("ads") == 1)
            return;
        if (Application.platform == RuntimePlatform.Android)
        {
            if (ZPlayerPrefs.GetInt("ads") != 1)
            {
            }
        }
    }

    public void LoadStoreScence()
    {
        Initiate.Fade("StoreScence", Color.black, 1.0f, LoadSceneMode.Additive);
    }

    public void RequestRewardedVideo(){

    }


    /// <summary>
    /// The outcome goes to HandleShowResult, and only a finished view grants MONEY_ADD_ADS_MONEY
    /// through addMoneyToStore.
    /// </summary>
    public void ShowReward()
    {

        ShowOptions options = new ShowOptions();
        options.resultCallback = HandleShowResult;
        Advertisement.Show(placementId, options);
    }

    /// <summary>
    /// MonHelp polls this every frame to enable its button.
    /// </summary>
    public bool isAdsVideoLoaded(){
        return Advertisement.IsReady(placementId);
    }

    public void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Reward the user for watching the ad to completion.
            addMoneyToStore(BackPressHandler.Constants.MONEY_ADD_ADS_MONEY);
        }
        else if (result == ShowResult.Skipped)
        {
        }
        else if (result == ShowResult.Failed)
        {
        }
    }

    /// <summary>
    /// Grants credits only when MyIAPManager.instance exists. Its loading bar stays up during the
    /// request, and on failure the amount goes to the retry dialog.
    /// </summary>
    public void addMoneyToStore(int point){
        if (MyIAPManager.instance != null)
        {
            MyIAPManager.instance.loadingBar2.SetActive(true);
            AddOrRemoveMoney(action:(isSuccess)=> { 
            
                MyIAPManager.instance.loadingBar2.SetActive(false);
                if (isSuccess)
                {
                    MyIAPManager.instance.refreshMoney();
                }
                else
                {
                    MyIAPManager.instance.openPurchaseRetryDailog(point);
                }
            }, value: point, type:BackPressHandler.Constants.MONEY_TYPE_ADD);
        }
    }

    private void RequestInterstitial()
    {
        if (ZPlayerPrefs.GetInt("ads") == 1)
            return;
    }

    /// <summary>
    /// Both paths load VideoPlayer additively.
    /// </summary>
    public void showInterstitial()
    {
        if (ZPlayerPrefs.GetInt("ads") == 1)
        {
            SceneManager.LoadScene("VideoPlayer", LoadSceneMode.Additive);
            return;
        }

        SceneManager.LoadScene("VideoPlayer", LoadSceneMode.Additive);
    }

    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        SceneManager.LoadScene("VideoPlayer", LoadSceneMode.Additive);
    }

    /// <summary>
    /// Any difference from the stored balance overwrites it with point. An equal value leaves it
    /// untouched.
    /// </summary>
    public void FirstAddPointReq(int point)
    {
        var exipoint = ZPlayerPrefs.GetInt("creadit");
        if (exipoint < point)
        {
            TotalMoney(point);
        }
        else if (exipoint == point)
        {
        }
        else
        {
            TotalMoney(point);
        }

    }


    /// <summary>
    /// Posts device, amount, cType and the AddRemoveCredit request name. The callback gets true
    /// only for a reply whose status is "success". Network errors and any other status give false.
    /// </summary>
    public void startReqPoint(Action<bool> action,int point,int dVal)
    {
        WWWForm form = new WWWForm();
        form.AddField(BackPressHandler.Constants.FORM_FIELD_DEVICE , SystemInfo.deviceUniqueIdentifier);
        form.AddField(BackPressHandler.Constants.FORM_FIELD_CREADIT, point);
        form.AddField(BackPressHandler.Constants.FORM_FIELD_CREADIT_TYPE ,dVal);
        form.AddField(BackPressHandler.Constants.FORM_FIELD_TYPE, BackPressHandler.Constants.ADD_REMOVE_CREDIT);

        StartCoroutine(BackPressHandler.doWebRequest(action: (data) =>
        {

            if (data != null)
            {
                string statuss = data["status"].ToString();
                if (statuss == "success")
                {
                    action.Invoke(true);
                }
                else
                {
                    action.Invoke(false);
                }
            }
            else
            {
                action.Invoke(false);
            }
        }, formData: form));
    }




}
