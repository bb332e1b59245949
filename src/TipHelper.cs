/*
 * Shows short-lived UI popups, each created from a prefab through GameMethod.creatMainPanel.
 * rewardTip shows "+ num" and plays the reward sound. msgTip shows the text, waits 1.5 seconds,
 * then spends 0.5 seconds sliding its image up 20 units while fading both image and text.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public static class TipHelper
{
    /** 奖励提示 */
    public static void rewardTip(int num)
    {
        GameObject rewardObj = GameMethod.creatMainPanel("Prefab/Common/rewardPanel");
        rewardObj.transform.Find("Text").GetComponent<Text>().text = "+ " + num;
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.reward_square, AudioManagerSingleton.AudioType.SFX);
    }

    /** 消息提示 */
    public static void msgTip(string msg)
    {
        GameObject tipPanel = GameMethod.creatMainPanel("Prefab/Common/TipPanel");
        tipPanel.transform.Find("Image/Text").GetComponent<Text>().text = msg;

        Sequence s = DOTween.Sequence();
        s.AppendInterval(1.5f);
        s.OnComplete(() =>
        {
            // The new Vector3 sets x and z to 0 and only raises y by 20.
            tipPanel.transform.Find("Image").DOLocalMove(new Vector3(0, tipPanel.transform.Find("Image").localPosition.y+20), 0.5f).SetEase(Ease.OutQuad);
            tipPanel.transform.Find("Image").GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.2f), 0.5f);
            tipPanel.transform.Find("Image/Text").GetComponent<Text>().DOColor(new Color(1, 1, 1, 0.2f), 0.5f)
            .OnComplete(() =>
            {
                // The panel is destroyed when the text fade ends; the move and image fade take the
                // same 0.5 seconds, so all three finish together.
                GameObject.Destroy(tipPanel);
            });
        });
    }
}
