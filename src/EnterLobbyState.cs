/*
 * Builds and animates the lobby screen, then drives the Photon connection that leads into the
 * Lobby state. Enter switches the music and instantiates the lobby panel. It fills the panel from
 * PlayerInfo.UserInfo, collapses the widgets to zero scale and tweens them back in: the bottom
 * buttons pop one after another, then the shop button wobbles on a loop. Update is polled each
 * frame. While disconnected it sets up custom authentication and connects, and once the client
 * reaches the master server it asks GameStateManager for the Lobby state itself, while its own
 * return value stays at Free as set by Enter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class EnterLobbyState:IGameState
{
    private GameStateType stateTo;
    UGUISpriteAnimation logoAnim;
    GameObject beginConnect;
    GameObject gameBeginBtn;
    GameObject gameCancelBtn;
    Transform lobbyInfoPanel;
    Transform nickName;
    Transform headImg;
    Transform fatigue;
    Transform integral;
    Transform equipImg;
    Transform liansheng;
	
	static DG.Tweening.TweenCallback lb;
	
    public EnterLobbyState()
    {

    }

    public void Enter()
    {        
        // Free is what Update hands back to the state machine; leaving this state goes through the
        // direct ChangeGameStateTo call in Update instead.
        this.SetStateTo(GameStateType.Free);
        // 播放点击按钮的声音
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.enterLobby, AudioManagerSingleton.AudioType.SFX, false, 1.0f);
        //播放大厅音乐
        AudioManagerSingleton.instance.StopSound(AudioManagerSingleton.AudioClipName.main_background);
        // The returned id is kept in MainScript so FightingState.Enter can stop this looping track
        // by id later.
        MainScript.mainBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.main_background, AudioManagerSingleton.AudioType.MUSIC, true, 1.0f);

        lobbyInfoPanel = GameMethod.creatMainPanel("Prefab/Lobby/LobbyInfoPanel").transform;
        // Sibling index 1 makes the panel the second child of its parent, so it draws above the
        // first child and beneath later siblings.
        lobbyInfoPanel.transform.SetSiblingIndex(1);
        nickName = lobbyInfoPanel.Find("headImg/nameBg/Text");
        nickName.GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;

        headImg = lobbyInfoPanel.Find("headImg");
        headImg.GetComponent<Image>().sprite = Resources.Load("UI/Main/Head/"+PlayerInfo.UserInfo.headImg, typeof(Sprite)) as Sprite;

        fatigue = lobbyInfoPanel.Find("fatigueBg/fatigue/Text");
        fatigue.GetComponent<Text>().text = PlayerInfo.UserInfo.square + string.Empty;

        integral = lobbyInfoPanel.Find("headImg/integral");
        integral.GetComponent<Text>().text = PlayerInfo.UserInfo.integral + string.Empty;

        equipImg = lobbyInfoPanel.Find("ImageEffect");
        equipImg.Find("Logo_Lobby").GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look", typeof(Sprite)) as Sprite;

        liansheng = lobbyInfoPanel.Find("liansheng");
        // Lights the stars xing_1 to xing_3 from liansheng: with liansheng 2, stars 1 and 2 get
        // full white and star 3 is greyed to 0.28. A value of 0 or less greys all three, and
        // anything above 3 lights all three.
        for (int i = 1; i <= 3; i++)
        {
            Transform x = liansheng.Find("xing_" + i);
            if (PlayerInfo.UserInfo.liansheng >= i)
            {
                x.GetComponent<Image>().color = new Color(1, 1, 1);
            }
            else
            {
                x.GetComponent<Image>().color = new Color(0.28f, 0.28f, 0.28f);
            }
        }

        // These widgets start at zero scale so the tweens below can grow them from nothing.
        headImg.localScale = Vector3.zero;
        lobbyInfoPanel.Find("Question").localScale = Vector3.zero;
        lobbyInfoPanel.Find("settings").localScale = Vector3.zero;
        equipImg.localScale = Vector3.zero;
        lobbyInfoPanel.Find("fatigueBg").localScale = Vector3.zero;
        liansheng.localScale = Vector3.zero;

        Transform beginConnect = lobbyInfoPanel.Find("beginConnect");
        beginConnect.localScale = Vector3.zero;
        // Only the connecting indicator is shown at first; the begin and cancel buttons are still
        // tweened to full size below but stay inactive until something else turns them on.
        beginConnect.gameObject.SetActive(true);

        Transform gameBeginBtn = lobbyInfoPanel.Find("beginBtn");
        gameBeginBtn.localScale = Vector3.zero;
        gameBeginBtn.gameObject.SetActive(false);

        Transform gameCancelBtn = lobbyInfoPanel.Find("cancelBtn");
        gameCancelBtn.localScale = Vector3.zero;
        gameCancelBtn.gameObject.SetActive(false);

        lobbyInfoPanel.Find("BtnPanel/RankBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/ShareBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/BagBtn").localScale = Vector3.zero;
        lobbyInfoPanel.Find("BtnPanel/ShopBtn").localScale = Vector3.zero;

        lobbyInfoPanel.Find("BtnPanel/ShopBtn").GetComponent<Image>().sprite = Resources.Load("UI/Main/Lobby/shop_close", typeof(Sprite)) as Sprite;


        //头像动画
        headImg.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("Question").DOScale(new Vector3(0.90f, 0.90f), 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("settings").DOScale(new Vector3(0.74f, 0.74f), 0.2f).SetEase(Ease.OutQuad);
        // Once the equipment image has grown, it bobs 20 units up and back every 2 seconds
        // forever; SetAutoKill(false) keeps that tween alive after each pass.
        equipImg.DOScale(new Vector3(1.0f, 1.0f), 0.2f).SetEase(Ease.OutQuad).OnComplete(()=> {
            //参数一：物体名称
            //参数二：物体y轴移动的位置
            //参数三：移动所用的时间
            equipImg.DOLocalMoveY(equipImg.localPosition.y + 20, 2).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);
        });
        lobbyInfoPanel.Find("fatigueBg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("beginConnect").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("beginBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        lobbyInfoPanel.Find("cancelBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        liansheng.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);


        //按钮一次弹出
        Sequence buttonMove = DOTween.Sequence();
        // Append chains the tweens end to end, so the rank, share, bag and shop buttons pop in one
        // after another at 0.2 seconds each, 0.8 seconds in total, before the shop wobble starts.
        buttonMove.Append(lobbyInfoPanel.Find("BtnPanel/RankBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).
            Append(lobbyInfoPanel.Find("BtnPanel/ShareBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).
            Append(lobbyInfoPanel.Find("BtnPanel/BagBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).
            Append(lobbyInfoPanel.Find("BtnPanel/ShopBtn").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad)).OnComplete(()=> {
                Sequence s = DOTween.Sequence();
                // The shop button is found again by its full path under GameMethod.CanvasMain, so
                // this relies on the panel sitting there under the name LobbyInfoPanel.
                GameObject gift_box = GameMethod.CanvasMain.Find("LobbyInfoPanel/BtnPanel/ShopBtn").gameObject;//获取到商店按钮的UI界面对象
                //doscal方法作用就是把Scale属性在一定时间内改变成某个值
                s.Append(gift_box.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).//x,正：向后 负：向前    y,正：向左 负：向右 （不用理）    z:正：逆时针 负：顺时针 （左右摆动）
                    Append(gift_box.transform.DORotate(new Vector3(0, 0, 0), 0.075f)).Append(gift_box.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).Append(gift_box.transform.DORotate(new Vector3(0, 0, 0), 0.075f)).Append(gift_box.transform.DORotate(new Vector3(0, 0, -20), 0.075f)).Append(gift_box.transform.DORotate(new Vector3(0, 0, 0), 0.075f))
                    .AppendInterval(0.05f)
                    .Append(gift_box.transform.DOScale(new Vector3(1f, 0.8f, 1f), 0.05f))
                    .Append(gift_box.transform.DOScale(new Vector3(1f, 1f, 1f), 0.05f))
                    .AppendInterval(10f);
                // One pass is six 0.075-second swings (0.45 s), a 0.05 s pause, a 0.05 s squash to
                // 0.8 height and a 0.05 s return, then a 10 s wait, so the shake recurs about
                // every 10.6 seconds without end.
                s.SetLoops(-1, LoopType.Restart);
            });
    }

    public void Exit()
    {

    }

    public void FixedUpdate(float fixedDeltaTime)
    {

    }

    public GameStateType GetStateType()
    {
        return GameStateType.EnterLobby;
    }

    public void SetStateTo(GameStateType gsType)
    {
        this.stateTo = gsType;
    }

    public GameStateType Update(float fDeltaTime)
    {
        // While disconnected, each frame prepares custom authentication carrying the user id and a
        // pin parameter, then connects with the game version string 1.0.0. With autoJoinLobby off,
        // the client does not join a lobby automatically after reaching the master server.
        if (PhotonNetwork.connectionState == ConnectionState.Disconnected)
        {
            PhotonNetwork.AuthValues = new AuthenticationValues() { UserId = PlayerInfo.UserInfo.userId.ToString() };
            // 使用自定义的信息进行用户认证, CustomAuthenticationType需要在后台进行绑定
            PhotonNetwork.autoJoinLobby = false;
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
            PhotonNetwork.AuthValues.AddAuthParameter("pin", PlayerInfo.UserInfo.pin + "");
            PhotonNetwork.ConnectUsingSettings("1.0.0");
            // The pin is also published as a custom property of the local player.
            ExitGames.Client.Photon.Hashtable set = new ExitGames.Client.Photon.Hashtable();
            set["pin"] = PlayerInfo.UserInfo.pin;
            PhotonNetwork.player.SetCustomProperties(set);
        }
        else if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster)
        {
            // Reaching the master server switches straight to the Lobby state through the manager,
            // which bypasses the Free value returned below.
            Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Lobby);
        }


        return stateTo;
    }
}
