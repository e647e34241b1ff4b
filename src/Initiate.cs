/*
 * Starts a faded scene change by spawning a GameObject named "Fader" and setting its Fader
 * component's scene, colour, damp, load mode and start flag.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public static class Initiate
{
    public static void Fade(string scene, Color col, float damp,LoadSceneMode sceneMode = LoadSceneMode.Single)
    {
        GameObject init = new GameObject();
        init.name = "Fader";
        init.AddComponent<Fader>();
        Fader fader = init.GetComponent<Fader>();
        fader.fadeDamp = damp;
        fader.fadeScene = scene;
        fader.fadeColor = col;
        fader.start = true;
        fader.sceneMode = sceneMode;
    }
}
