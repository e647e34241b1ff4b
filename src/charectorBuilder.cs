/*
 * Runs a character editor: Awake builds one toggle for each child of the character asset container
 * and wires the environment buttons, the character-count dropdown and the confirm dialog, and
 * Start makes sure the shared Charectors store holds characters, photographs them and fills the
 * person list. Colour, asset, voice and scale edits are written straight to the active character,
 * found through Charectors.actPos. A paid action runs addCharector or saveFinalData, then the
 * confirm box, the yes button, an internet check and startReqSecond, then a MoneySystem charge,
 * then saveData or saveDataForAddPerson. Those persist the store, photograph every character to
 * files after half a second and return to the main canvas. The three dialogs are reparented
 * between the main and build canvases so they appear on whichever one is active.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using uCPf;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing.Security;

public class charectorBuilder : MonoBehaviour
{

    /// <summary>
    /// Picks the part that setCharectorColor paints: 0 skin, 1 top cloth, 2 cloth, 3 hair;
    /// ChangeColor reads back only 0 to 2.
    /// </summary>
    int colorType;
    /// <summary>
    /// Set by ChangeColor and cleared in LateUpdate, so colorPicker.UpdateUI runs once, after the
    /// frame's other updates.
    /// </summary>
    bool updateRequired;
    /// <summary>
    /// Starts false, so the first setCharectorColor call only sets it and paints nothing.
    /// </summary>
    bool colorClicked;

    public GameObject audioInputObject;
    MicrophoneInput micIn;

    Animator animator;
    public Camera camOV;
    public Camera fullcamOV;
    public Canvas mainCanvas;
    public Canvas buildCanvas;
    public RawImage fullImage;

    public static charectorBuilder instance;

    public ColorPicker colorPicker;

    public Slider voiceSlider;
    public Slider scaleSlider;

    public float threshold = 2;
    /// <summary>
    /// Toggle i matches child i of CharectorAssets, imageList[i] and index i of each character's
    /// assetsList.
    /// </summary>
    List<Toggle> toggleAssetsList = new List<Toggle>();
    /// <summary>
    /// Needs at least as many textures as there are asset children, or Awake throws when it indexes
    /// past the end.
    /// </summary>
    public List<Texture> imageList = new List<Texture>();


    AutoRotate autoRotate;

    public GameObject EnvirObj;
    public GameObject CharectorSelectionObj;
    public RawImage EnvirtmentImage;
    public GameObject EnvirListObj;


    private List<Dropdown.OptionData> dropdownList = new List<Dropdown.OptionData>();
    public Button customizeButton;
    public GameObject moneySystem;

    public Dropdown charectorDropList;
    public GameObject internetCheckDialog, loadingBar;
    public GameObject confirmBox;
    public Button yesBtn, noBtn;
    public Text msgTxt;
    /// <summary>
    /// Tells the yes button which request to send: true for add, false for save.
    /// </summary>
    public bool isAdd = true;

    void Awake()
    {
        // Set first so other components can reach this builder through the static field.
        instance = this;
        animator = this.gameObject.GetComponent<Animator>();
        autoRotate = this.gameObject.GetComponent<AutoRotate>();

        animator.speed = 1.5f;

        // Loaded before the UI is built, so Start sees the stored character count.
        Charectors.Load();

        GameObject selectAssetsList = buildCanvas.gameObject.transform.Find("Panel (3)/Panel (3)/Scroll View/Viewport/Content").gameObject;
        GameObject allAssetsList = gameObject.transform.Find("CharecoterBody/CharectorAssets").gameObject;

        // One toggle prefab per asset child, parented under the build canvas scroll content.
        for (int i = 0; i < allAssetsList.transform.childCount; i++)
        {
            GameObject newObj = (GameObject)Instantiate(Resources.Load("Prefabs/Toggle"));
            newObj.transform.SetParent(selectAssetsList.transform);

            RawImage newImg = newObj.GetComponentInChildren<RawImage>();
            newImg.texture = imageList[i];

            Toggle newToggle = newObj.GetComponent<Toggle>();
            toggleAssetsList.Add(newToggle);

            // A per-iteration copy; the lambda would otherwise capture the single shared loop
            // variable and every toggle would see the final value of i.
            int tempInt = i;

            // Fires on every change of isOn, including the changes customize makes in code, and
            // writes that asset slot on the active character.
            newToggle.onValueChanged.AddListener(delegate {
                setAssets(newToggle.isOn, tempInt);
            });
        }

        // Each environment button passes its own ImageHolder/Image texture and its child index.
        for (int i = 0; i < EnvirListObj.transform.childCount; i++)
        {
            Button envButton = EnvirListObj.transform.GetChild(i).GetComponent<Button>();

            GameObject tempChild = EnvirListObj.transform.GetChild(i).gameObject;
            GameObject img = tempChild.transform.Find("ImageHolder/Image").gameObject;

            var envImage = img.GetComponent<RawImage>();

            int tempInt = i;

            envButton.onClick.AddListener(() =>
            {
                setEnvirmentAssets(envImage.texture, tempInt);
            });
        }

        charectorDropList.onValueChanged.AddListener(delegate {
            DropdownValueChanged(charectorDropList);
        });

        // setEnvirmentDef only shows the saved environment's image; it does not change the
        // dropdown limit the way a button press does.
        buildCanvas.gameObject.SetActive(false);
        setEnvirmentDef(Charectors.EnvirmentPos);


        // Hides the confirm box and shows the loading bar while connectivity is checked; on
        // failure the internet dialog takes the loading bar's place. On success isAdd picks the
        // request, and the money callbacks later hide the bar.
        yesBtn.onClick.AddListener(() =>
        {
            confirmBox.SetActive(false);
            loadingBar.SetActive(true);
            StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
            {
                if (!isConnected)
                {
                    loadingBar.SetActive(false);
                    internetCheckDialog.SetActive(true);
                }
                else
                {
                    if (isAdd)
                    {
                        startReqSecond("add");
                    }
                    else
                    {
                        startReqSecond("save");
                    }
                }
            }));
        });

        noBtn.onClick.AddListener(() =>
        {
            confirmBox.SetActive(false);
        });





    }



    void DropdownValueChanged(Dropdown change)
    {
        // Options are labelled from "1", so option index 0 means one character.
        Charectors.chCount = change.value + 1;
    }

    /// <summary>
    /// Offers the smaller of the stored character count and max as options labelled 1..n. With 3
    /// characters and max 7 there are three options and chCount becomes 3; with 10 characters and
    /// max 7 there are seven and chCount becomes 7.
    /// </summary>
    public void setupDropdown(int max)
    {
        dropdownList.Clear();

        for (int i = 0; i < Charectors.charectors.Count; i++)
        {
            if (i < max)
            {
                dropdownList.Add(new Dropdown.OptionData("" + (i + 1)));
            }
        }

        charectorDropList.options = dropdownList;

        if (Charectors.charectors.Count < max)
        {
            charectorDropList.value = Charectors.charectors.Count;
            // Set after value, so the count written here replaces whatever the dropdown listener
            // stored when value changed.
            Charectors.chCount = Charectors.charectors.Count;
        }
        else
        {
            charectorDropList.value = max;
            Charectors.chCount = max;
        }
    }

    public void setEnvirmentDef(int envPos)
    {
        // envPos must be a valid child index of EnvirListObj.
        GameObject tempChild = EnvirListObj.transform.GetChild(envPos).gameObject;
        GameObject img = tempChild.transform.Find("ImageHolder/Image").gameObject;
        var envImage = img.GetComponent<RawImage>();
        EnvirtmentImage.texture = envImage.texture;
    }

    public void setEnvirmentAssets(Texture rawImg, int envPos)
    {
        EnvirtmentImage.texture = rawImg;
        // Stores the environment, then caps the character count for it; for example position 3
        // allows one character and position 0 allows eight. Positions above 11 change the image
        // and the stored position but leave the dropdown as it was.
        Charectors.EnvirmentPos = envPos;

        switch (envPos)
        {
            case 0:
                setupDropdown(8);
                break;
            case 1:
                setupDropdown(5);
                break;
            case 2:
                setupDropdown(7);
                break;
            case 3:
                setupDropdown(1);
                break;
            case 4:
                setupDropdown(2);
                break;
            case 5:
                setupDropdown(4);
                break;
            case 6:
                setupDropdown(4);
                break;
            case 7:
                setupDropdown(2);
                break;
            case 8:
                setupDropdown(6);
                break;
            case 9:
                setupDropdown(4);
                break;
            case 10:
                setupDropdown(4);
                break;
            case 11:
                setupDropdown(7);
                break;

        }

    }

    void Start()
    {
        // The dialogs start on the main canvas, which is the one shown at launch.
        internetCheckDialog.transform.SetParent(mainCanvas.gameObject.transform);
        loadingBar.transform.SetParent(mainCanvas.gameObject.transform);
        confirmBox.transform.SetParent(mainCanvas.gameObject.transform);

        if (Charectors.charectors.Count > 0)
        {

        }
        else
        {
            // Runs after Awake, so toggleAssetsList is already filled and the default characters
            // get one asset flag per toggle.
            setupNewCharectors();

        }

        // Photographs the characters before updateSlider reads their _full image files.
        setupAllCharector();
        setupDropdown(7);
    }

    public void setupNewCharectors()
    {

        // Replaces any existing list with the two default characters.
        Charectors.charectors = new List<CharectorObj>();
        CharectorObj ch = new CharectorObj("CHR", 1, "s", new Color32(204, 145, 80, 255), new Color32(0, 0, 0, 255), new Color32(204, 157, 17, 255), new Color32(204, 157, 17, 255), 1f);
        CharectorObj ch2 = new CharectorObj("CHR2", 1, "s", new Color32(98, 79, 58, 255), new Color32(0, 0, 0, 255), new Color32(62, 17, 204, 255), new Color32(26, 26, 26, 255), 1);
        // Pads assetsList with one false per toggle so its indices line up with the toggles.
        for (int i = 0; i < toggleAssetsList.Count; i++)
        {
            ch.assetsList.Add(false);
            ch2.assetsList.Add(false);
        }
        Charectors.charectors.Add(ch);
        Charectors.charectors.Add(ch2);

    }

    public void addCharector()
    {

        // A local balance check only; the charge happens later through MoneySystem after the user
        // confirms.
        int money = ZPlayerPrefs.GetInt("creadit");
        if (money >= 10)
        {
            isAdd = true;
            confirmBox.SetActive(true);
            msgTxt.text = "<color=#ff0000>-" + 10 + "</color> credits are you sure?";

        }
        else
        {
            ShowError();
        }

    }

    /// <summary>
    /// Charges 10 credits; the callback always hides the loading bar and adds a character only on
    /// success.
    /// </summary>
    void saveDataForAddPerson()
    {
        MoneySystem moneyHandler = moneySystem.GetComponent<MoneySystem>();
        moneyHandler.AddOrRemoveMoney((isSuccess) =>
        {
            loadingBar.SetActive(false);
            if (isSuccess)
            {
                // The name is "CHR3" followed by the current count, so a third character added to
                // two existing ones is named "CHR32"; its top and cloth colours are random.
                CharectorObj ch = new CharectorObj("CHR3" + Charectors.charectors.Count, 1, "s", new Color32(204, 145, 80, 255), RandomizeTextColor(),RandomizeTextColor(), new Color32(26, 26, 26, 255), 1f);

                for (int i = 0; i < toggleAssetsList.Count; i++)
                {
                    ch.assetsList.Add(false);
                }
                Charectors.charectors.Add(ch);
                // Photographs and lists the new character before saveData persists the store.
                setupAllCharector();
                saveData();
                setupDropdown(4);
            }

        }, 10); // To money system 10 credits

    }

    public void saveFinalData()
    {
        int money = ZPlayerPrefs.GetInt("creadit");
        if (money >= 5)
        {
            // Set before the box is shown so the yes button sends a save request.
            isAdd = false;
            confirmBox.SetActive(true);
            msgTxt.text = "<color=#ff0000>-" + 5 + "</color> credits are you sure?";

        }
        else
        {
            ShowError();
        }

    }

    void ShowError()
    {

        MoneySystem moneyHandler = moneySystem.GetComponent<MoneySystem>();
        moneyHandler.ErrorAnim();
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so each colour channel is 0 to 254; alpha
    /// is always opaque.
    /// </summary>
    public Color32 RandomizeTextColor()
    {
        return new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 255);
    }

    public void changeVoice(float val)
    {
        // Both slider handlers write straight to the active character; nothing is saved until
        // saveData.
        Charectors.getCharector(Charectors.actPos).setVoiceVal(val);
    }

    public void changeScale(float val)
    {
        Charectors.getCharector(Charectors.actPos).setScaleVal(val);
    }

    public void saveData()
    {
        // Persists first, then applies each character to this model and resets its scale to 1 in
        // memory. Photos are taken at scale 1, and the reload in TakePicAndGoHome brings back the
        // saved scale.
        Charectors.Save();
        for (int i = 0; i < Charectors.charectors.Count; i++)
        {
            CharectorObj ch = Charectors.charectors[i];
            ch.setGameObject(gameObject);
            ch.setScaleVal(1);
        }
        // Invoke looks the method up by name, so renaming TakePicAndGoHome silently stops the
        // photos and the return to the main canvas.
        Invoke("TakePicAndGoHome", 0.5f);
    }

    public void TakePicAndGoHome()
    {
        takePicAllCharector();
        moveCameraToMain();

        // Reloading replaces the in-memory changes made after saving, such as the scale reset,
        // with the stored data.
        Charectors.Load();

    }

    public void mainScene()
    {
        // Requests microphone permission on Android; the request does not wait for the user's
        // answer.
        if (!UnityEngine.Android.Permission.HasUserAuthorizedPermission("android.permission.RECORD_AUDIO"))
        {
            UnityEngine.Android.Permission.RequestUserPermission("android.permission.RECORD_AUDIO");
        }

        // MoneyHelper is found by name in the scene, not through the moneySystem field.
        GameObject moneyHelper = GameObject.Find("MoneyHelper");
        MoneySystem moneySystem = moneyHelper.GetComponent<MoneySystem>();
        moneySystem.destroyBannerAds();
        if (!Charectors.savedFileExists())
        {
            setupNewCharectors();
        }

        // Fades to the scene named "MainScence".
        Initiate.Fade("MainScence", Color.black, 1f);
    }

    public void setupAllCharector()
    {
        List<Item> itemList = new List<Item>();

        // Builds one list item per character, holding only its name.
        for (int i = 0; i < Charectors.charectors.Count; i++)
        {
            CharectorObj ch = Charectors.charectors[i];
            Item tempItem = new Item();
            tempItem.personName = ch.getName();
            itemList.Add(tempItem);
        }

        // Must run before updateSlider, which reads the _full image written here.
        takePicAllCharector();
        personScrollList.instance.setupPersonList(itemList);
        updateSlider();
    }

    public void takePicAllCharector()
    {
        // Each character is applied to this same model in turn and photographed twice, as name and
        // name_full, replacing any earlier files.
        for (int i = 0; i < Charectors.charectors.Count; i++)
        {
            CharectorObj ch = Charectors.charectors[i];
            ch.setGameObject(gameObject);
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            takePhoto(ch.getName(),false);
            takePhoto(ch.getName() + "_full",true);
        }
    }
    public void enableCustomizeButton()
    {
        customizeButton.gameObject.SetActive(true);
    }

    public void openGallery()
    {
        Initiate.Fade("VideoPlayer", Color.black, 1f, LoadSceneMode.Additive);

    }



    public void updateSlider()
    {
        // Loads the active character's "<storage><name>_full.png" into fullImage;
        // File.ReadAllBytes throws if the photo has not been taken. LoadImage resizes the texture
        // to the image, so 130 by 130 is only its starting size.
        CharectorObj ch = Charectors.getCharector(Charectors.actPos);
        voiceSlider.value = ch.getVoiceVal();
        scaleSlider.value = ch.getScaleVal();
        string path = Charectors.getStorageLocation() + ch.getName()+"_full";
        byte[] imgBytesArr = System.IO.File.ReadAllBytes(path + ".png");
        Texture2D texture = new Texture2D(130, 130, TextureFormat.RGB24, false);
        texture.LoadImage(imgBytesArr);

        fullImage.texture = texture;

    }

    public void customize()
    {

        // Moves the dialogs onto the build canvas before the main canvas is hidden.
        internetCheckDialog.transform.SetParent(buildCanvas.gameObject.transform);
        loadingBar.transform.SetParent(buildCanvas.gameObject.transform);
        confirmBox.transform.SetParent(buildCanvas.gameObject.transform);

        CharectorObj ch = Charectors.charectors[Charectors.actPos];

        // Setting isOn fires each toggle's listener, which writes the same value back; the
        // character's assetsList must not be longer than toggleAssetsList.
        for (int i = 0; i < ch.assetsList.Count; i++)
        {
            toggleAssetsList[i].isOn = ch.assetsList[i];
        }

        mainCanvas.gameObject.SetActive(false);
        buildCanvas.gameObject.SetActive(true);
    }

    public void moveCameraToMain()
    {
        // Returns to character selection, refreshes the list and preview, and then moves the
        // dialogs back to the main canvas.
        buildCanvas.gameObject.SetActive(false);
        mainCanvas.gameObject.SetActive(true);
        EnvirObj.SetActive(false);
        CharectorSelectionObj.SetActive(true);
        personScrollList.instance.refreshList();
        updateSlider();

        internetCheckDialog.transform.SetParent(mainCanvas.gameObject.transform);
        loadingBar.transform.SetParent(mainCanvas.gameObject.transform);
        confirmBox.transform.SetParent(mainCanvas.gameObject.transform);

    }

    public void moveCameraToEnvir()
    {
        // Shows the environment picker on the main canvas in place of character selection.
        buildCanvas.gameObject.SetActive(false);
        mainCanvas.gameObject.SetActive(true);
        CharectorSelectionObj.SetActive(false);
        EnvirObj.SetActive(true);
    }

    public void onMainCam()
    {
    }

    public void onCameraComplete()
    {

    }
    public void takePhoto(string name, bool fullPic)
    {

        // Stops rotation and turns the model to face 180 degrees so every photo has the same pose;
        // rotation is turned back on at the end.
        autoRotate.enabled = false;
        transform.eulerAngles = new Vector3(0, 180, 0);

        int width = 130;
        int height = 130;
        Camera tempCam;

        // A full photo uses fullcamOV at 400 by 400; otherwise camOV is used at 130 by 130. The
        // other camera is switched off.
        if (fullPic)
        {
            tempCam = fullcamOV;

            camOV.gameObject.SetActive(false);
            if (!fullcamOV.isActiveAndEnabled)
            {
                fullcamOV.gameObject.SetActive(true);
                Camera.main.gameObject.SetActive(true);

            }

            width = 400;
            height = 400;
        }
        else
        {
            tempCam = camOV;
            fullcamOV.gameObject.SetActive(false);
            if (!camOV.isActiveAndEnabled)
            {
                camOV.gameObject.SetActive(true);
                Camera.main.gameObject.SetActive(true);

            }
        }


        Rect rect = new Rect(0, 0, width, height);

        // Renders off-screen and reads back the pixels; the target and active texture are cleared
        // afterwards so later frames draw normally, and both textures are released once used.
        RenderTexture renderTexture = new RenderTexture(width, height, 32);
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);

        tempCam.targetTexture = renderTexture;
        tempCam.Render();
        RenderTexture.active = renderTexture;
        screenShot.ReadPixels(rect, 0, 0);
        tempCam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);
        // The capture camera is switched off after each shot and turned back on by the next call
        // that needs it.
        tempCam.gameObject.SetActive(false);

        // The bytes go to storage location plus name plus ".png", and File.Create overwrites an
        // existing file.
        string imgPath = Charectors.getStorageLocation() + name + ".png";

        byte[] fullBytes = screenShot.EncodeToJPG();
        Destroy(screenShot);

        FileStream file = File.Create(imgPath);

        file.Write(fullBytes, 0, fullBytes.Length);

        file.Close();

        autoRotate.enabled = true;

    }

    public void ChangeColor()
    {
        Color color = new Color();
        // Loads the active character's current colour into the picker; type 3 has no case here, so
        // the picker gets a default Color with every channel at zero.
        switch (colorType)
        {
            case 0:
                color = Charectors.getCharector(Charectors.actPos).getFaceColor();
                break;
            case 1:
                color = Charectors.getCharector(Charectors.actPos).getTopClothColor();
                break;
            case 2:
                color = Charectors.getCharector(Charectors.actPos).getClothColor();
                break;

        }

        colorPicker.color = color;

        updateRequired = true;
    }

    void LateUpdate()
    {
        if (updateRequired)
        {
            // Runs in LateUpdate, after the frame's updates, so the picker UI shows the colour set
            // in ChangeColor.
            colorPicker.UpdateUI();
            updateRequired = false;
        }
    }

    public void setCharectorColor(Color color)
    {
        if (colorClicked)
        {
            // Renderer.materials returns this object's own material instances, so only this model
            // changes; the colour is also stored on the active character.
            if (colorType == 0) // For head
            {
                // Skin colour goes on material slot 0 of the head, chest and both hands.
                Renderer mat1 = gameObject.transform.Find("CharecoterBody/Armature/Bone/Bone.001/Head").gameObject.GetComponent<Renderer>();
                Renderer mat2 = gameObject.transform.Find("CharecoterBody/Armature/Bone/Chest").gameObject.GetComponent<Renderer>();
                Renderer mat3 = gameObject.transform.Find("CharecoterBody/Right Hand").gameObject.GetComponent<Renderer>();
                Renderer mat4 = gameObject.transform.Find("CharecoterBody/Left Hand").gameObject.GetComponent<Renderer>();
                mat1.materials[0].SetColor("_Color", color);
                mat2.materials[0].SetColor("_Color", color);
                mat3.materials[0].SetColor("_Color", color);
                mat4.materials[0].SetColor("_Color", color);
                Charectors.getCharector(Charectors.actPos).setFaceColor(color);
            }

            if (colorType == 1) // For Top Cloth
            {
                // Top cloth colour goes on slot 1 of both hands and the chest.
                Renderer mat1 = gameObject.transform.Find("CharecoterBody/Right Hand").gameObject.GetComponent<Renderer>();
                Renderer mat2 = gameObject.transform.Find("CharecoterBody/Left Hand").gameObject.GetComponent<Renderer>();
                Renderer mat3 = gameObject.transform.Find("CharecoterBody/Armature/Bone/Chest").gameObject.GetComponent<Renderer>();
                mat1.materials[1].SetColor("_Color", color);
                mat2.materials[1].SetColor("_Color", color);
                mat3.materials[1].SetColor("_Color", color);
                Charectors.getCharector(Charectors.actPos).setTopClothColor(color);
            }

            if (colorType == 2) // For Cloth
            {
                // Cloth colour goes on slot 1 of each leg and slot 2 of the chest.
                Renderer mat1 = gameObject.transform.Find("CharecoterBody/Armature/Bone.004/Left Leg").gameObject.GetComponent<Renderer>();
                Renderer mat2 = gameObject.transform.Find("CharecoterBody/Armature/Bone.007/Right Leg").gameObject.GetComponent<Renderer>();
                Renderer mat3 = gameObject.transform.Find("CharecoterBody/Armature/Bone/Chest").gameObject.GetComponent<Renderer>();
                mat1.materials[1].SetColor("_Color", color);
                mat2.materials[1].SetColor("_Color", color);
                mat3.materials[2].SetColor("_Color", color);
                Charectors.getCharector(Charectors.actPos).setClothColor(color);
            }

            if (colorType == 3) // For Hair
            {
                // Hair colour goes on slot 0 of the hair mesh under the head.
                Renderer mat1 = gameObject.transform.Find("CharecoterBody/Armature/Bone/Bone.001/Head/hair").gameObject.GetComponent<Renderer>();
                mat1.materials[0].SetColor("_Color", color);
                Charectors.getCharector(Charectors.actPos).setHairColor(color);
            }

        }
        else
        {
            colorClicked = true;
        }

    }

    #region Assets Change

    public void setAssets(bool act, int pos)
    {

        // Stores the asset flag for index pos on the active character.
        Charectors.getCharector(Charectors.actPos).setAssets(act, pos);

    }

    #endregion
    public void setColorType(int colorType)
    {
        // Stores the type first so ChangeColor reads the colour for the new part.
        this.colorType = colorType;
        ChangeColor();
    }




    public void hideInternetDailog()
    {
        internetCheckDialog.SetActive(false);
    }




    public void startReqSecond(string saveType)
    {
        // Checks the balance again, because it can change between the confirm box and the internet
        // check.
        int money = ZPlayerPrefs.GetInt("creadit");
        if (saveType.Equals("save"))
        {
            if (money >= 5)
            {
                MoneySystem moneyHandler = moneySystem.GetComponent<MoneySystem>();
                // Charges 5 credits; the loading bar is hidden whether or not the charge succeeds,
                // and the data is saved only on success.
                moneyHandler.AddOrRemoveMoney((isSuccess) =>
                {
                    loadingBar.SetActive(false);
                    if (isSuccess)
                    {
                        saveData();
                    }

                }, 5); // To money system 5 credits
            }
            else
            {
                // Hides the loading bar before the error animation so both do not show at once.
                loadingBar.SetActive(false);
                ShowError();
            }
        }
        else if (saveType.Equals("add"))
        {

            // For "add" the charge happens inside saveDataForAddPerson; any other saveType string
            // does nothing.
            if (money >= 10)
            {
                saveDataForAddPerson();

            }
            else
            {
                loadingBar.SetActive(false);
                ShowError();
            }
        }


    }
}
