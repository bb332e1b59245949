/*
 * Refreshes the lobby info panel in two passes. refresh first fills the labels and images from the
 * cached PlayerInfo.UserInfo, then requests fresh user data from the server. getUserInfo redraws
 * the panel from that reply. The static fields cache the child components that refresh looks up,
 * so getUserInfo depends on refresh having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;
using LitJson;

public static class RefreshInfo {
    private static Transform lobbyInfoPanel;
    private static Text nickName;
    private static Text fatigue;
    private static Text integral;
    private static Image headImg;
    private static Image equipImg;
    private static Transform liansheng;
    public static void refresh() {
        // Find paths follow the panel's fixed hierarchy; a renamed child makes Find return null
        // and the GetComponent call throw.
        lobbyInfoPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel");
        nickName = lobbyInfoPanel.Find("headImg/nameBg/Text").GetComponent<Text>();
        fatigue = lobbyInfoPanel.Find("fatigueBg/fatigue/Text").GetComponent<Text>();
        integral = lobbyInfoPanel.Find("headImg/integral").GetComponent<Text>();
        headImg = lobbyInfoPanel.Find("headImg").GetComponent<Image>();
        equipImg = lobbyInfoPanel.Find("ImageEffect/Logo_Lobby").GetComponent<Image>();

        liansheng = lobbyInfoPanel.Find("liansheng");

        /** 填充基础玩家信息 */
        nickName.text = PlayerInfo.UserInfo.nickName;
        // PlayerInfo.UserInfo must already be set; sprites load from Resources by headImg and
        // skinCode, and "as Sprite" yields null when the asset is missing.
        headImg.sprite = Resources.Load("UI/Main/Head/" + PlayerInfo.UserInfo.headImg, typeof(Sprite)) as Sprite;
        equipImg.sprite = Resources.Load("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look", typeof(Sprite)) as Sprite;
        integral.text = PlayerInfo.UserInfo.integral + "";
        fatigue.text = PlayerInfo.UserInfo.square + "";

        Singleton<HttpHelper>.Instance.requestByUri("user/getUserInfo", getUserInfo);
    }

    public static void getUserInfo(HTTPRequest request, HTTPResponse response) {
        if (response != null)
        {
            UserInfo result = JsonMapper.ToObject<UserInfo>(response.DataAsText);
            // Saves the old square count before UserInfo is overwritten, so the gain can be shown;
            // for example, 5 before and 8 after shows a "+ 3" reward tip.
            int square = PlayerInfo.UserInfo.square;
            PlayerInfo.UserInfo = result;
            nickName.text = PlayerInfo.UserInfo.nickName;
            headImg.sprite = Resources.Load("UI/Main/Head/"+PlayerInfo.UserInfo.headImg, typeof(Sprite)) as Sprite;
            equipImg.sprite = Resources.Load("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode+"/look", typeof(Sprite)) as Sprite;
            integral.text = PlayerInfo.UserInfo.integral + "";
            // A positive gain opens the reward tip and leaves the fatigue label as it was; any
            // other change writes the new value to the label.
            if (PlayerInfo.UserInfo.square - square > 0 && square >= 0) {
                TipHelper.rewardTip(PlayerInfo.UserInfo.square - square);
            }else {
                fatigue.text = result.square + "";
            }
            // Lights stars xing_1 to xing_3 up to the liansheng value; with 2, stars 1 and 2 are
            // white and star 3 is grey, and any value of 3 or more lights all three.
            for (int i = 1; i <= 3; i++) {
                Transform item = liansheng.Find("xing_"+i);
                if (PlayerInfo.UserInfo.liansheng >= i)
                {
                    item.GetComponent<Image>().color = new Color(1, 1, 1);
                }
                else {
                    item.GetComponent<Image>().color = new Color(0.28f,0.28f,0.28f);
                }
            }
        }
    }
}
