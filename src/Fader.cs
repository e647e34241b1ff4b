using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Added by Initiate.Fade: once start is set, fades to fadeColor at fadeDamp per second, then loads
/// fadeScene with sceneMode and removes itself.
/// </summary>
public class Fader : MonoBehaviour
{
    public bool start = false;
    public float fadeDamp = 0.0f;
    public string fadeScene;
    public float alpha = 0.0f;
    public Color fadeColor;
    public LoadSceneMode sceneMode;

    void Update()
    {
        if (!start)
        {
            return;
        }
        alpha += fadeDamp * Time.deltaTime;
        if (alpha >= 1f)
        {
            start = false;
            SceneManager.LoadScene(fadeScene, sceneMode);
            Destroy(gameObject);
        }
    }
}
