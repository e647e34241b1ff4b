// Host: plays the part of Unity's scene files and prefabs. Each scene is built from the objects the
// scripts reference: the names that Find uses, the fields the Inspector would set, and each control
// wired to the public method its name implies. Art is blank: textures know only their size.
using System;
using System.Collections.Generic;
using uCPf;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The same six names are used for the accessory child objects, their material names and the
    /// thumbnails in builder.imageList, in the same order. Index i of imageList therefore belongs
    /// to child i under CharectorAssets.
    /// </summary>
    static readonly string[] accessories = { "Hat", "Glasses", "Moustache", "Beard", "Cap", "Bowtie" };

    public static void Register()
    {
        // Scene names are registered exactly as the scripts spell them, MainScence and StoreScence
        // included; Host.Start loads "Startup" first.
        Engine.RegisterScene("Startup", Startup);
        Engine.RegisterScene("BuildScene", BuildScene);
        Engine.RegisterScene("MainScence", MainScence);
        Engine.RegisterScene("StoreScence", StoreScence);
        Engine.RegisterScene("VideoPlayer", VideoPlayerScene);
        // The loadable character is built by the same Character method as BuildScene's model,
        // under the name "charactor".
        Engine.RegisterResource("Prefabs/charactor", Engine.Asset(() => Character("charactor")));
        Engine.RegisterResource("Prefabs/Toggle", Engine.Asset(ToggleItem));
        Engine.RegisterResource("Prefabs/notiBar", Engine.Asset(NotiBar));
        // One object carries both a RawImage and a Button. Copies of it are what Help's
        // vidHolder(Clone)#2 example picks between.
        Engine.RegisterResource("Prefabs/vidHolder", Engine.Asset(() => { GameObject g = Ui("vidHolder", null); Add<RawImage>(g); Add<Button>(g); return g; }));
        // Each clip is 44100 mono samples at 44100 Hz, one second long; laff below has 88200
        // samples, two seconds.
        for (int i = 0; i < 8; i++)
            Engine.RegisterResource("sounds/sound" + i, AudioClip.Create("sound" + i, 44100, 1, 44100, false));
        Engine.RegisterResource("sounds/laff", AudioClip.Create("laff", 88200, 1, 44100, false));
        // Two product ids with their prices; the store's Buy100 and Buy500 buttons call BuyProduct
        // with indexes 0 and 1.
        UnityPurchasing.catalog["com.cyrarex.makejokeofcreator.100credits"] = 0.99m;
        UnityPurchasing.catalog["com.cyrarex.makejokeofcreator.500credits"] = 3.99m;
    }

    // ---- Building blocks ----

    static GameObject Obj(string name, GameObject parent, bool active = true, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // worldPositionStays is false, so later localPosition settings are relative to the parent.
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        // Activation is set after parenting, so an object built inactive takes its subtree out of
        // Host's screen and Find.
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// UI objects carry a RectTransform, which NotificationPanel, ShareDialog and the joystick
    /// later fetch and move.
    /// </summary>
    static GameObject Ui(string name, GameObject parent, bool active = true) => Obj(name, parent, active, typeof(RectTransform));

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T component = go.AddComponent<T>();
        // The setter runs right after the component is added, so callers fill its fields in one
        // expression and still get the component back.
        set?.Invoke(component);
        return component;
    }

    /// <summary>
    /// Each label is a child object of its own holding a Text, and the Text is returned.
    /// </summary>
    static Text Label(GameObject parent, string name, string text = "", bool active = true) => Add<Text>(Ui(name, parent, active), t => t.text = text);

    static Button Btn(GameObject parent, string name, UnityAction click, bool active = true)
    {
        Button button = Add<Button>(Ui(name, parent, active));
        // A null action leaves the button with no listener.
        if (click != null)
            button.onClick.AddListener(click);
        return button;
    }

    /// <summary>A dialog that starts hidden, with a button that hides it again.</summary>
    static GameObject Dialog(GameObject parent, string name, string closeButton = "OkButton")
    {
        // Dialogs start inactive. The close button's listener captures the dialog and hides it.
        // Passing null builds none, so the caller adds its own buttons.
        GameObject dialog = Ui(name, parent, false);
        if (closeButton != null)
            Btn(dialog, closeButton, () => dialog.SetActive(false));
        return dialog;
    }

    /// <summary>
    /// One new Material per name becomes the renderer's shared materials, in the order given; Host
    /// prints their colours.
    /// </summary>
    static Renderer Paint(GameObject go, params string[] materials) =>
        Add<Renderer>(go, r => r.sharedMaterials = Array.ConvertAll(materials, m => new Material(m)));

    static Camera Cam(GameObject parent, string name, bool active, Vector3 at, string tag = "Untagged")
    {
        GameObject go = Obj(name, parent, active);
        // The tag is set before the camera is added; only each scene's main camera gets
        // "MainCamera".
        go.tag = tag;
        go.transform.localPosition = at;
        return Add<Camera>(go);
    }

    /// <summary>
    /// Textures default to 128x128 and carry a name, so the screen prints, for example, "image Hat
    /// 128x128".
    /// </summary>
    static Texture2D Art(string name, int width = 128, int height = 128) => new Texture2D(width, height) { name = name };

    /// <summary>The character model: the hierarchy that CharectorObj and charectorBuilder find by path.</summary>
    static GameObject Character(string name)
    {
        // The hierarchy uses the exact names the character scripts look up by path; every
        // accessory starts inactive under CharectorAssets.
        GameObject root = Obj(name, null);
        Add<Animator>(root);
        GameObject body = Obj("CharecoterBody", root);
        GameObject assets = Obj("CharectorAssets", body);
        foreach (string accessory in accessories)
            Paint(Obj(accessory, assets, false), accessory);
        GameObject armature = Obj("Armature", body);
        GameObject bone = Obj("Bone", armature);
        GameObject head = Obj("Head", Obj("Bone.001", bone));
        Paint(head, "Skin");
        // The head gets the collider and the swipe handler, with 0.5 as the minimum swipe on each
        // axis, so drag and swipe commands aim at Head.
        Add<BoxCollider>(head);
        Add<CharectorAnim>(head, a => { a.minSwipeDistX = 0.5f; a.minSwipeDistY = 0.5f; });
        Paint(Obj("hair", head), "Hair");
        Paint(Obj("Chest", bone), "Skin", "TopCloth", "Cloth");
        Paint(Obj("Right Hand", body), "Skin", "TopCloth");
        Paint(Obj("Left Hand", body), "Skin", "TopCloth");
        Paint(Obj("Left Leg", Obj("Bone.004", armature)), "Shoe", "Cloth");
        Paint(Obj("Right Leg", Obj("Bone.007", armature)), "Shoe", "Cloth");
        // Both character cameras start inactive.
        GameObject cams = Obj("CharecotrCam", root);
        Cam(cams, "CharectorCam1", false, new Vector3(0, 1.5f, 2f));
        Cam(cams, "CharectorCam2", false, new Vector3(0, 2f, -7f));
        return root;
    }

    static GameObject ToggleItem()
    {
        GameObject toggle = Ui("Toggle", null);
        Add<Toggle>(toggle);
        // The toggle's picture is the Icon child's RawImage, so Find can match a toggle by that
        // texture's name.
        Add<CharectorLeftAssetsIcon>(toggle);
        Add<RawImage>(Ui("Icon", toggle));
        return toggle;
    }

    static GameObject NotiBar()
    {
        GameObject bar = Ui("notiBar", null);
        Add<Button>(bar);
        Label(bar, "Text");
        // The bar is a button with a message Text and an icon glyph Text.
        Label(bar, "Icon", "\uF0F3");
        return bar;
    }

    static GameObject PersonButtonPrefab() => Engine.Asset(() =>
    {
        GameObject button = Ui("PersonButton", null);
        // The PersonButton's fields point at its own Button, its Name label and its Image child.
        Add<PersonButton>(button, p =>
        {
            p.buton = Add<Button>(button);
            p.nameText = Label(button, "Name");
            p.personImage = Add<RawImage>(Ui("Image", button));
        });
        return button;
    });

    static personScrollList PersonList(GameObject parent)
    {
        GameObject list = Ui("PersonList", parent);
        return Add<personScrollList>(list, l =>
        {
            // The list starts with an empty item list; its pool is given the PersonButton prefab.
            l.itemList = new List<Item>();
            l.contentPanle = Ui("Content", list).transform;
            l.buttonObjectPool = Add<SimpleObjectPool>(Obj("ButtonPool", list), p => p.prefab = PersonButtonPrefab());
        });
    }

    static MicrophoneInput AudioInput()
    {
        GameObject input = Obj("AudioInputObject", null);
        Add<AudioSource>(input);
        return Add<MicrophoneInput>(input, m =>
        {
            // Host's Describe reads the "VoiceChanger" float from this mixer to print the voice
            // value.
            m.audioMixer = new AudioMixer { name = "VoiceMixer" };
            // Effects get a second AudioSource on a child, apart from the one on the input object
            // itself.
            m.audioEffectSourece = Add<AudioSource>(Obj("Effects", input));
        });
    }

    static GameObject LoadingBar(GameObject parent)
    {
        // The bar starts hidden; the scripts that receive it decide when it shows.
        GameObject bar = Ui("LoadingBar", parent, false);
        Add<UIRectFitterTwo>(bar);
        Add<LoadingCircle>(Ui("Circle", bar));
        return bar;
    }

    // ---- Scenes ----

    static void Startup()
    {
        GameObject canvas = Ui("Canvas", null);
        Add<Canvas>(canvas);
        Add<LoadingCircle>(Ui("LoadingCircle", canvas));
        Text text = Label(canvas, "LoadingText");
        // The Startup script is handed the LoadingText label as m_Text.
        Add<Startup>(Obj("Startup", null), s => s.m_Text = text);
    }

    static void BuildScene()
    {
        Cam(null, "Main Camera", true, new Vector3(0, 1, -10), "MainCamera");
        MoneySystem money = Add<MoneySystem>(Obj("MoneyHelper", null));
        MicrophoneInput mic = AudioInput();
        GameObject main = Ui("MainCanvas", null);
        GameObject build = Ui("BuildCanvas", null);
        // The editable model uses the shared character hierarchy plus a collider, AutoRotate and
        // the builder on its root.
        GameObject model = Character("Charector");
        Add<BoxCollider>(model);
        Add<AutoRotate>(model);
        charectorBuilder builder = Add<charectorBuilder>(model);
        BackPressHandler back = Add<BackPressHandler>(Obj("BackPressHandler", null));
        RootHelper root = Add<RootHelper>(Obj("RootHelper", null));
        // Thumbnail and portrait cameras start inactive.
        builder.camOV = Cam(null, "ThumbnailCam", false, new Vector3(0, 2, -3));
        builder.fullcamOV = Cam(null, "PortraitCam", false, new Vector3(0, 1, -5));
        builder.audioInputObject = mic.gameObject;
        builder.moneySystem = money.gameObject;
        builder.mainCanvas = Add<Canvas>(main);
        builder.buildCanvas = Add<Canvas>(build);
        foreach (string accessory in accessories)
            builder.imageList.Add(Art(accessory));

        GameObject top = Ui("TopBar", main);
        money.pointText = Label(top, "Credits", "0");
        Text notiCount = Label(top, "NotiCount", "0");
        // One NotiCount Text is shared: NotiAnimation, the back handler, RootHelper and the
        // notification panel all write to the same label.
        Add<NotiAnimation>(top, n => { n.notiCountText = notiCount; n.settingBtn = Label(top, "SettingIcon", "\uF013"); });
        Btn(top, "StoreButton", money.LoadStoreScence);
        Btn(top, "GalleryButton", builder.openGallery);
        Btn(top, "HelpButton", root.openHelp);
        Btn(top, "ExitButton", root.exitApp);
        // The banner is an Image with a Button on the same object.
        root.adsContainner = Add<Image>(Ui("Banner", main));
        Add<Button>(root.adsContainner.gameObject);

        GameObject selection = builder.CharectorSelectionObj = Ui("CharectorSelection", main);
        PersonList(selection);
        builder.fullImage = Add<RawImage>(Ui("Portrait", selection));
        // CustomizeButton starts inactive; only the add and environment buttons show at first.
        builder.customizeButton = Btn(selection, "CustomizeButton", builder.customize, false);
        Btn(selection, "AddButton", builder.addCharector);
        Btn(selection, "EnvironmentButton", builder.moveCameraToEnvir);

        GameObject env = builder.EnvirObj = Ui("Environment", main, false);
        builder.EnvirListObj = Ui("EnvList", env);
        // Twelve buttons, Env0 to Env11, each showing a 320x180 backdrop under ImageHolder/Image,
        // with no listener added here. The count matches the twelve environments built in
        // MainScence.
        for (int i = 0; i < 12; i++)
        {
            Button envButton = Btn(builder.EnvirListObj, "Env" + i, null);
            Add<RawImage>(Ui("Image", Ui("ImageHolder", envButton.gameObject)), r => r.texture = Art("backdrop" + i, 320, 180));
        }
        builder.EnvirtmentImage = Add<RawImage>(Ui("Backdrop", env));
        builder.charectorDropList = Add<Dropdown>(Ui("CountDropdown", env));
        Btn(env, "GoButton", builder.mainScene);
        Btn(env, "BackButton", builder.moveCameraToMain);

        // One dialog object is shared by the builder and the back handler. It has no close button;
        // Retry and Close are added below.
        builder.internetCheckDialog = back.internetCheckDialog = Dialog(main, "InternetDialog", null);
        Btn(builder.internetCheckDialog, "RetryButton", back.checkClick);
        Btn(builder.internetCheckDialog, "CloseButton", builder.hideInternetDailog);
        builder.loadingBar = back.loadingBar = LoadingBar(main);
        builder.confirmBox = Dialog(main, "ConfirmBox", null);
        Add<UIRectFitter>(builder.confirmBox);
        builder.msgTxt = Label(builder.confirmBox, "Message");
        // Yes and No get no listeners here.
        builder.yesBtn = Btn(builder.confirmBox, "YesButton", null);
        builder.noBtn = Btn(builder.confirmBox, "NoButton", null);

        back.canvasObj = main;
        // CongDialog and its Credits label are each held by both the back handler and RootHelper.
        back.congDialog = root.congDialog = Dialog(main, "CongDialog", null);
        Btn(back.congDialog, "OkButton", back.hideCongru);
        back.congDialogTxt = root.mmText = Label(back.congDialog, "Credits");
        // On a canvas of its own, so it shows over whichever canvas is up.
        back.serverTimeoutDailog = Dialog(Add<Canvas>(Ui("DialogCanvas", null)).gameObject, "ServerTimeoutDialog");
        // The update prompt closes with LaterButton, while the forced one below has no way to
        // close.
        back.appUpdater = Dialog(main, "AppUpdater", "LaterButton");
        Btn(back.appUpdater, "UpdateButton", root.updateApp);
        back.forceUpdateDialog = root.forceUpdateDailog = Dialog(main, "ForceUpdateDialog", null);
        Btn(back.forceUpdateDialog, "UpdateButton", root.updateApp);
        // The fake-app dialog offers only an exit button.
        back.fakeAppDialog = Dialog(main, "FakeAppDialog", null);
        Btn(back.fakeAppDialog, "ExitButton", back.CloseApp);
        root.ServerErrorDialog = Dialog(main, "ServerErrorDialog", null);
        Btn(root.ServerErrorDialog, "ExitButton", root.exitApp);
        back.testTxt = Label(main, "StatusText");
        back.notiCountText = root.nCountText = notiCount;

        // The panel starts inactive and is held by RootHelper as notifiPanel.
        GameObject panel = root.notifiPanel = Ui("NotificationPanel", main, false);
        NotificationPanel noti = Add<NotificationPanel>(panel, n =>
        {
            n.notiPanel = panel;
            n.rootHelper = root;
            n.backLayer = Add<Button>(Ui("BackLayer", panel));
            n.notificationContent = Ui("Content", panel);
            // NotFound and NoInternet start inactive; only the Fetching label is visible at first.
            n.notFound = Label(panel, "NotFound", "No notification found", false).gameObject;
            n.fetch = Label(panel, "Fetching");
            n.noInternet = Label(panel, "NoInternet", "No Internet Connection", false);
            n.nCountText = notiCount;
            n.normalFont = new Font("FontAwesome");
            n.brandFont = new Font("FontAwesomeBrands");
        });
        // The panel starts 600 units down from its anchor.
        panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -600);
        // The bell opens the panel first, then requests the notifications.
        Btn(top, "BellButton", () => { noti.openPanle(); noti.getNotiReq(); });

        // The list sits at BuildCanvas/Panel (3)/Panel (3)/Scroll View/Viewport/Content; names
        // with spaces work because Host rejoins target words with spaces.
        GameObject list = Ui("Scroll View", Ui("Panel (3)", Ui("Panel (3)", build)));
        Ui("Content", Ui("Viewport", list));
        // The picker reports each colour to setCharectorColor, and Host's colour command finds it
        // as the active ColorPicker.
        ColorPicker picker = builder.colorPicker = Add<ColorPicker>(Ui("ColorPicker", build));
        picker.preview = Add<Image>(Ui("Preview", picker.gameObject));
        picker.onValueChanged.AddListener(builder.setCharectorColor);
        string[] colourTypes = { "FaceColour", "TopClothColour", "ClothColour", "HairColour" };
        for (int i = 0; i < colourTypes.Length; i++)
        {
            // The copy gives each closure its own index: FaceColour 0, TopClothColour 1,
            // ClothColour 2, HairColour 3. Capturing i itself would give every button the loop's
            // final value, 4.
            int type = i;
            Btn(build, colourTypes[i], () => builder.setColorType(type));
        }
        // Voice ranges from 0.5 to 2 and scale from 0.5 to 1.5; each slider's listener gets its
        // new value.
        builder.voiceSlider = Add<Slider>(Ui("VoiceSlider", build), s => { s.minValue = 0.5f; s.maxValue = 2f; });
        builder.voiceSlider.onValueChanged.AddListener(builder.changeVoice);
        builder.scaleSlider = Add<Slider>(Ui("ScaleSlider", build), s => { s.minValue = 0.5f; s.maxValue = 1.5f; });
        builder.scaleSlider.onValueChanged.AddListener(builder.changeScale);
        // A second credits label on the build canvas, held as pointText2.
        money.pointText2 = Label(build, "Credits", "0");
        Btn(build, "SaveButton", builder.saveFinalData);
        Btn(build, "BackButton", builder.moveCameraToMain);
    }

    static void MainScence()
    {
        Cam(null, "Main Camera", true, new Vector3(0, 2, -10), "MainCamera");
        GameObject watermark = Obj("WaterMark", null);
        watermark.transform.position = new Vector3(3, -2, 0);
        Add<waterMark>(watermark);
        MoneySystem money = Add<MoneySystem>(Obj("MoneyHelper", null));
        // The watermark is handed to MoneySystem as an object, not a Text.
        money.waterMarkText = watermark;
        MicrophoneInput mic = AudioInput();
        GameObject canvas = Ui("StageCanvas", null);
        // This one Credits Text is also handed to the recorder and to shareTest below.
        Text credits = money.pointText = Label(canvas, "Credits", "0");
        Add<FPSCOUNTER>(Obj("FPS", canvas), f => f.text = Label(canvas, "FpsText"));
        PersonList(canvas);

        AreaController area = Add<AreaController>(Obj("AreaController", null), a =>
        {
            a.audioInputObject = mic.gameObject;
            a.MCharectors = Obj("MCharectors", null);
            a.moveSpeed = 8f;
            a.skyBox = Obj("SkyBox", null);
            Paint(a.skyBox, "Sky");
            a.TPersonCam = Obj("TPersonCam", null);
            a.TPersonCam.transform.position = new Vector3(0, 3, -12);
            for (int i = 0; i < 3; i++)
                Cam(a.TPersonCam, "ThirdPersonCam" + i, false, new Vector3(-4 + 4 * i, 0, 0));
            a.mainArea = Obj("MainArea", null);
            // Twelve inactive environments, each with eight marks at x -7 to 7 in steps of 2: i 0
            // gives -7 and i 7 gives 7. Each mark's MeshRenderer prints nothing.
            for (int e = 0; e < 12; e++)
            {
                GameObject env = Obj("Environment" + e, a.mainArea, false);
                GameObject marks = Obj("CharectorsPosition", env);
                for (int i = 0; i < 8; i++)
                {
                    GameObject mark = Obj("Position" + i, marks);
                    mark.transform.position = new Vector3(-7 + 2 * i, 0, 0);
                    Add<MeshRenderer>(mark);
                }
            }
            // The studio props go in Environment0, the first child of MainArea.
            GameObject studio = a.mainArea.transform.GetChild(0).gameObject;
            Add<IslandRotate>(Obj("Island", studio));
            GameObject tv = Obj("NewsTV", studio);
            Add<UnityEngine.Video.VideoPlayer>(tv);
            // The TV's renderer starts painted TvOff; the on and off materials are separate
            // instances.
            Add<NewsVideo>(tv, n => { n.rend = Paint(tv, "TvOff"); n.on = new Material("TvOn"); n.off = new Material("TvOff"); });
            GameObject anchor = Obj("NewsAnchor", studio);
            Add<Animator>(anchor);
            Add<AudioSource>(anchor);
            Add<PlayerCtr>(anchor);
            a.mood = Ui("Moods", canvas);
            foreach (string mood in new[] { "SmileButton", "NormalButton", "SadButton" })
                Btn(a.mood, mood, null);
            GameObject stick = Ui("Joystick", canvas);
            // The joystick sits at (200,200) with a 200x200 background; Host's joystick offsets
            // are measured from this position.
            stick.transform.position = new Vector3(200, 200, 0);
            a.joystick = Add<FixedJoystick>(stick, j =>
            {
                j.background = stick.GetComponent<RectTransform>();
                j.background.sizeDelta = new Vector2(200, 200);
                j.handle = Ui("Handle", stick).GetComponent<RectTransform>();
            });
        });
        Btn(canvas, "GestureButton", area.RandomAnimation);
        // The action camera's move at the start of the stage ends a second in; the scene then tells the controller.
        area.Invoke("onActionCamCompeleted", 1f);

        EveryplayTest recorder = Add<EveryplayTest>(Obj("Recorder", null));
        recorder.moneySystem = money;
        recorder.moneyHelperText = credits;
        // Each Icon label is a child of its button; the pause button's icon starts empty.
        recorder.recText = Label(Btn(canvas, "RecordButton", recorder.startRecordering).gameObject, "Icon", "\uF111");
        recorder.playPauseText = Label(Btn(canvas, "PauseButton", recorder.pauseRecordering).gameObject, "Icon");
        recorder.RecText = Label(canvas, "RecLabel", "REC");
        recorder.msgText = Label(canvas, "Timer");
        Btn(canvas, "HomeButton", recorder.unloadGotoMain);
        // The share dialog starts inactive, placed 1100 units up from its anchor.
        GameObject share = recorder.shareDialog = Ui("ShareDialog", canvas, false);
        share.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 1100);
        recorder.capIMage = Add<RawImage>(Ui("Thumbnail", share));
        // NeedCredit and ShareIcons are each shared by the recorder and MoneySystem, and both
        // start hidden.
        recorder.needCredit = money.needCredit = Ui("NeedCredit", share, false);
        Btn(recorder.needCredit, "RetrySaveButton", recorder.retryForSave);
        Btn(recorder.needCredit, "StoreButton", money.LoadStoreScence);
        recorder.shareIcons = money.shareIcons = Ui("ShareIcons", share, false);
        Btn(recorder.shareIcons, "ShareButton", () => recorder.shareVid("all"));
        Btn(recorder.shareIcons, "EditButton", recorder.editVideo);
        Btn(share, "PlayButton", recorder.playVideo);
        Btn(share, "CloseButton", recorder.hideDialog);
        // shareTest must be added before the next line, which reads it back to wire
        // BackToBuilderButton.
        Add<shareTest>(share, s => { s.moneySystem = money.gameObject; s.creditText = credits; });
        Btn(share, "BackToBuilderButton", share.GetComponent<shareTest>().gotoMain);
        // This dialog keeps the default OkButton and gains a Retry button.
        recorder.internetCheckDialog = Dialog(canvas, "InternetDialog");
        Btn(recorder.internetCheckDialog, "RetryButton", recorder.retryForSave);
        recorder.loadingBar = LoadingBar(canvas);
        InternetCheck check = Add<InternetCheck>(Obj("InternetCheck", null));
        // The no-internet dialog has no close button, only Check.
        check.internetCheckDialog = Dialog(canvas, "NoInternetDialog", null);
        Btn(check.internetCheckDialog, "CheckButton", check.checkClick);
    }

    static void StoreScence()
    {
        GameObject canvas = Ui("StoreCanvas", null);
        MyIAPManager store = Add<MyIAPManager>(Obj("Store", null));
        store.moneyText = Label(canvas, "StoreCredits", "0");
        // Each Price label sits inside its buy button, and the array order matches the product
        // indexes: 0 for Buy100, 1 for Buy500.
        store.priceTextList = new[] { Label(Btn(canvas, "Buy100", () => store.BuyProduct(0)).gameObject, "Price"), Label(Btn(canvas, "Buy500", () => store.BuyProduct(1)).gameObject, "Price") };
        // The remove-ads button starts inactive with no listener.
        store.removeAdsButton = Btn(canvas, "RemoveAdsButton", null, false);
        store.waterMarkText = Add<InputField>(Ui("WatermarkInput", canvas));
        store.waterMarkAddTextButton = Btn(canvas, "WatermarkButton", store.setWaterText);
        store.rootDialog = Dialog(canvas, "RootDialog");
        store.purchaseFailDialog = Dialog(canvas, "FailDialog", null);
        Btn(store.purchaseFailDialog, "OkButton", store.HideFailDialog);
        store.purcahseFailText = Label(store.purchaseFailDialog, "Reason");
        store.purchaseSuccessDialog = Dialog(canvas, "SuccessDialog", null);
        Btn(store.purchaseSuccessDialog, "OkButton", store.HideSuccessDialog);
        store.purcahseSuccessText = Label(store.purchaseSuccessDialog, "Credits");
        store.internetCheckDialog = Dialog(canvas, "InternetDialog", null);
        Btn(store.internetCheckDialog, "OkButton", store.hideInternetDiaog);
        // This dialog keeps the default OkButton beside its Check button.
        store.internetCheckDialog2 = Dialog(canvas, "NoInternetDialog");
        Btn(store.internetCheckDialog2, "CheckButton", store.checkInternet);
        store.loadingBar2 = LoadingBar(canvas);
        store.confirmBox = Dialog(canvas, "ConfirmBox", null);
        store.msgTxt = Label(store.confirmBox, "Message");
        store.yesBtn = Btn(store.confirmBox, "YesButton", null);
        store.noBtn = Btn(store.confirmBox, "NoButton", null);
        store.purchaseRetryDialog = Dialog(canvas, "RetryDialog");
        store.purchaseRetryButton = Btn(store.purchaseRetryDialog, "RetryButton", store.addCreditBackOnFail);
        // MonHelp sits on the store's own object; its free-credit button shows a rewarded ad
        // through the store, and AdLoading starts hidden.
        Add<MonHelp>(store.gameObject, m => { m.freeCreadit = Btn(canvas, "FreeCreditButton", store.showRewarded); m.loadingBar = Ui("AdLoading", canvas, false); });
        Btn(canvas, "CloseButton", store.unloadScence);
    }

    static void VideoPlayerScene()
    {
        GameObject canvas = Ui("GalleryCanvas", null);
        VideoPlayerScript gallery = Add<VideoPlayerScript>(Obj("Gallery", null));
        gallery.image = Add<RawImage>(Ui("Screen", canvas));
        // The screen overlay, play, delete, save and share buttons get no listeners here; only
        // Edit and Back are wired.
        gallery.videoHolderOverlayButton = Btn(canvas, "ScreenButton", null);
        gallery.videoHolder = Ui("Clips", canvas);
        gallery.playBtn = Btn(canvas, "PlayButton", null);
        gallery.playBtnText = Label(gallery.playBtn.gameObject, "Icon", "\uf144");
        // The empty-gallery message starts inactive.
        gallery.noVideoFound = Label(canvas, "NoVideoText", "No video found", false);
        gallery.controlls = Ui("Controls", canvas);
        gallery.deleteBtn = Btn(gallery.controlls, "DeleteButton", null);
        gallery.saveBtn = Btn(gallery.controlls, "SaveButton", null);
        gallery.shareBtn = Btn(gallery.controlls, "ShareButton", null);
        Btn(gallery.controlls, "EditButton", gallery.editVideo);
        Btn(canvas, "BackButton", gallery.backToHome);
    }
}
