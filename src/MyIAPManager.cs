/*
 * Sells two consumable credit packs through Unity IAP, applies the credits through a MoneySystem
 * found on the "MoneyHelper" object, and reports each order to a server. Start registers the
 * products and initializes purchasing. OnInitialized then stores the controller and fills the
 * price labels, so BuyProduct only works after that callback has run. ProcessPurchase validates
 * the receipt, asks MoneySystem to apply 100 or 500 credits, and then posts the order through
 * startReqOrder. If crediting failed, the amount is kept in failerMoney and the retry dialog lets
 * addCreditBackOnFail try again. Separately, setWaterText, the confirm box and startReqWatermark
 * send a watermark text to the server and charge 50 credits when it succeeds, saving the text so
 * Start can restore it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// Implements IStoreListener, so Unity IAP calls OnInitialized, OnInitializeFailed, ProcessPurchase
/// and OnPurchaseFailed on this component.
/// </summary>
public class MyIAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Null until OnInitialized runs, and buyProduct reads it, so purchases must not be started
    /// before initialization finishes.
    /// </summary>
    IStoreController controller;
    /// <summary>
    /// The most recent instance to run Awake; RootHelper.RootedDevice reaches this component
    /// through it to set phoneIsRoot.
    /// </summary>
    public static MyIAPManager instance;

    /// <summary>
    /// Entries 0 and 1 receive the localized prices of Products[0] and Products[1], so the array
    /// needs at least two labels.
    /// </summary>
    public Text[] priceTextList;
    public Button removeAdsButton;
    public Button waterMarkAddTextButton;

    public InputField waterMarkText;


    /// <summary>
    /// Order matters: BuyProduct takes an index into this array, and ProcessPurchase maps entry 0
    /// to 100 credits and entry 1 to 500.
    /// </summary>
    private string[] Products = new string[] { "com.cyrarex.makejokeofcreator.100credits", "com.cyrarex.makejokeofcreator.500credits" };

    /// <summary>
    /// Passed to CrossPlatformValidator as the app identifier that receipts must match.
    /// </summary>
    private string bundleIdentifile = "com.cyrarex.makejokeofcreator";


    public Text moneyText;


    /// <summary>
    /// Stays null when no "MoneyHelper" object exists at Start, and every crediting path and
    /// refreshMoney dereference it.
    /// </summary>
    private MoneySystem moneySys;


    public GameObject rootDialog;
    public GameObject purchaseFailDialog;
    public GameObject purchaseSuccessDialog;

    public Text purcahseFailText;
    public Text purcahseSuccessText;
    public bool isReward = false;
    public int isRewardPoint = 0;

    public bool needRewardVideo = false;


    /// <summary>
    /// Set to true by RootHelper.RootedDevice.
    /// </summary>
    public bool phoneIsRoot = false;

    public GameObject internetCheckDialog;
    public GameObject internetCheckDialog2;


    public GameObject loadingBar2;

    public GameObject confirmBox;
    public Button yesBtn;
    public Button noBtn;

    public Text msgTxt;

    private RectTransform rectTransform, rectTransformInput;


    public GameObject purchaseRetryDialog;
    public Button purchaseRetryButton;
    /// <summary>
    /// Credits still owed after a failed credit. startReqOrder or openPurchaseRetryDailog set it, a
    /// successful credit clears it, and addCreditBackOnFail retries only while it is above zero.
    /// </summary>
    public int failerMoney = 0;


    /// <summary>
    /// Runs before Start, so the confirm buttons already have listeners before any UI input
    /// arrives.
    /// </summary>
    void Awake()
    {
        instance = this;

        rectTransform = moneyText.GetComponent<RectTransform>();
        rectTransformInput = waterMarkText.GetComponent<RectTransform>();


        yesBtn.onClick.AddListener(delegate ()
        {
            confirmBox.SetActive(false);
            // The text is captured when Yes is pressed, before the connectivity check, so edits
            // made while waiting don't change what is sent.
            string wtext = waterMarkText.text;
            loadingBar2.SetActive(true);
            // The loading bar stays on when connected, and startReqWatermark hides it once its
            // request completes.
            StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
            {

                if (!isConnected)
                {
                    loadingBar2.SetActive(false);
                    internetCheckDialog.SetActive(true);
                }
                else
                {



              startReqWatermark(wtext);
                }
            }));
        });
        noBtn.onClick.AddListener(delegate ()
        {
            confirmBox.SetActive(false);
        });


    }

    void Start()
    {
        Debug.Log("MYIAPManager initialized:");
        // Both ids are consumables, so they can be bought repeatedly. Initialize answers later
        // through OnInitialized or OnInitializeFailed.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var item in Products)
        {
            builder.AddProduct(item, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);

        GameObject moneyHelper = GameObject.Find("MoneyHelper");

        if (moneyHelper != null)
        {
            moneySys = moneyHelper.GetComponent<MoneySystem>();
            refreshMoney();
        }

        // startReqWatermark writes 1 here after a successful charge, so the last paid watermark
        // text is restored into the input field.
        if (ZPlayerPrefs.GetInt("watermarktext") == 1)
        {
            waterMarkText.text = ZPlayerPrefs.GetString("watermarktextvalue");
        }


        // The startup connectivity check shows internetCheckDialog2 when offline, and
        // checkInternet can hide that dialog again.
        loadingBar2.SetActive(true);
        StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
        {

            if (isConnected)
            {
                loadingBar2.SetActive(false);
            }
            else
            {
                loadingBar2.SetActive(false);
                internetCheckDialog2.SetActive(true);
            }
        }));
    }

    /// <summary>
    /// The controller is kept for buyProduct. Prices come from store metadata in the store's local
    /// currency.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("initialized");
        this.controller = controller;
        Product productItem = controller.products.WithID(Products[0]);
        //iTunes uses the local currency of the store
        priceTextList[0].text = productItem.metadata.localizedPriceString;


        Product productItem2 = controller.products.WithID(Products[1]);
        //iTunes uses the local currency of the store
        priceTextList[1].text = productItem2.metadata.localizedPriceString;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log(error.ToString());
    }




    /// <summary>
    /// Called by Unity IAP for each completed store purchase. It returns Complete right away, so
    /// the store treats the purchase as consumed, and any later credit failure is handled through
    /// failerMoney and the retry dialog.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs arg)
    {
        Debug.Log("Purchase Success. now checking is valid:");
        bool validPurchase = true; // Presume valid for platforms with no R.V.


        // Prepare the validator with the secrets we prepared in the Editor
        // obfuscation window.
        var crossValidator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), bundleIdentifile);
        // Stays empty if validation throws; otherwise it holds a transactionID that startReqOrder
        // sends as the order id.
        string purchaseOrderId = string.Empty;


        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = crossValidator.Validate(arg.purchasedProduct.receipt);
            Debug.Log("Receipt is valid. Contents:");
            // When a receipt contains several products, only the last transactionID in the result
            // survives the loop.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                purchaseOrderId = productReceipt.transactionID;

            }


        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // A product id matching neither entry credits nothing, yet the purchase is still
        // completed.
        if (validPurchase)
        {
            // Unlock the appropriate content here.
            if (string.Equals(arg.purchasedProduct.definition.id, Products[0], StringComparison.Ordinal))
            {

                loadingBar2.SetActive(true);
                // The callback runs later. Only on success does it refresh the balance and show
                // the dialog, but the order is reported either way. For example, with isSuccess
                // false, startReqOrder receives "100" and sets failerMoney to 100.
                moneySys.AddOrRemoveMoney((isSuccess) =>
                {
                    loadingBar2.SetActive(false);
                    if (isSuccess)
                    {
                        refreshMoney();
                        purchaseSuccessDialog.SetActive(true);
                        purcahseSuccessText.text = 100 + " credits";
                    }
                    purchaseOrder(purchaseOrderId, arg.purchasedProduct.metadata.localizedPrice.ToString(), 100 + "", arg.purchasedProduct.metadata.isoCurrencyCode, isSuccess);
                }, 100, 1);
            }
            else if (string.Equals(arg.purchasedProduct.definition.id, Products[1], StringComparison.Ordinal))
            {

                loadingBar2.SetActive(true);
                // Same flow with 500 credits. This callback doesn't hide the loading bar itself;
                // startReqOrder hides it when the server reply arrives.
                moneySys.AddOrRemoveMoney((isSuccess) =>
                {

                    if (isSuccess)
                    {
                        refreshMoney();
                        purchaseSuccessDialog.SetActive(true);
                        purcahseSuccessText.text = 500 + " credits";
                    }
                    purchaseOrder(purchaseOrderId, arg.purchasedProduct.metadata.localizedPrice.ToString(), 500 + "", arg.purchasedProduct.metadata.isoCurrencyCode, isSuccess);

                }, 500, 1);
            }

        }
        else
        {
            //Invalid transaction

            rootDialog.SetActive(true);

        }
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Shows the failure reason's enum name to the user in the fail dialog.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        Debug.Log(i.transactionID + " " + p.ToString());
        purchaseFailDialog.SetActive(true);
        purcahseFailText.text = p.ToString();
    }

    /// <summary>
    /// pId must be 0 or 1; any other value throws IndexOutOfRangeException on the array access.
    /// </summary>
    public void BuyProduct(int pId)
    {
        string productId = Products[pId];
        buyProduct(productId);
    }


    void buyProduct(string productId)
    {
        Product product = controller.products.WithID(productId);
        // An unknown id or an unavailable product is only logged, and no purchase flow starts.
        if (product != null && product.availableToPurchase)
        {
            Debug.Log("product buying...");
            controller.InitiatePurchase(product);
        }
        else
        {
            Debug.Log("not available for purchasing.");
        }
    }


    public void purchaseOrder(string orderId, string amount, string credits, string currency, bool isSuccess)
    {
        //send to server
        startReqOrder(orderId, amount, credits, currency, isSuccess);


    }

    /// <summary>
    /// Posts the order to the server. Whatever the reply, even a null one, the callback hides the
    /// loading bar, and when crediting had failed it stores the amount and opens the retry dialog.
    /// </summary>
    public void startReqOrder(string orderId, string amount, string credits, string currency, bool isCreditedSuccess)
    {
        Debug.Log("Purchase with credited = " + isCreditedSuccess);

        // A successful credit clears any amount still owed from an earlier failure.
        if (isCreditedSuccess)
        {
            failerMoney = 0;
        }


        WWWForm form = new WWWForm();
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("orderid", orderId);
        form.AddField("amount", amount);
        form.AddField("credits", credits);
        form.AddField("currency", currency);
        form.AddField("type", "SetPurshase");

        StartCoroutine(BackPressHandler.doWebRequest(data =>
                {
                    if (data != null)
                    {
                        string status = data["status"].ToString();
                        if (status == "success")
                        {
                            JsonData jsonData = data["data"];
                            Debug.Log("purchaseReqest=" + jsonData.ToString());
                        }
                    }

                    loadingBar2.SetActive(false);
                    if (!isCreditedSuccess)
                    {
                        // credits is always "100" or "500" from ProcessPurchase, so the parse
                        // succeeds; for example, "500" gives failerMoney = 500.
                        failerMoney = int.Parse(credits);
                        purchaseRetryDialog.SetActive(true);
                    }
                }, form));



    }


    /// <summary>
    /// Lets other code queue an owed amount for retry without going through a purchase.
    /// </summary>
    public void openPurchaseRetryDailog(int mPoint)
    {
        failerMoney = mPoint;
        purchaseRetryDialog.SetActive(true);
    }

    /// <summary>
    /// Closes the dialog, then retries only when failerMoney is positive and the device is online.
    /// A failed credit or a missing connection reopens the dialog so the user can try again.
    /// </summary>
    public void addCreditBackOnFail()
    {
        purchaseRetryDialog.SetActive(false);

        if (failerMoney > 0)
        {
            loadingBar2.SetActive(true);
            StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
            {
                if (isConnected)
                {
                    moneySys.AddOrRemoveMoney((isSuccess) =>
                      {
                          loadingBar2.SetActive(false);
                          if (isSuccess)
                          {
                              refreshMoney();

                              purchaseSuccessDialog.SetActive(true);
                              // The text is built before failerMoney is reset, so it shows the
                              // amount just credited, such as "500 credits".
                              purcahseSuccessText.text = failerMoney + " credits";
                              failerMoney = 0;
                          }
                          else
                          {
                              purchaseRetryDialog.SetActive(true);
                          }
                      }, failerMoney, 1);
                }
                else
                {
                    purchaseRetryDialog.SetActive(true);
                    loadingBar2.SetActive(false);
                }
            }));




        }

    }


    public void HideSuccessDialog()
    {
        purchaseSuccessDialog.SetActive(false);
    }

    public void HideFailDialog()
    {
        purchaseFailDialog.SetActive(false);
    }


    /// <summary>
    /// Unloads the store scene and asks MoneySystem to refresh, so the calling scene sees the
    /// updated balance.
    /// </summary>
    public void unloadScence()
    {
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("StoreScence");
        moneySys.refreshMOney();

    }


    void OnDestroy()
    {
        Debug.Log("destory");

    }

    void OnDisable()
    {
        Debug.Log("disable");

    }



    /// <summary>
    /// Empty input shakes the input field. A stored "creadit" balance of at least 50 opens the
    /// confirm box; for example, 49 shakes the money label instead. The charge itself happens only
    /// after Yes leads to startReqWatermark.
    /// </summary>
    public void setWaterText()
    {
        string inputStr = waterMarkText.text.ToString();
        if (!inputStr.Equals(string.Empty))
        {
            int cr = ZPlayerPrefs.GetInt("creadit");
            if (cr >= 50)
            {
                confirmBox.SetActive(true);
                msgTxt.text = "<color=#ff0000>-" + 50 + "</color> credits are you sure?";
            }
            else
            {
                if (rectTransform != null)
                {
                    // Shakes the label 40 units along x for half a second to signal too few
                    // credits.
                    iTween.ShakePosition(rectTransform.gameObject, iTween.Hash("x", 40f, "easeType", iTween.EaseType.linear, "time", 0.5f));
                }
            }
        }
        else
        {
            if (rectTransformInput != null)
            {
                iTween.ShakePosition(rectTransformInput.gameObject, iTween.Hash("x", 40f, "easeType", iTween.EaseType.linear, "time", 0.5f));
            }

            Debug.Log("NO TExt");
        }
    }


    public void hideInternetDiaog()
    {
        internetCheckDialog.SetActive(false);
    }

    /// <summary>
    /// Shows or hides the second internet dialog to match current connectivity, without touching
    /// the loading bar.
    /// </summary>
    public void checkInternet()
    {
        StartCoroutine(BackPressHandler.checkInternetConnection((isConnected) =>
        {
            if (!isConnected)
            {
                internetCheckDialog2.SetActive(true);
            }
            else
            {
                internetCheckDialog2.SetActive(false);
            }
        }));


    }

    /// <summary>
    /// The server is updated first. Only a reply whose status is "success" leads to the 50-credit
    /// call, and only a successful call saves the text. Every other outcome hides the loading bar
    /// without charging or saving.
    /// </summary>
    public void startReqWatermark(string watermark)
    {
        WWWForm form = new WWWForm();
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("watermark", watermark);
        form.AddField("type", "SetWatermark");

        StartCoroutine(BackPressHandler.doWebRequest(data =>
                {
                    if (data != null)
                    {
                        string status = data["status"].ToString();
                        if (status == "success")
                        {
                            moneySys.AddOrRemoveMoney((isSuccess) =>
                             {
                                 loadingBar2.SetActive(false);
                                 if (isSuccess)
                                 {
                                     refreshMoney();

                                     ZPlayerPrefs.SetInt("watermarktext", 1);
                                     ZPlayerPrefs.SetString("watermarktextvalue", watermark);
                                 }
                             }, 50, 0);
                        }
                        else
                        {

                            loadingBar2.SetActive(false);

                        }
                    }
                    else
                    {
                        loadingBar2.SetActive(false);
                    }

                }, form));



    }



    /// <summary>
    /// Requires moneySys, so it must not run when "MoneyHelper" was missing at Start.
    /// </summary>
    public void refreshMoney()
    {
        moneyText.text = "" + moneySys.getMoney();
    }


    /// <summary>
    /// Delegates the rewarded flow entirely to MoneySystem.
    /// </summary>
    public void showRewarded()
    {
        moneySys.ShowReward();
    }



}
