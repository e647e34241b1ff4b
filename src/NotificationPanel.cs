/*
 * Runs a slide-in notification list. getNotiReq posts the device id through
 * BackPressHandler.doWebRequest, maps the JSON reply onto NotificationReply and spawns one notiBar
 * prefab per entry, with an icon based on its type. Tapping an entry re-checks the connection,
 * removes the bar, reports it with mapNotification, passes its type and url to RootHelper, and
 * recounts the remaining bars a second later. Closing tweens the panel down and deactivates it,
 * which makes OnDisable clear the spawned bars.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LitJson;

public class NotificationPanel : MonoBehaviour
{
    private RectTransform rectTransform;
    [SerializeField]
    public GameObject notiPanel,notFound;
    [SerializeField]
    public Button backLayer;
    [SerializeField]
    public GameObject notificationContent;
    [SerializeField]
    public Font normalFont, brandFont;
    public RootHelper rootHelper;
    public Text fetch, nCountText, noInternet;
    static Action<JsonData> fr;
    void Awake()
    {
        rectTransform = notiPanel.GetComponent<RectTransform>();
        backLayer.onClick.AddListener(() =>
        {
            closePanle();
        });
    }
    /// <summary>
    /// Shows "Fetching..." every time the panel is enabled. The label changes only when the
    /// connection check fails or when getNotiReq gets a reply.
    /// </summary>
    void OnEnable()
    {
        fetch.text = "Fetching...";
        fetch.gameObject.SetActive(true);
        StartCoroutine(BackPressHandler.checkInternetConnection(delegate (bool isConnected)
        {
            if (isConnected)
            {
            }
            else
            {
                fetch.text = "No Internet Connection";
                fetch.gameObject.SetActive(true);
            }
        }));
    }
    void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so the bars still count as children until
        // then.
        foreach (Transform child in notificationContent.transform)
        {
            Destroy(child.gameObject);
        }
        notFound.SetActive(false);
    }
    public void getNotiReq()
    {
        WWWForm form = new WWWForm();
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("type", "getNotification");
        StartCoroutine(BackPressHandler.doWebRequest(delegate (JsonData data)
        {
            // The fetch label is hidden for every reply, including a null one.
            fetch.gameObject.SetActive(false);
            if (data != null)
            {
                string status = data["status"].ToString();
                if (status == "success")
                {
                    // Goes back to JSON and maps it onto NotificationReply. The JSON keys must match
                    // the property and field names status, data, id, title, type, url and
                    // created_on.
                    NotificationReply reply = JsonMapper.ToObject<NotificationReply>(data.ToJson());
                    if (reply != null)
                    {
                        int count = reply.data.Count;
                        nCountText.text = string.Empty + count;
                        if (count > 0)
                        {
                            notFound.SetActive(false);
                            for (int i = 0; i < count; i++)
                            {
                                // The prefab is loaded from the Resources path "Prefabs/notiBar".
                                // It needs a Button component and children named "Text" and
                                // "Icon".
                                GameObject gameObj = (GameObject)Instantiate(Resources.Load("Prefabs/notiBar"));
                                gameObj.transform.SetParent(notificationContent.transform);
                                Button button = gameObj.GetComponent<Button>();
                                // A C# for loop shares one variable i across iterations. Without
                                // this copy, every listener would read i after the loop ends; with
                                // 3 entries, every tap would index 3 and go past the list.
                                int tempInt = i;
                                button.onClick.AddListener(() =>
                                {
                                    // The button is disabled while the check runs so repeated taps
                                    // don't start parallel checks, and it is re-enabled only if
                                    // the check fails.
                                    button.interactable = false;
                                    StartCoroutine(BackPressHandler.checkInternetConnection(delegate (bool isConnected)
                                    {
                                        if (isConnected)
                                        {
                                            noInternet.gameObject.SetActive(false);
                                            Destroy(gameObj);
                                            // The tap reads entries from the reply captured when
                                            // this bar was built, not from any later fetch.
                                            openAction(reply.data[tempInt].type, reply.data[tempInt].url, tempInt, reply.data[tempInt].id);
                                        }
                                        else
                                        {
                                            button.interactable = true;
                                            noInternet.gameObject.SetActive(true);
                                        }
                                    }));

                                });
                                Text title = gameObj.transform.Find("Text").GetComponent<Text>();
                                Text icon = gameObj.transform.Find("Icon").GetComponent<Text>();
                                title.text = reply.data[i].title;
                                // Types other than these four keep the prefab's default icon.
                                switch (reply.data[i].type)
                                {
                                    case "yt":
                                        icon.font = normalFont;
                                        icon.color = new Color32(234, 0, 0, 255);
                                        icon.text = "\uF167";
                                        break;
                                    case "app":
                                        icon.color = new Color32(30, 0, 255, 255);
                                        icon.font = brandFont;
                                        icon.text = "\uF358";
                                        break;
                                    case "bonus":
                                        icon.color = new Color32(4, 113, 0, 255);
                                        icon.font = brandFont;
                                        icon.text = "\uF3D1";
                                        break;
                                    case "normal":
                                        icon.color = new Color32(115, 115, 115, 255);
                                        icon.font = brandFont;
                                        icon.text = "\uF05A";
                                        break;
                                }
                            }
                        }
                        else
                        {
                            notFound.SetActive(true);
                        }
                    }
                    else
                    {
                        fetch.gameObject.SetActive(true);
                    }
                }
            }
        }, form));
    }
    /// <summary>
    /// Reports the notification as opened, forwards type and url to rootHelper when it is assigned,
    /// and schedules a recount.
    /// </summary>
    public void openAction(string type, string data, int tempId, string notiId)
    {
        mapNotification(SystemInfo.deviceUniqueIdentifier, notiId);
        if (rootHelper != null)
        {
            rootHelper.openAction(type, data);
        }
        // The one-second delay lets the bar destroyed in the tap handler leave the hierarchy
        // before childCount is read.
        Invoke("recountNotifications", 1f);
    }
    /// <summary>
    /// When no bars remain, the not-found panel is shown and the count reads 0.
    /// </summary>
    private void recountNotifications()
    {
        int count = notificationContent.transform.childCount;
        nCountText.text = string.Empty + count;
        if (count > 0)
        {
        }
        else
        {
            notFound.SetActive(true);
        }
    }
    /// <summary>
    /// Posts noti_id with type "MapNotification". A success reply is only logged and changes
    /// nothing in the UI.
    /// </summary>
    public void mapNotification(string deviceId, string nid)
    {
        WWWForm form = new WWWForm();
        form.AddField("device", SystemInfo.deviceUniqueIdentifier);
        form.AddField("noti_id", nid);
        form.AddField("type", "MapNotification");
        StartCoroutine(BackPressHandler.doWebRequest(delegate (JsonData data)
        {
            if (data != null)
            {
                string status = data["status"].ToString();
                if (status == "success")
                {
                    JsonData jsonData = data["data"];

                    Debug.Log("mapNotificationReqest=" + jsonData.ToString());
                }
            }
        }, form));
    }
    /// <summary>
    /// Slides the panel down to y -600 with easeInBack over 0.5 seconds. The matching Invoke delay
    /// deactivates it once the tween ends, which triggers OnDisable.
    /// </summary>
    public void closePanle()
    {
        iTween.ValueTo(rectTransform.gameObject, iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(0, -600), "time", 0.5f, "easeType", iTween.EaseType.easeInBack, "onupdatetarget", gameObject, "onupdate", "MoveGuiElement"));
        Invoke("hidePanel", 0.5f);
    }
    public void MoveGuiElement(Vector2 position)
    {
        rectTransform.anchoredPosition = position;
    }
    public void hidePanel()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// The panel is activated before the tween, which runs OnEnable, then it moves linearly to y
    /// 500 and the count text's scale loop is stopped.
    /// </summary>
    public void openPanle()
    {
        gameObject.SetActive(true);
        iTween.ValueTo(rectTransform.gameObject, iTween.Hash("from", rectTransform.anchoredPosition, "to", new Vector2(0, 500), "time", 0.5f, "easeType", iTween.EaseType.linear, "onupdatetarget", gameObject, "onupdate", "MoveGuiElement"));
        NotiAnimation.instance.stopAnim();
    }
    /// <summary>
    /// LitJson fills objects by matching key names to properties and fields, so these names must
    /// stay as they are.
    /// </summary>
    public class NotificationReply
    {
        public string status { get; set; }
        public List<Notification> data { get; set; }
    }
    [Serializable]
    public class Notification
    {
        public string id;
        public string title;
        public string type;
        public string url;
        public string created_on;
    }
}
