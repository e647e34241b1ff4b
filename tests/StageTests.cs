/*
 * Takes saved characters to the stage and checks how the stage presents and drives them. The first
 * test saves CHR2 with a hat, voice and scale, picks environment 2 and goes. It then checks that
 * after the fade CHR2 spawns with those values and appears in the person list, and that tapping it
 * makes it active. The other tests cover the microphone making the active character speak, mood
 * and gesture buttons, joystick movement, third-person cameras, head swipes and turning the
 * builder's model by dragging.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job 9: the stage.
public class StageTests : AppTest
{
    const string Chr = "MCharectors/CHR", Chr2 = "MCharectors/CHR2";

    /// <summary>
    /// Returns the current state of one animator layer on the named object.
    /// </summary>
    static string State(string character, int layer) => Get<Animator>(character).GetState(layer);
    /// <summary>
    /// True when any child of the character's camera holder is active; the names are spelt as in
    /// the scene.
    /// </summary>
    static bool CameraOn(string character) => Host.Find(character + "/CharecotrCam").transform.Cast<Transform>().Any(t => t.gameObject.activeSelf);

    [Fact]
    public void TheStageSpawnsTheSavedCharactersAndTappingOneSwitchesToIt()
    {
        Registered();
        Do("click CHR2", "click CustomizeButton", "click Hat", "slider VoiceSlider 1.5", "slider ScaleSlider 1.2",
            "click SaveButton", "click YesButton", "wait 1", "click EnvironmentButton", "click Env2", "click GoButton", "wait 0.2");
        // The fade takes the second it is given.
        Assert.Equal("BuildScene", SceneManager.GetActiveScene().name);
        // Another 0.4 seconds brings in the stage scene, whose name is spelt MainScence.
        Do("wait 0.4");

        Assert.Equal("MainScence", SceneManager.GetActiveScene().name);
        // Only the chosen environment is placed under MainArea.
        Assert.Equal(new[] { "Environment2" }, Host.Find("MainArea").transform.Cast<Transform>().Select(t => t.name));
        Assert.False(Host.Find("Environment2/CharectorsPosition/Position0").GetComponent<MeshRenderer>().enabled);
        // CHR2 stands at x -5 with the 1.2 scale set by the slider.
        Assert.Equal(new Vector3(-5, 0, 0), Host.Find(Chr2).transform.position);
        Assert.Equal(1.2f, Host.Find(Chr2).transform.localScale.x);
        Assert.True(Host.Find(Chr2 + "/CharecoterBody/CharectorAssets/Hat").activeSelf);
        // The left hand's material colour is compared as a Color32 of 98, 79, 58 converted to
        // Color.
        Assert.Equal((Color)new Color32(98, 79, 58, 255), ColourOf(Chr2 + "/CharecoterBody/Left Hand", 0));
        Assert.Equal(new[] { "CHR", "CHR2" }, Host.Find("PersonList/Content").transform.Cast<Transform>().Select(t => t.Find("Name").GetComponent<UnityEngine.UI.Text>().text));
        Assert.True(CameraOn(Chr2));

        Do("click CHR2");

        // Tapping CHR2 sets the mixer's VoiceChanger to its saved 1.5, plays one sound and sets
        // actPos to 1, CHR2's index.
        MicrophoneInput mic = Get<MicrophoneInput>("AudioInputObject");
        Assert.True(mic.audioMixer.GetFloat("VoiceChanger", out float voice));
        Assert.Equal(1.5f, voice);
        Assert.Single(mic.audioEffectSourece.oneShots);
        Assert.Equal(1, Charectors.actPos);
        Assert.True(CameraOn(Chr) && !CameraOn(Chr2));
    }

    [Theory]
    [InlineData(0.5f, "sSpeak")]
    [InlineData(0f, "Idle")]
    public void ALoudMicrophoneMakesTheActiveCharacterSpeak(float amplitude, string state)
    {
        // At amplitude 0.5 CHR, the active character, plays sSpeak, and at 0 it stays Idle; CHR2
        // stays idle either way.
        Microphone(amplitude);
        ToStage();
        Assert.Equal(state, State(Chr, 0));
        Assert.Equal("Idle", State(Chr2, 0));
    }

    [Fact]
    public void MoodAndGestureButtonsPlayTheirClips()
    {
        ToStage();
        Do("click SmileButton");
        Assert.Equal(("Smile", "sm"), (State(Chr, 0), Charectors.charectors[0].getMood()));
        Do("click SadButton");
        Assert.Equal("Sad", State(Chr, 0));
        Do("click NormalButton", "click GestureButton");
        // The gesture plays on layer 1 while layer 0 goes back to Idle.
        Assert.Equal(("Idle", "HandDown"), (State(Chr, 0), State(Chr, 1)));
    }

    [Fact]
    public void TheJoystickMovesAndTurnsTheActiveCharacter()
    {
        ToStage();
        // The joystick is pushed fully right for half a second and then released.
        Do("joystick 100 0", "wait 0.5", "joystick release");
        Transform chr = Host.Find(Chr).transform;
        // From x -7 the character moves 8 units to 1 and faces 90 degrees; a further second
        // without input leaves it at 1.
        Assert.Equal(-7f + 8f, chr.position.x, 1);
        Assert.Equal(90f, chr.eulerAngles.y, 0);
        Do("wait 1");
        Assert.Equal(1f, chr.position.x, 1);
    }

    [Theory]
    [InlineData(3, "ThirdPersonCam2")]
    [InlineData(4, "ThirdPersonCam1")]
    public void Environments3And4UseTheThirdPersonCamera(int env, string camera)
    {
        ToStage(env);
        Do("wait 1");
        // Exactly one third-person camera is active, ThirdPersonCam2 for environment 3 and
        // ThirdPersonCam1 for environment 4, and CHR's own camera is off.
        Assert.Equal(new[] { camera }, Host.Find("TPersonCam").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Assert.False(CameraOn(Chr));
    }

    [Fact]
    public void SwipingAHeadPlaysTheHeadGestures()
    {
        ToStage();
        string head = Chr + "/CharecoterBody/Armature/Bone/Bone.001/Head";
        Do("swipe " + head + " 0 100", "swipe " + head + " 0 -100", "swipe " + head + " 100 0", "swipe " + head + " -100 0");
        // Each swipe direction drives its own animator layer, so all four states hold at once:
        // vertical swipes give HeadLeft and HeadRight, horizontal ones HeadUp and HeadDown.
        Assert.Equal(new[] { "HeadLeft", "HeadRight", "HeadUp", "HeadDown" }, new[] { 2, 3, 4, 5 }.Select(layer => State(Chr, layer)));
    }

    [Fact]
    public void DraggingTurnsTheBuildersModel()
    {
        Launch();
        Do("drag Charector 1");
        // The model starts facing 180 degrees, and a drag of 1 turns it back by 500 × Deg2Rad,
        // about 8.73 degrees, to about 171.27.
        Assert.Equal(180f - 500f * Mathf.Deg2Rad, Host.Find("Charector").transform.eulerAngles.y, 2);
    }
}
