/*
 * Asks the current Android activity, through Unity's Java bridge, to run its shareList method.
 */
using UnityEngine;

/// <summary>
/// 分享：通过安卓桥交给手机处理，同 APKInstall
/// </summary>
public class ShareScript : MonoBehaviour
{
    public void shareList()
    {
        AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("shareList");
    }
}
