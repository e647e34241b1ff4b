/*
 * Boot logic. It copies four Remote Settings values into ZPlayerPrefs under keys ending in "2"
 * whenever Remote Settings update, and loads BuildScene asynchronously while showing the progress
 * percentage.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class Startup : MonoBehaviour
{
    public Text m_Text;
    void Awake()
    {
        RemoteSettings.Updated += HandleRemoteUpdate;
    }
    void HandleRemoteUpdate()
    {
        string appAds = RemoteSettings.GetString("AppAds", string.Empty);
        ZPlayerPrefs.SetString("AppAds2",appAds);
        string baseApi = RemoteSettings.GetString("BaseApi", string.Empty);
        ZPlayerPrefs.SetString("BaseApi2", baseApi);

        // The bool is stored as a string, "True" or "False"; keys missing from Remote Settings are
        // stored as "False" or an empty string.
        bool serverError = RemoteSettings.GetBool("ServerError", false);
        ZPlayerPrefs.SetString("ServerError2",serverError.ToString());
        string forceUpdate = RemoteSettings.GetString("ForceUpdate", string.Empty);
        ZPlayerPrefs.SetString("ForceUpdate2", forceUpdate);
    }
    void Start()
    {
        StartCoroutine(LoadScene());
    }
    IEnumerator LoadScene()
    {
        // Waiting one frame lets this scene draw before the load starts.
        yield return null;
        AsyncOperation asyncOperation = SceneManager.LoadSceneAsync("BuildScene");
        asyncOperation.allowSceneActivation = false;
        while (!asyncOperation.isDone)
        {
            m_Text.text = "Loading... " + Mathf.RoundToInt(asyncOperation.progress * 100) + "%";
            // With activation held back, Unity stops progress at 0.9 until activation is allowed,
            // so this check is what lets the load finish; the label reaches at most 90% before the
            // switch.
            if (asyncOperation.progress >= 0.9f)
            {
                asyncOperation.allowSceneActivation = true;
            }
            yield return null;
        }
    }
}
