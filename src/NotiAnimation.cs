/*
 * Keeps looping iTween animations for two UI texts. The settings glyph spins one full turn every 3
 * seconds with no end, and the notification count scales by 1.3 per one-second loop. Awake exposes
 * the instance statically so NotificationPanel can call stopAnim.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotiAnimation : MonoBehaviour {
    public static NotiAnimation instance;
    public Text notiCountText, settingBtn;
    // Use this for initialization
    void Awake()
    {
        instance = this;
    }
    public void startSettingAnimation()
    {
        iTween.RotateBy(settingBtn.gameObject, iTween.Hash("z", 1f, "time", 3f, "easetype", "linear", "looptype", iTween.LoopType.loop));
    }
    public void startAnim()
    {
        iTween.ScaleBy(notiCountText.gameObject, iTween.Hash("amount", new Vector3(1.3f, 1.3f, 1.3f), "time", 1f, "loopType", iTween.LoopType.loop));
    }
    public void stopAnim()
    {
        iTween.ScaleBy(notiCountText.gameObject, iTween.Hash("amount", new Vector3(1f, 1f, 1f), "time", 1f, "loopType", iTween.LoopType.none));
    }
}
