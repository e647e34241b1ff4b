/*
 * Builds and runs the main scene. On start it keeps only the chosen environment, spawns a model
 * for each of the first chCount saved characters at the matching position markers, and activates
 * one character. Mood buttons, voice settings and camera changes all go through the static
 * Charectors store, so Awake must load it before Start reads it. Each frame, microphone loudness
 * above threshold plays the speaking clip, and the joystick turns and moves the character at
 * Charectors.actPos. Selecting another character switches to its camera and makes the others turn
 * toward it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AreaController : MonoBehaviour
{
    public GameObject audioInputObject;
    MicrophoneInput micIn;
    public FFTWindow ffTw;

    private int activeCam;
    string[] gestures = new string[]
    {
        "HandDown",
    };
    public GameObject TPersonCam;
    public GameObject MCharectors;
    public GameObject mainArea;
    private int activeCamPos = 0;
    public static AreaController instance;
    public GameObject mood;
    public Joystick joystick;

    public float moveSpeed;

    public GameObject skyBox;

    /// <summary>
    /// Update plays the speaking animation only when loudness is strictly above this value; at the
    /// default 2, a loudness of 1.5 plays nothing.
    /// </summary>
    public float threshold = 2F;

    void Awake()
    {

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        instance = this;
        // Resets the selection so that Start activates character 0.
        Charectors.actPos = 0;
        TPersonCam.SetActive(false);

        if (audioInputObject == null)
        {
            audioInputObject = GameObject.Find("AudioInputObject");
        }
        micIn = audioInputObject.GetComponent<MicrophoneInput>();

        for (int i = 0; i < mood.transform.childCount; i++)
        {
            Button _moodButton = mood.transform.GetChild(i).gameObject.GetComponent<Button>();
            // Copies i into a fresh local so each listener keeps its own index; capturing i itself
            // would give every button the loop's final value.
            int tempInt = i;
            _moodButton.onClick.AddListener(delegate {
                chooseMood(tempInt);
            });
        }

        // Loads saved characters before Start builds the scene from Charectors.charectors.
        Charectors.Load();

    }

    void Start()
    {
        // Environment 0 tints the skybox material black with alpha 245.
        if (Charectors.EnvirmentPos == 0)
        {
            skyBox.GetComponent<Renderer>().material.color = new Color32(0, 0, 0, 245);
        }
        setupAllCharector();
        setActiveCharector(Charectors.actPos);
        micIn.changeVoice(Charectors.getCharector(Charectors.actPos).getVoiceVal());
        setupCam(1);

    }

    public void onActionCamCompeleted()
    {

        if (Charectors.EnvirmentPos == 3 || Charectors.EnvirmentPos == 4)
        {
            setupThirdPersonCam(Charectors.EnvirmentPos);
        }

    }

    /*
     *  Setup Main enviroment
     * */
    public void setupAllCharector()
    {
        List<Item> personItemList = new List<Item>();
        GameObject curArea = null;
        // Keeps only the child at EnvirmentPos, which must index a child because curArea is used
        // below. Destroy takes effect at the end of the frame, so childCount and the indexes stay
        // stable during this loop.
        for (int i = 0; i < mainArea.transform.childCount; i++)
        {
            var _childEnv = mainArea.transform.GetChild(i).gameObject;

            if (i != Charectors.EnvirmentPos)
            {
                Destroy(_childEnv);
            }
            else
            {
                curArea = _childEnv;
                curArea.SetActive(true);
            }
        }

        GameObject charectorPositions = curArea.transform.Find("CharectorsPosition").gameObject;
        for (int i = 0; i < Charectors.charectors.Count; i++)
        {
            // Only the first chCount characters get a body, and marker i supplies the spawn point
            // for character i, so the area needs at least chCount markers.
            if (i < Charectors.chCount)
            {
                GameObject charactorChild = charectorPositions.transform.GetChild(i).gameObject;
                Vector3 _v = charactorChild.transform.position;
                CharectorObj _temp = Charectors.charectors[i];
                GameObject charactorGameObject = (GameObject)Instantiate(Resources.Load("Prefabs/charactor"));
                charactorGameObject.name = _temp.getName();
                charactorGameObject.transform.parent = MCharectors.transform;
                charactorGameObject.transform.position = _v;
                // Binding the model applies the saved colors, animator, mood, assets and scale.
                _temp.setGameObject(charactorGameObject);
                Item _p = new Item();
                _p.personName = _temp.getName();
                personItemList.Add(_p);
            }
        }
        personScrollList.instance.setupPersonList(personItemList);

        for (int i = 0; i < charectorPositions.transform.childCount; i++)
        {
            GameObject _marker = charectorPositions.transform.GetChild(i).gameObject;
            _marker.GetComponent<MeshRenderer>().enabled = false;
        }
    }

    public void chooseMood(int mood)
    {
        Charectors.setCharectorMood(Charectors.actPos, mood);
    }

    public void RandomAnimation()
    {
        Charectors.RandomAnim(gestures[0]);
    }


    public void camButtonClicked(int mIndex)
    {
        micIn.changeVoice(Charectors.getCharector(mIndex).getVoiceVal());
        micIn.playSoundEffects();
        // Set before setActiveCharector so that setupCam makes the others look at the newly chosen
        // index.
        activeCamPos = mIndex;
        if (activeCam != mIndex)
        {
            setActiveCharector(mIndex);
            activeCam = mIndex;

        }

    }

    IEnumerator playFunnySound()
    {
        yield return new WaitForSeconds(1f);
        micIn.playSoundEffects();
    }

    public void setActiveCharector(int pos)
    {
        Charectors.setupActivePos(pos);
        setupCam(Charectors.actPos);
        Charectors.actPos = pos;

    }

    /*
     * Setup third person cam
     * evPos --> enviroment position
     * */

    public void setupThirdPersonCam(int evPos)
    {

        TPersonCam.SetActive(true);
        Charectors.disableAllCharectorsCam();

        // Environment 3 shows only camera child 2 and turns the active character toward it. The
        // target keeps the character's own height, so the character rotates about the vertical
        // axis without tilting.
        if (evPos == 3)
        {
            var _charectorGameObject = Charectors.getCharector(Charectors.actPos).getGameObject();
            for (int i = 0; i < TPersonCam.transform.childCount; i++)
            {
                var _childObject = TPersonCam.transform.GetChild(i).gameObject;
                _childObject.SetActive(false);
            }
            var _camChild = TPersonCam.transform.GetChild(2).gameObject;
            _camChild.SetActive(true);
            var _lookTo = new Vector3(_camChild.transform.position.x, _charectorGameObject.transform.position.y, _camChild.transform.position.z);
            iTween.LookTo(_charectorGameObject, _lookTo, 3f);
        }
        else if (evPos == 4)
        {
            // Environment 4 turns on camera child 1 without hiding the other children, and every
            // spawned character turns to face the camera rig.
            var _camChild = TPersonCam.transform.GetChild(1).gameObject;
            _camChild.SetActive(true);
            Charectors.allCharectorLookToThirdCam(TPersonCam.transform);
        }

    }

    private void setupCam(int pos)
    {
        if (!TPersonCam.activeSelf)
        {
            Charectors.disableAllCharectorsCam();
            activateActiveCharectorCam(pos);
        }

        Charectors.allCharectorLookToOne(activeCamPos);
    }

    /* Activate active charectors cam*/

    public void activateActiveCharectorCam(int pos)
    {

        // With one character or none, no character camera is turned on here.
        if (Charectors.chCount > 1)
        {

            var _chGameObject = Charectors.getCharector(pos).getGameObject();
            var _cam = _chGameObject.transform.Find("CharecotrCam").gameObject;
            // Integer Random.Range excludes its upper bound, so any child camera can be picked,
            // and _camUpDwn below is 0 or 1 with even odds.
            var _camChild = _cam.transform.GetChild(Random.Range(0, _cam.transform.childCount)).gameObject;
            _camChild.SetActive(true);
            int _camUpDwn = Random.Range(0, 2);
            if (_camUpDwn == 1)
            { /* change cam height */
                // CharectorCam2 toggles between local z -7 and -4 over 3 s; any z other than
                // exactly -7 sends it to -7.
                if (_camChild.name == "CharectorCam2")
                {
                    if (_camChild.transform.localPosition.z == -7)
                    {
                        iTween.MoveTo(_camChild, iTween.Hash("position", new Vector3(_camChild.transform.localPosition.x, _camChild.transform.localPosition.y, -4), "islocal", true, "time", 3));
                    }
                    else
                    {
                        iTween.MoveTo(_camChild, iTween.Hash("position", new Vector3(_camChild.transform.localPosition.x, _camChild.transform.localPosition.y, -7), "islocal", true, "time", 3));
                    }
                }
                else if (_camChild.name == "CharectorCam1")
                {
                    // CharectorCam1 above z 1.2 moves in to 1.2 in 1 s; otherwise it moves out to
                    // 2 in 2 s, so z 1.2 goes to 2.
                    if (_camChild.transform.localPosition.z > 1.2f)
                    {
                        iTween.MoveTo(_camChild, iTween.Hash("position", new Vector3(_camChild.transform.localPosition.x, _camChild.transform.localPosition.y, 1.2f), "islocal", true, "time", 1));
                    }
                    else
                    {
                        iTween.MoveTo(_camChild, iTween.Hash("position", new Vector3(_camChild.transform.localPosition.x, _camChild.transform.localPosition.y, 2), "islocal", true, "time", 2));
                    }
                }
            }
        }
    }

    void Update()
    {

        // This check runs every frame, so the clip restarts for as long as loudness stays above
        // threshold.
        float _magnitude = micIn.loudness;
        if (_magnitude > threshold)
        {
            Charectors.animatorSpeak();
        }
        GameObject charectorGameObject = Charectors.getCharectorObject();
        Vector3 _v = new Vector3(joystick.Horizontal, 0, joystick.Vertical);
        if (_v != Vector3.zero)
        {
            // Each frame closes 15% of the remaining angle to the stick direction, so turns ease
            // out instead of snapping.
            charectorGameObject.transform.rotation = Quaternion.Slerp(
                charectorGameObject.transform.rotation,
                Quaternion.LookRotation(_v),
                0.15f
            );

            // Full stick moves moveSpeed units per second in world space.
            charectorGameObject.transform.Translate(_v * moveSpeed * Time.deltaTime, Space.World);
        }

    }
}
