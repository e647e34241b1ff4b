/*
 * Lists recorded clips with their thumbnails and plays, saves, shares, edits or deletes the
 * selected one. Awake looks up, on Android only, the current activity and a native helper object,
 * and wires the buttons; Start builds the VideoPlayer, picks the clip and thumbnail folders and
 * fills the list. currentVideoFile and currentImageFile, set by setVideoAssets, are the shared
 * selection that every button reads. setupVideo must run before any clip is selected, since
 * playVideo uses the player it creates, and the paths must be set before setupVideoList.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class VideoPlayerScript : MonoBehaviour
{
    public RawImage image;
    public GameObject videoHolder;
    public Button videoHolderOverlayButton;

    public Button playBtn;
    public Text playBtnText;
    public Text noVideoFound;

    public GameObject controlls;

    public Button deleteBtn;
    public Button saveBtn;
    public Button shareBtn;

    VideoPlayer videoPlayer;
    VideoSource videoSource;

    string basePath;
    string imgbasePath;
    string currentVideoFile;
    string currentImageFile;

    AudioSource audioSource;
    AndroidJavaObject nativeHelper;
    AndroidJavaObject activityContext;

    void Awake()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // The running activity is needed as the context argument for the helper calls and
                // to run them through runOnUiThread.
                activityContext = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            }

            using (AndroidJavaClass javaClass = new AndroidJavaClass("com.cyrarex.mylibrary.Helper"))
            {
                if (javaClass != null)
                {
                    nativeHelper = javaClass.CallStatic<AndroidJavaObject>("instance");
                }
            }

        }
        playBtn.onClick.AddListener(() => { mPlayVideo(); });

        // A tap on the video shows the play control, and HideButton hides it two seconds later
        // only if the clip is still playing.
        videoHolderOverlayButton.onClick.AddListener(() =>
        {
            playBtnText.gameObject.SetActive(true);
            Invoke("HideButton", 2);
        });

        saveBtn.onClick.AddListener(() =>
        {
            Debug.Log("save");
            if(Application.platform == RuntimePlatform.Android)
            {
                activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    // The helper gets the full source path and the bare file name.
                    nativeHelper.Call("copy", basePath + currentVideoFile, currentVideoFile);
                }));
            }
         });

        deleteBtn.onClick.AddListener(() => {
            Debug.Log("DeleteBtn");
            // Both the clip and its thumbnail are deleted, and the rebuilt list selects the first
            // remaining clip or shows the empty state.
            File.Delete(basePath+currentVideoFile);
            File.Delete(imgbasePath + currentImageFile);
            setupVideoList();
        });

        shareBtn.onClick.AddListener(()=> {
            Debug.Log("ShareBtn");
            if (Application.platform == RuntimePlatform.Android)
            {
                activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                 {
                     nativeHelper.Call("shareVideo", activityContext, basePath + currentVideoFile, "dd", "Make Joke of Creator", "test", 0);
                 }));
            }
        });
    }

    /// <summary>
    /// Shows the given text as a native toast on Android; on other platforms it does nothing.
    /// </summary>
    public void videoSaved(string succMsg)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("showToast", activityContext, succMsg);
            }));
        }
    }

    public void UnMuteAudio()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
            {
                nativeHelper.Call("UnMuteAudio", activityContext);
            }));
        }
    }
    void Start()
    {
        UnMuteAudio();
        // Keeps the player running while the application is not focused.
        Application.runInBackground = true;
        setupVideo();

        if (Application.platform == RuntimePlatform.Android)
        {
            // Android reads from subfolders of persistent storage; other platforms read from test
            // folders under the data path.
            basePath = Application.persistentDataPath + "/VideoClips/";
            imgbasePath = Application.persistentDataPath + "/imageClips/";
        }
        else
        {
            basePath = Application.dataPath + "/testvid/";
            imgbasePath = Application.dataPath + "/testimg/";
        }
    
        setupVideoList();
    }


    public void setupVideoList()
    {
        // A missing folder only shows the no-video message and leaves the list and controls as
        // they are.
        if(Directory.Exists(basePath))
        {


            //clean folder
            foreach (Transform child in videoHolder.transform)
            {
                // Destroy takes effect at the end of the frame, so the old entries still exist
                // while the new ones are added.
                Destroy(child.gameObject);
            }

            // get all file
            DirectoryInfo dir = new DirectoryInfo(basePath);
            // Clips are listed by name, each with its own thumbnail (thumbnailName); a clip without
            // one keeps the placeholder.
            FileInfo[] files = dir.GetFiles("*.mp4", System.IO.SearchOption.AllDirectories);
            // Ordinal order compares characters, so video_10.mp4 sorts before video_2.mp4 because
            // '1' precedes '2'.
            System.Array.Sort(files, (a, b) => string.CompareOrdinal(a.Name, b.Name));


            if (files.Length > 0)
            {
                string firstVideoname = null;
                string firstImageName = null;

                for (int j = 0; j < files.Length; j++)
                {
                    // The prefab must carry both a RawImage for the thumbnail and a Button for
                    // selection.
                    GameObject vidholder = (GameObject)Instantiate(Resources.Load("Prefabs/vidHolder"));
                    vidholder.transform.parent = videoHolder.transform;

                    RawImage buttonImage = vidholder.GetComponent<RawImage>();
                    Button vButton = vidholder.GetComponent<Button>();

                    // A for-loop variable is shared by all iterations, so each listener captures
                    // this per-iteration copy instead.
                    var temp_int = j;
                    // For example, video_3.mp4 maps to image_3.png.
                    string imgName = thumbnailName(files[temp_int].Name);

                    if (temp_int == 0)
                    {
                        firstVideoname = files[temp_int].Name;
                        firstImageName = imgName;
                    }
                    vButton.onClick.AddListener(() =>
                    {
                        setVideoAssets(files[temp_int].Name, imgName);
                    });
                    StartCoroutine(loadImage(buttonImage, imgName));
                }
                // The first clip in sorted order is selected as soon as the list is built.
                setVideoAssets(firstVideoname, firstImageName);
                controlls.SetActive(true);
            }
            else
            {
                // An empty folder hides the play button and controls and clears the displayed
                // frame.
                playBtn.gameObject.SetActive(false);
                noVideoFound.gameObject.SetActive(true);
                controlls.SetActive(false);
                image.texture = null;
            }
        }
        else
        {
            playBtn.gameObject.SetActive(false);
            noVideoFound.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// The thumbnail file name of a clip: its stem, with the recorder's video_ prefix as image_.
    /// </summary>
    public static string thumbnailName(string clip)
    {
        // Replace acts on every occurrence, not only a prefix: my_video_x.mp4 becomes
        // my_image_x.png.
        return Path.GetFileNameWithoutExtension(clip).Replace("video_", "image_") + ".png";
    }
    public void backToHome()
    {
        SceneManager.UnloadSceneAsync("VideoPlayer");
    }
    IEnumerator loadImage(RawImage rawImage, string fileName)
    {
        // With no thumbnail file, the entry keeps the prefab's own image.
        if (!File.Exists(imgbasePath + fileName))
            yield break;
        byte[] bytes = File.ReadAllBytes(imgbasePath + fileName);
        // LoadImage resizes the texture to the decoded image, so the 130 by 130 size is only a
        // starting value.
        Texture2D texture = new Texture2D(130, 130, TextureFormat.RGB24, false);
        texture.LoadImage(bytes);

        rawImage.texture = texture;

        yield return null;
    }
    public void setVideoAssets(string path, string imgpath)
    {
        currentVideoFile = path;
        currentImageFile = imgpath;
        StartCoroutine(playVideo());
    }

    #region Video Player
    public void setupVideo()
    {
        // Start calls this once; each call adds another VideoPlayer and AudioSource to the object.
        videoPlayer = gameObject.AddComponent<VideoPlayer>();
        audioSource = gameObject.AddComponent<AudioSource>();

        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;

        videoPlayer.source = VideoSource.Url;
        // Routing track 0 to the AudioSource is set up here, before any clip is prepared.
        videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);
    }
    public void mPlayVideo()
    {
        if (!videoPlayer.isPlaying)
        {
            videoPlayer.Play();
            playBtnText.text = "\uf28b";
            // The control hides after two seconds only if playback is still running then.
            Invoke("HideButton", 2);

        }
        else
        {
            videoPlayer.Pause();
            playBtnText.text = "\uf144";
        }
    }

    public void HideButton()
    {
        // While paused, the control stays visible so it can be pressed to resume.
        if (videoPlayer.isPlaying)
        {
            playBtnText.gameObject.SetActive(false);
        }
    }
   
    /// <summary>
    /// Starts preparing the clip and waits in two-second steps until it is prepared, then shows
    /// its texture.
    /// </summary>
    IEnumerator playVideo()
    {
        videoPlayer.url = basePath + currentVideoFile;
        videoPlayer.Prepare();
        // Because readiness is checked every two seconds, the frame can appear up to about two
        // seconds after preparation ends; playback itself waits for the play button.
        WaitForSeconds waitTime = new WaitForSeconds(2);
        while (!videoPlayer.isPrepared)
        {
            Debug.Log("Preparing Video");
            yield return waitTime;
        }
        Debug.Log("Done Preparing Video");
        // The player's texture is assigned only once the clip is prepared.
        image.texture = videoPlayer.texture;

    }

    public void editVideo()
    {
        string finalVideoPath = basePath + currentVideoFile;
        // Both objects are set only on Android, so elsewhere this method does nothing.
        if (activityContext != null && nativeHelper != null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                {
                    nativeHelper.Call("editVideo", activityContext, finalVideoPath);
                }));
            }
        }

    }
    #endregion
}
