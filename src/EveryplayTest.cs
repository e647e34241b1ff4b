/*
 * Runs an in-game screen recorder built on the Everyplay plugin. UI buttons start, pause and stop
 * a recording, while a Stopwatch tracks the recorded time and Update shows it every frame.
 * Stopping captures a small camera snapshot and slides in a share dialog. When the stored
 * "creadit" value is at least 5 and an internet check passes, it calls
 * MoneySystem.AddOrRemoveMoney with 5 and 0, and on success copies the session video and snapshot
 * into persistent clip folders. On Android, sharing, editing and muting go to a native helper
 * object on the activity's UI thread; on other platforms sharing opens Everyplay's own modal.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using System.IO;

public class EveryplayTest : MonoBehaviour
{
    /// <summary>
    /// Only the Everyplay RecordingStarted and RecordingStopped handlers set this, so it changes
    /// when Everyplay reports the new state, not when a button is pressed.
    /// </summary>
    private bool isRecording = false;
    /// <summary>
    /// Toggled by pauseRecordering and cleared whenever a recording starts, so a new recording
    /// never begins in the paused state.
    /// </summary>
    private bool isPaused = false;
    public Text msgText;
    /// <summary>
    /// nativeHelper and activityContext are filled only on Android in Awake and stay null
    /// elsewhere. Every method that uses them first checks that the platform is Android.
    /// </summary>
    AndroidJavaObject nativeHelper;
    AndroidJavaObject activityContext;
    public Text recText;
    public Text playPauseText;
    /// <summary>
    /// Follows the recording: reset and started when it begins, stopped on pause or stop, restarted
    /// on resume. Update formats its Elapsed value into msgText.
    /// </summary>
    public Stopwatch timer;
    /// <summary>
    /// Not the same as recText. This is the text whose alpha pulses in Update during an active
    /// recording; recText holds the record button glyph.
    /// </summary>
    public Text RecText;
    public GameObject shareDialog;
    public RawImage capIMage;
    /// <summary>
    /// RectTransform of the share dialog. MoveGuiElement moves it between the shown position (0,0)
    /// and the hidden position (0,1100).
    /// </summary>
    private RectTransform rectTransform;
    public Text moneyHelperText;
    public GameObject needCredit;
    public GameObject shareIcons;
    public MoneySystem moneySystem;
    public GameObject internetCheckDialog;
    public GameObject loadingBar;

    void Awake()
    {
        rectTransform = shareDialog.GetComponent<RectTransform>();
        Everyplay.SetAudioResamplerQuality(1);
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            // UnityPlayer.currentActivity is the running Android activity. The helper object is
            // then fetched through its static "instance" method.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                activityContext = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            using (AndroidJavaClass jc = new AndroidJavaClass("com.tbc.mylibrary.Helper"))
                if (jc != null)
                    nativeHelper = jc.CallStatic<AndroidJavaObject>("instance");
        }
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            UnMuteAudio();
        }
        else
        {
            MuteAudio();
        }
    }
    /// <summary>
    /// Reads the balance from the displayed text, so "120" gives 120. If parsing fails, for example
    /// on empty text, non-digits or a value beyond int range, the error is logged and 0 is
    /// returned.
    /// </summary>
    public int getCurrentMoney()
    {
        int amount = 0;
        try
        {
            amount = int.Parse(moneyHelperText.text);
        }
        catch (System.Exception e)
        {
            UnityEngine.Debug.Log("RealMoney: " + e.Message);
        }
        return amount;
    }
    void Start()
    {
        MuteAudio();
        timer = new Stopwatch();
        // These subscriptions are paired with the removals in OnDestroy, so the static Everyplay
        // events don't keep calling into a destroyed component.
        Everyplay.RecordingStarted += RecordingStarted;
        Everyplay.RecordingStopped += RecordingStopped;
    }

    void OnDestroy()
    {
        Everyplay.RecordingStarted -= RecordingStarted;
        Everyplay.RecordingStopped -= RecordingStopped;
    }

    void RecordingStarted()
    {
        isRecording = true;
        isPaused = false;
    }

    void RecordingStopped()
    {
        isRecording = false;
    }

    /// <summary>
    /// One toggle drives the record button. When not recording it starts a new recording; otherwise
    /// it stops the recording and runs the snapshot and share flow.
    /// </summary>
    public void startRecordering()
    {
        if (!isRecording)
        {
            // Reset comes before Start so every recording's clock begins at 00:00:00.
            timer.Reset();
            recText.text = "\uF04D";
            playPauseText.text = "\uF04C";
            Everyplay.StartRecording();
            timer.Start();
        }
        else
        {
            // The snapshot is written synchronously by takePhoto, so lastPic.png already exists
            // when it is read back a few lines below.
            takePhoto("lastPic");
            playPauseText.text = string.Empty;
            recText.text = "\uF111";
            Everyplay.StopRecording();
            timer.Stop();
            string picPath = UnityEngine.Application.persistentDataPath + "/lastPic.png";
            byte[] bytes = System.IO.File.ReadAllBytes(picPath);
            // The 363x270 size is only a starting size, because LoadImage resizes the texture to
            // the decoded image's dimensions.
            Texture2D textureImg = new Texture2D(363, 270, TextureFormat.RGB24, false);
            textureImg.LoadImage(bytes);
            capIMage.texture = textureImg;
            shareDialog.SetActive(true);
            // Tweens from the current anchored position to (0,0) over one second. iTween calls
            // MoveGuiElement on this object with each interpolated Vector2, and that call is what
            // actually moves the dialog.
            iTween.ValueTo(rectTransform.gameObject, iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(0, 0), "time", 1f, "easeType", iTween.EaseType.easeOutElastic, "onupdatetarget", gameObject, "onupdate", "MoveGuiElement"));
            int creadit =  ZPlayerPrefs.GetInt("creadit");
            // The same threshold of 5 is checked again in startReqSecond after the asynchronous
            // connection check. Below 5, no charge or copy happens and the need-credit panel
            // replaces the share icons.
            if (creadit >= 5)
            {
                loadingBar.SetActive(true);
                // The connection check runs as a coroutine and reports through this delegate. On
                // failure the internet dialog appears, and its retry path is retryForSave.
                StartCoroutine(BackPressHandler.checkInternetConnection(delegate (bool isConnected)
                {
                    if (!isConnected)
                    {
                        loadingBar.SetActive(false);
                        internetCheckDialog.SetActive(true);
                    }
                    else
                    {
                        shareIcons.SetActive(true);
                        needCredit.SetActive(false);
                        startReqSecond(picPath);
                    }

                }));
            }
            else
            {
                loadingBar.SetActive(false);
                internetCheckDialog.SetActive(false);
                needCredit.SetActive(true);
                shareIcons.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Stops an active recording and its timer, then hands the scene change to Initiate.Fade, which
    /// spawns a Fader to load BuildScene in Single mode.
    /// </summary>
    public void unloadGotoMain()
    {
        if (isRecording)
        {
            Everyplay.StopRecording();
            timer.Stop();
        }
        Initiate.Fade("BuildScene", Color.black, 1f, UnityEngine.SceneManagement.LoadSceneMode.Single);
    }
    /// <summary>
    /// Retry path for the internet dialog. It rebuilds the same lastPic.png path and repeats the
    /// connection check; on success startReqSecond re-checks credits and sets the panels.
    /// </summary>
    public void retryForSave()
    {
        string picPath = UnityEngine.Application.persistentDataPath + "/lastPic.png";
        internetCheckDialog.SetActive(false);
        loadingBar.SetActive(true);
        StartCoroutine(BackPressHandler.checkInternetConnection(delegate (bool isConnected)
        {
            if (!isConnected)
            {
                loadingBar.SetActive(false);
                internetCheckDialog.SetActive(true);
            }
            else
            {
                startReqSecond(picPath);
            }

        }));
    }
    /// <summary>
    /// Slides the dialog up to y 1100 with easeInElastic over one second. The Invoke delay matches
    /// the tween time, so the dialog is deactivated only after the motion ends.
    /// </summary>
    public void hideDialog()
    {
        iTween.ValueTo(rectTransform.gameObject, iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(0, 1100), "time", 1f, "easeType", iTween.EaseType.easeInElastic, "onupdatetarget", gameObject, "onupdate", "MoveGuiElement"));
        Invoke("hideShareDialog", 1);
    }
    public void hideShareDialog()
    {
        shareDialog.SetActive(false);
    }
    /// <summary>
    /// iTween finds this method by the name string "MoveGuiElement" in the tween hashes above, so
    /// renaming it breaks both dialog tweens.
    /// </summary>
    public void MoveGuiElement(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }
    /// <summary>
    /// Renders Camera.main off-screen at a width of 244 and a height from the short-to-long side
    /// ratio. For 1920x1080, ratio = 0.5625 and the height is 137. Without NPOT support both become
    /// 256.
    /// </summary>
    public void takePhoto(string name)
    {
        int resWidthN = 244;
        // Portrait and landscape screens of the same size give the same ratio, so the snapshot is
        // always wider than it is tall, or square.
        float ratio = (Screen.height < Screen.width) ? ((float)Screen.height / Screen.width) : ((float)Screen.width / Screen.height);
        int resHeightN = (int)(resWidthN * ratio);
        if (SystemInfo.npotSupport == NPOTSupport.None)
        {
            resWidthN = Mathf.NextPowerOfTwo(resWidthN);
            resHeightN = Mathf.NextPowerOfTwo(resHeightN);
        }
        Camera cam = Camera.main;
        Rect rect = new Rect(0, 0, resWidthN, resHeightN);
        RenderTexture renderTexture = new RenderTexture(resWidthN, resHeightN, 32);
        Texture2D screenShot = new Texture2D(resWidthN, resHeightN, TextureFormat.ARGB32, false);
        // With the render texture as the camera target and as the active texture, ReadPixels
        // copies the off-screen image instead of the screen. Both are set back to null afterwards
        // so Camera.main draws to the screen again.
        cam.targetTexture = renderTexture;
        cam.Render();
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(rect, 0, 0);
        cam.targetTexture = null;
        RenderTexture.active = null;
        // Each call allocates a new RenderTexture and Texture2D, so both are destroyed here once
        // the bytes are encoded.
        Destroy(renderTexture);
        string filename = UnityEngine.Application.persistentDataPath + "/" + name + ".png";
        byte[] bytes = screenShot.EncodeToJPG();
        Destroy(screenShot);
        FileStream moveTo = File.Create(filename);
        // If encoding returns null, the file is still created but stays empty.
        if (bytes != null)
            moveTo.Write(bytes, 0, bytes.Length);
        moveTo.Close();
    }
    /// <summary>
    /// mvidPath must name an existing file. GetVideoPath returns an empty string when there is no
    /// video, and File.Copy throws on that.
    /// </summary>
    public void copyVideoFile(string mvidPath, string mimagePath)
    {
        string folderPathVideo = Path.Combine(UnityEngine.Application.persistentDataPath, "VideoClips");
        if (!File.Exists(folderPathVideo))
        {
            Directory.CreateDirectory(folderPathVideo);
        }
        // The name comes from the local time to the second, so two copies in the same second share
        // a name; the second copy is then skipped instead of overwriting the first.
        string vidPath = UnityEngine.Application.persistentDataPath + "/VideoClips/" + GenerateFileName("video") + ".mp4";
        if (!File.Exists(vidPath))
        {
            File.Copy(mvidPath, vidPath);
        }

        string folderpath = Path.Combine(UnityEngine.Application.persistentDataPath, "imageClips");
        if (!File.Exists(folderpath))
        {
            Directory.CreateDirectory(folderpath);
        }
        // The thumbnail takes the clip's stamp, so the gallery pairs the two by name.
        string imagePath = UnityEngine.Application.persistentDataPath + "/imageClips/" + VideoPlayerScript.thumbnailName(vidPath);
        if (!File.Exists(imagePath))
        {
            File.Copy(mimagePath, imagePath);
        }
    }
    /// <summary>
    /// Does nothing unless a recording is active. Otherwise it switches between pause and resume
    /// and stops or restarts the Stopwatch to match, so the displayed time leaves out paused spans.
    /// </summary>
    public void pauseRecordering()
    {
        if (isRecording)
        {
            if (!isPaused)
            {
                timer.Stop();
                playPauseText.text = "\uF04B";
                Everyplay.PauseRecording();
                isPaused = true;
            }
            else if (isPaused)
            {
                timer.Start();
                playPauseText.text = "\uF04C";
                Everyplay.ResumeRecording();
                isPaused = false;
            }
        }
    }
    void Update()
    {
        if (isRecording && !isPaused)
            RecText.color = new Color(RecText.color.r, RecText.color.g, RecText.color.b, (Mathf.Sin(Time.time * 6) + 1) / 2);
        if (msgText != null)
        {
            System.TimeSpan t = timer.Elapsed;
            // An Elapsed of 75 seconds shows as "00:01:15".
            msgText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
        }
    }
    public void playVideo()
    {
        Everyplay.PlayLastRecording();
    }
    public void shareVid(string to)
    {
        shareVideo(to, "Make Joke of Creator", "Joke video");
    }
    /// <summary>
    /// On Android, passes the first .mp4 found by GetVideoPath, the target, title, description and
    /// 5 to the native helper. On other platforms the arguments are ignored and Everyplay's sharing
    /// modal opens.
    /// </summary>
    public void shareVideo(string to, string title, string des)
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            string vpath = GetVideoPath();
            // runOnUiThread queues the helper call on the Android activity's UI thread instead of
            // running it on Unity's thread.
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("shareVideo", activityContext, vpath, to, title, des, 5);
            }));
        }
        else
        {
            Everyplay.ShowSharingModal();
        }
    }
    /// <summary>
    /// Same dispatch as shareVideo, but it also checks that both Java objects exist. Off Android it
    /// does nothing.
    /// </summary>
    public void editVideo()
    {
        string finalVideoPath = GetVideoPath();
        if (activityContext != null && nativeHelper != null && UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("editVideo", activityContext, finalVideoPath);
            }));
        }
    }
    /// <summary>
    /// Uses 24-hour local time to the second, so "video" becomes "video_" followed by 14 digits
    /// ending in 140509 for 14:05:09.
    /// </summary>
    public string GenerateFileName(string context)
    {
        return context + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss");
    }
    /// <summary>
    /// Runs from Start and whenever the app resumes from pause; it has no effect off Android.
    /// </summary>
    public void MuteAudio()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("MuteAudio", activityContext);
            }));
        }
    }
    public void UnMuteAudio()
    {
        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("UnMuteAudio", activityContext);
            }));
        }
    }
    /// <summary>
    /// Searches temporaryCachePath/sessions recursively and returns the first .mp4 in GetFiles
    /// order, which is not guaranteed to be the newest, or an empty string if there is none. A
    /// missing sessions folder makes GetFiles throw.
    /// </summary>
    public string GetVideoPath()
    {
        string dir = new DirectoryInfo(UnityEngine.Application.temporaryCachePath).FullName + "/sessions";
        var videos = new DirectoryInfo(dir).GetFiles("*.mp4", SearchOption.AllDirectories);
        string vpath = string.Empty;
        foreach (var video in videos)
        {
            vpath = video.FullName;
            break;
        }
        return vpath;
    }
    /// <summary>
    /// Re-reads credits and, at 5 or more, calls AddOrRemoveMoney with 5 and 0. Its callback always
    /// hides the loading bar; only on success does it copy the video and snapshot and show the
    /// share icons.
    /// </summary>
    public void startReqSecond(string picPath)
    {
        int creadit =  ZPlayerPrefs.GetInt("creadit");
        if (creadit >= 5)
        {
            moneySystem.AddOrRemoveMoney((isSuccess) =>
            {
                loadingBar.SetActive(false);
                if (isSuccess)
                {
                    copyVideoFile(GetVideoPath(), picPath);
                    needCredit.SetActive(false);
                    shareIcons.SetActive(true);
                }
            }, 5, 0);
        }
        else
        {
            loadingBar.SetActive(false);
            needCredit.SetActive(true);
            shareIcons.SetActive(false);
        }
    }
}
