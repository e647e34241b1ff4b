/*
 * Checks the small behaviours the host places around the builder and the stage. On the builder
 * these are the spinning loader, UI that resets its scale and offsets when opened, and the back
 * key. On the stage they are the no-internet check on the way in, the island's turn, the FPS text,
 * the TV and the anchor, and the way back to the builder.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job 19: the small components, where the host puts them.
public class SmallComponentTests : AppTest
{
    [Fact]
    public void TheBuildersComponentsSpinFitAndHandleTheBackKey()
    {
        Host.Start(Data);
        // After start the loading circle has turned two frames' worth at 200 degrees a second,
        // checked to two decimal places.
        Assert.Equal(2 * 200f * Time.deltaTime, Host.Find("LoadingCircle").transform.eulerAngles.z, 2);

        Do("wait 3", "click CongDialog/OkButton");
        Transform icon = Get<charectorBuilder>("Charector").buildCanvas.transform.Find("Panel (3)/Panel (3)/Scroll View/Viewport/Content").GetChild(0);
        // The icon is scaled up first, so its reset to one when the builder opens is visible.
        icon.localScale = new Vector3(2, 2, 2);
        Do("click CHR", "click CustomizeButton", "click BuildCanvas/BackButton");
        Assert.Equal(Vector3.one, icon.localScale);
        RectTransform confirm = (RectTransform)Host.Find("MainCanvas").transform.Find("ConfirmBox");
        // The confirm box is distorted the same way, and opening it restores scale one and zero
        // offset.
        confirm.localScale = new Vector3(2, 2, 2);
        confirm.offsetMin = new Vector2(5, 5);
        Do("click AddButton");
        Assert.Equal((Vector3.one, Vector2.zero), (confirm.localScale, confirm.offsetMin));

        // Escape does not quit on the default platform; a quit is requested only after switching
        // to Android.
        Do("key escape");
        Assert.False(Engine.QuitRequested);
        Application.platform = RuntimePlatform.Android;
        Do("key escape");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheStagesComponentsTurnCountPlayAndCheck()
    {
        // A microphone level of 0.5 is loud enough to make the anchor speak.
        Microphone(0.5f);
        Registered();
        Do("click EnvironmentButton");
        Offline();
        Do("click GoButton", "wait 1");
        Assert.True(Shown("NoInternetDialog/CheckButton"));
        Online(Server);
        Do("click CheckButton");
        Assert.False(Shown("NoInternetDialog/CheckButton"));

        float before = Host.Find("Island").transform.eulerAngles.z;
        Do("wait 1");
        // Adding 360 before the modulo keeps the difference positive when the angle wraps; the
        // island turns 50 degrees in one second.
        Assert.Equal(50f, (before - Host.Find("Island").transform.eulerAngles.z + 360f) % 360f, 1);
        Assert.Equal("FPS - 50.00", TextOf("FpsText"));
        Assert.Equal("TvOn", Get<Renderer>("NewsTV").material.name);
        Assert.Equal("Mouthspeak", Get<Animator>("NewsAnchor").GetState(0));
        Assert.Equal("N", Get<TextMesh>("WaterMark").text);

        // After a recording, the back-to-builder button returns to BuildScene.
        Do("click RecordButton", "click RecordButton", "wait 1", "click BackToBuilderButton", "wait 1");
        Assert.Equal("BuildScene", SceneManager.GetActiveScene().name);
    }
}
