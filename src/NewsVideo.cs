/*
 * Streams a fixed-URL clip through this object's VideoPlayer, sending audio track 0 to an
 * AudioSource added in Start. Update shows the "on" material while the player is playing and "off"
 * otherwise. Awake publishes the instance in a static field, so the last one to wake is the one
 * referenced.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Video;

public class NewsVideo : MonoBehaviour
{
    public Renderer rend;
    public Material on;
    public Material off;
    bool isPlaying = false;
    public static NewsVideo instance;
    private VideoPlayer videoPlayer;
    private AudioSource audioSource;
    void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        // Keeps the app, and with it the stream, running when the player loses focus.
        Application.runInBackground = true;
        videoPlayer = gameObject.GetComponent<VideoPlayer>();
        audioSource = gameObject.AddComponent<AudioSource>();
        videoPlayer.playOnAwake = false;
        audioSource.playOnAwake = false;
        videoPlayer.source = VideoSource.Url;
        videoPlayer.url = "http://api.videohost.example/makejokeofcreater/vid/tvback.mp4";
        // Audio routing is set up before playTv begins preparing the clip.
        videoPlayer.EnableAudioTrack(0, true);
        videoPlayer.SetTargetAudioSource(0, audioSource);
        StartCoroutine(playTv());
    }

    IEnumerator playTv()
    {
        videoPlayer.Prepare();
        WaitForSeconds waitTime = new WaitForSeconds(1);
        while (!videoPlayer.isPrepared)
        {
            Debug.Log("Preparing Video");
            yield return waitTime;
            break;
        }
        videoPlayer.Play();
    }
    void Update()
    {
        isPlaying = videoPlayer.isPlaying;
        if (isPlaying)
        {
            rend.material = on;
        }
        else
        {
            rend.material = off;
        }
    }
}
