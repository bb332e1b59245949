/*
 * Runs the lobby screen as one game state. Enter finds the lobby panel's widgets under the main
 * canvas and wires click handlers for matchmaking, settings, stamina, avatar, name, bag, tutorial
 * and share. Update returns stateTo, and it jumps to EnterLobby when the Photon connection drops.
 * Most popups sit above a single shared Mask object, and DeleteOtherUI destroys them by name and
 * clears the popup flags that DeleteMask checks. Server callbacks for avatar, name, skin purchase
 * and skin selection write to PlayerInfo first and then refresh the visible widgets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using ExitGames.Client.Photon;
using LitJson;
using BestHTTP;
using UnityEngine.Advertisements;

public class LobbyState : IGameState
{  
	/// <summary>
	/// Value returned by Update every call. Enter resets it to Free and only the logout handler
	/// sets it to Login, which is how this state asks for a transition.
	/// </summary>
	private GameStateType stateTo;

    private Transform lobbyInfoPanel;
	private Text integral;
	private Text nickName;
	private Text fatigue;
	private GameObject beginConnect;
	private GameObject gameBeginBtn;
	private GameObject gameCancelBtn;
	private GameObject shopBtn;
	private GameObject bagBtn;
	private Image headImg;

    private GameObject beginEffect;

	private ScrollRect bagScrollRect;

    //标识那种弹出框弹出中
    private bool getFatigue_flag;
    private bool settings_flag;
    private bool shop_flag;
    private bool bag_flag;
    private Sequence sequence;

    //当前匹配状态
    private bool matchBeginStatus;

	/// <summary>
	/// Must run before Update or any handler, because every widget field is filled here from fixed
	/// child paths under LobbyInfoPanel. A renamed child makes Find return null, and the chained
	/// GetComponent call then throws.
	/// </summary>
	public void Enter()
	{
        // Clears any Login request left in stateTo, so Update does not immediately leave the
        // lobby.
        SetStateTo(GameStateType.Free);

        matchBeginStatus = false;
        lobbyInfoPanel = GameMethod.CanvasMain.Find("LobbyInfoPanel");

        nickName = lobbyInfoPanel.transform.Find("headImg/nameBg/Text").GetComponent<Text>();
        fatigue = lobbyInfoPanel.transform.Find("fatigueBg/fatigue/Text").GetComponent<Text>();
        integral = lobbyInfoPanel.transform.Find("headImg/integral").GetComponent<Text>();
        headImg = lobbyInfoPanel.transform.Find("headImg").GetComponent<Image>();
      
       
		EventTriggerListener.Get(lobbyInfoPanel.transform.Find("settings").gameObject).onClick = settingsOpen;
        EventTriggerListener.Get(lobbyInfoPanel.transform.Find("fatigueBg/fatigue/Button").gameObject).onClick = fatiguePanelShow;
		EventTriggerListener.Get(lobbyInfoPanel.transform.Find("BtnPanel/ShareBtn").gameObject).onClick = shareShow;
		EventTriggerListener.Get(lobbyInfoPanel.transform.Find("headImg/headBg").gameObject).onClick = headOpen;
		EventTriggerListener.Get(lobbyInfoPanel.transform.Find("headImg/nameBg").gameObject).onClick = nameOpen;
		EventTriggerListener.Get(lobbyInfoPanel.transform.Find("Question").gameObject).onClick = tutorialsShow;

		beginConnect = GameMethod.CanvasMain.Find ("LobbyInfoPanel/beginConnect").gameObject;
		beginConnect.SetActive (false);

		gameBeginBtn = GameMethod.CanvasMain.Find ("LobbyInfoPanel/beginBtn").gameObject;
		gameBeginBtn.SetActive (true);
		beginEffect = gameBeginBtn.transform.Find ("effect").gameObject;
		// The listener sits on the match child rather than beginBtn itself, so matchBegin receives
		// and animates that child.
		EventTriggerListener.Get (gameBeginBtn.transform.Find ("match").gameObject).onClick = matchBegin;

		gameCancelBtn = GameMethod.CanvasMain.Find ("LobbyInfoPanel/cancelBtn").gameObject;
		gameCancelBtn.SetActive (false);
		EventTriggerListener.Get (gameCancelBtn.transform.Find ("cancelBtn").gameObject).onClick = matchCancel;
		
		shopBtn = GameMethod.CanvasMain.Find ("LobbyInfoPanel/BtnPanel/ShopBtn").gameObject;
		EventTriggerListener.Get (shopBtn).onClick = null;

		bagBtn = GameMethod.CanvasMain.Find ("LobbyInfoPanel/BtnPanel/BagBtn").gameObject;
		EventTriggerListener.Get (bagBtn).onClick = bagOpen;

        RefreshInfo.refresh();
       
	}

	public void Exit()
	{
        // Destroys the lobby panel, then the six named popups and the mask if present. NamePanel,
        // TutorialsPanel, ContactPanel and ConfirmPanel are not in that list.
        Object.Destroy(lobbyInfoPanel.gameObject);
        DeleteOtherUI();
	}
	
	public void FixedUpdate(float fixedDeltaTime)
	{

	}
	
	public GameStateType GetStateType()
	{	
		return GameStateType.Lobby;
	}
	
	public void SetStateTo(GameStateType gsType)
	{
		stateTo = gsType;
	}
	
	public GameStateType Update(float fDeltaTime)
	{

		// A dropped connection switches state through the manager directly instead of through
		// stateTo.
		if (!PhotonNetwork.connected) {
			Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
		}
        
        // Restores the start button once the client is on the master server with no match pending,
        // for example after matchCancel leaves the room. matchCancel never swaps the buttons
        // itself, so this is where they swap back. The active check keeps this from toggling
        // widgets every frame.
        if (PhotonNetwork.connectionStateDetailed == ClientState.ConnectedToMaster && !matchBeginStatus && !gameBeginBtn.GetActive()) {
			gameBeginBtn.SetActive(true);
			gameCancelBtn.SetActive(false);
		}


		return stateTo;
	}

    /// <summary>
    /// Creates at most one Mask: if one already exists under CanvasMain, nothing is added. Clicking
    /// the mask closes every popup DeleteOtherUI knows about, as well as the mask itself.
    /// </summary>
    private void SetMask() {
        if (GameMethod.CanvasMain.Find("Mask") == null) {
            GameObject Mask = GameMethod.creatMainPanel("Prefab/Common/Mask");
            // A fixed sibling index keeps the mask below popups, which are added afterwards with
            // SetAsLastSibling and so draw above it and take clicks first.
            Mask.transform.SetSiblingIndex(3);
            Mask.transform.GetComponent<Button>().onClick.AddListener(delegate()
            {
                DeleteOtherUI();
                Object.Destroy(Mask);
            });
        }
    }

    /// <summary>
    /// Each popup is found by exact child name directly under CanvasMain, and only that first match
    /// is destroyed. Object.Destroy is deferred to the end of the frame, so the objects can still
    /// be found until then.
    /// </summary>
    public void DeleteOtherUI() {
        if (GameMethod.CanvasMain.Find("SettingsPanel") != null) {
            Object.Destroy(GameMethod.CanvasMain.Find("SettingsPanel").gameObject);
        }
        if (GameMethod.CanvasMain.Find("GetFatiguePanel") != null)
        {
            Object.Destroy(GameMethod.CanvasMain.Find("GetFatiguePanel").gameObject);
        }
        if (GameMethod.CanvasMain.Find("BagPanel") != null)
        {
            Object.Destroy(GameMethod.CanvasMain.Find("BagPanel").gameObject);
        }
        if (GameMethod.CanvasMain.Find("Mask") != null)
        {
            Object.Destroy(GameMethod.CanvasMain.Find("Mask").gameObject);
        }
        if (GameMethod.CanvasMain.Find("ShopPanel") != null)
        {
            Object.Destroy(GameMethod.CanvasMain.Find("ShopPanel").gameObject);
        }
        if (GameMethod.CanvasMain.Find("HeadPanel") != null)
        {
            Object.Destroy(GameMethod.CanvasMain.Find("HeadPanel").gameObject);
        }

        // Flags are cleared even for panels that were not found, so DeleteMask afterwards treats
        // every popup as closed.
        getFatigue_flag = false;
        settings_flag = false;
        shop_flag = false;
        bag_flag = false;
    }

    /// <summary>
    /// The header texts are not bound to PlayerInfo, so callers must change PlayerInfo first and
    /// then call this. The fatigue text shows square.
    /// </summary>
    private void RefreshUserInfo() {
        integral.text = PlayerInfo.UserInfo.integral + "";
        nickName.text = PlayerInfo.UserInfo.nickName;
        fatigue.text = PlayerInfo.UserInfo.square + "";
    }

    public void matchBegin(GameObject go) {
		tapAudio();

        //挑选匹配房间
		ExitGames.Client.Photon.Hashtable expectedProperties = new ExitGames.Client.Photon.Hashtable ();
        expectedProperties.Add("roomLevel", PlayerInfo.UserInfo.danGrading);
        // Only rooms whose roomLevel equals the player's danGrading are joined, so matches are
        // limited to the same rank. A room holds at most 2 players.
        PhotonNetwork.JoinRandomRoom(expectedProperties, 2);

        // From() starts the button at 1.08 scale and brings it back to its own scale over 0.1 s.
        // The glow fade and a second tap sound run only after that, so one click plays two taps
        // about 0.1 s apart.
        go.transform.DOScale(new Vector3(1.08f, 1.08f), 0.1f).SetEase(Ease.OutElastic).From().OnComplete(() => {
            //开始按钮特效
            beginEffect.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.8f).SetEase(Ease.OutQuad).OnComplete(() =>
            {
                // After the 0.8 s fade to transparent, the effect is hidden and its alpha reset to
                // 1, so it is fully visible if shown again.
                beginEffect.SetActive(false);
                beginEffect.GetComponent<Image>().color = new Color(1, 1, 1, 1);
            });

            tapAudio();
        });

        // These run at once rather than after the join result, so the cancel button shows while
        // JoinRandomRoom is still pending.
        matchBeginStatus = true;
        gameBeginBtn.SetActive(false);
        gameCancelBtn.SetActive(true);
	}

	/// <summary>
	/// Leaving the room is skipped once the current state is Fighting, so a late cancel cannot pull
	/// the player out of a started game.
	/// </summary>
	public void matchCancel(GameObject go) {
		tapAudio();

		GameStateType curStateType = Singleton<GameStateManager>.Instance.GetCurState ().GetStateType ();
		if (curStateType != GameStateType.Fighting) {
			PhotonNetwork.LeaveRoom ();
			matchBeginStatus = false;
		}
	}
    
    // 体力更新回调
    public void fatigueUpdateResponse(HTTPRequest request, HTTPResponse response){
        // Without a response nothing changes. A parsed reply whose result is false sets the
        // stamina count to 0 rather than keeping the old value.
        if (response != null) {
            FatigueUpdateResult result = JsonMapper.ToObject<FatigueUpdateResult>(response.DataAsText);
            if (result.result)
            {
                PlayerInfo.UserInfo.square = result.fatigueNum;
                RefreshUserInfo();
            }
            else {
                PlayerInfo.UserInfo.square = 0;
                RefreshUserInfo();
            }
        }
    }

	// 账号界面
	public void headOpen(GameObject go){
		// Opens the avatar picker above the mask and tweens it to full scale over 0.2 s.
		SetMask ();
		tapAudio();
		GameObject headPanel = GameMethod.creatMainPanel ("Prefab/Head/HeadPanel", new Vector3 (0, 0, -100), Vector3.zero);
		headPanel.transform.DOScale (new Vector3 (1f, 1f), 0.2f).SetEase (Ease.OutQuad);
		headPanel.transform.SetAsLastSibling ();

		// Grid children are named by avatar id, so the child whose name equals headImg as text
		// gets its Choose mark; headImg 3 marks the child named 3.
		for (int i = 0; i < headPanel.transform.Find ("Bg/Grid").childCount; i++) {
            
            Transform item = headPanel.transform.Find("Bg/Grid").GetChild(i);
            string itemName = item.name;
            if (itemName.Equals(PlayerInfo.UserInfo.headImg + "")) {
                item.Find("Choose").gameObject.SetActive(true);
            }
			EventTriggerListener.Get(item.gameObject).onClick = (GameObject g) => {
				tapAudio();
                // Clicking the avatar already in use does nothing.
                if (itemName.Equals(PlayerInfo.UserInfo.headImg + "")) {
                    return;
                }
                // The old mark is cleared and the picker is closed by DeleteOtherUI right after
                // the request is sent, without waiting for the reply. So the outcome only shows on
                // the lobby head image.
                headPanel.transform.Find("Bg/Grid/"+PlayerInfo.UserInfo.headImg+"/Choose").gameObject.SetActive(false);
				Singleton<HttpHelper>.Instance.changHead(itemName, delegate(HTTPRequest request, HTTPResponse response)
                {
                    // Success is the body text 1 after trimming; only then are PlayerInfo and the
                    // lobby head sprite updated. Any other reply leaves both as they were.
                    if (response != null && "1".Equals(response.DataAsText.Trim()))
                    {
                        // int.Parse needs every grid child name to be a whole number, or this
                        // callback throws.
                        PlayerInfo.UserInfo.headImg = int.Parse(itemName);
                        headImg.sprite = Resources.Load("UI/Main/Head/" + itemName, typeof(Sprite)) as Sprite;
                    }
                });
				DeleteOtherUI();
			};
		}

	}

	// 名字界面
	public void nameOpen(GameObject go)
	{
        // This popup uses its own Mask child rather than the shared one, sets no flag and is not
        // among the panels DeleteOtherUI removes.
        GameObject obj = GameMethod.creatMainPanel("Prefab/Name/NamePanel");
	    obj.transform.Find("nameInput").localScale = Vector3.zero;
        obj.transform.Find("confirm").localScale = Vector3.zero;
        obj.transform.Find("nameInput").DOScale(new Vector3(1, 1), 0.2f).SetEase(Ease.OutQuad);
        obj.transform.Find("confirm").DOScale(new Vector3(1, 1), 0.2f).SetEase(Ease.OutQuad);
        obj.transform.SetAsLastSibling();
        //load Player.name
        obj.transform.Find("nameInput/Placeholder").GetComponent<Text>().text = PlayerInfo.UserInfo.nickName;
	    EventTriggerListener.Get(obj.transform.Find("Mask").gameObject).onClick = (GameObject mask) =>
	    {
            Object.Destroy(obj);
	    };
        EventTriggerListener.Get(obj.transform.Find("confirm").gameObject).onClick = (GameObject btn) =>
	    {
	        tapAudio();
            string nickName = obj.transform.Find("nameInput").GetComponent<InputField>().text;
	        // An empty or all-whitespace entry just closes the panel without sending a request.
	        if (nickName == null || string.Empty.Equals(nickName.Trim()))
	        {
                Object.Destroy(obj);
	            return;
	        }
	        Singleton<HttpHelper>.Instance.nickName(nickName, delegate(HTTPRequest request, HTTPResponse response)
	        {
	            if (response != null)
	            {
                    NickNameResult result = JsonMapper.ToObject<NickNameResult>(response.DataAsText);
	                // On success the name returned by the server, not the typed text, is stored
	                // and the panel closes. On failure the panel stays open. The server message is
	                // shown in both cases.
	                if (result.result)
	                {
                        PlayerInfo.UserInfo.nickName = result.nickName;
                        RefreshUserInfo();

                        Object.Destroy(obj);
	                }
	                TipHelper.msgTip(result.msg);
	            }
	        });
	    };

	}

	// 店铺界面
	public void shopOpen(GameObject go){
        // Called with the shop button, or with null from the stamina panel. With a button, the
        // shop is built only when the 0.13 s bounce ends, so shop_flag stays false until then.
        SetMask();
		tapAudio();
        if (go != null)
        {
            go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From().OnComplete(() =>
            {
                GameObject shopPanel = GameMethod.creatMainPanel("Prefab/Shop/ShopPanel", new Vector3(0, 0, -100), Vector3.zero);
                shopPanel.transform.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
                shopPanel.transform.SetAsLastSibling();
                
                shop_flag = true;
            });
        }
        else {
            GameObject shopPanel = GameMethod.creatMainPanel("Prefab/Shop/ShopPanel");
            shopPanel.transform.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
            shopPanel.transform.SetAsLastSibling();
            shop_flag = true;
        }
	}
    
    // 背包界面
	public void bagOpen(GameObject go){
		go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.13f).SetEase(Ease.OutElastic).From ();
		SetMask();
		tapAudio();
         
        GameObject obj = GameMethod.creatMainPanel("Prefab/Bag/BagPanel", new Vector3(0, 0, -100), Vector3.zero);
        obj.transform.SetAsLastSibling();
        obj.transform.DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutQuad);
        bag_flag = true;
        
		bagScrollRect = obj.transform.Find("Image").GetComponent<ScrollRect> ();
        // Scrolling is enabled only for more than four items: five items turn it on, four leave it
        // off.
        if (PlayerInfo.UserBagList.Count > 4)
        {
            bagScrollRect.enabled = true;
        }
        else {
            bagScrollRect.enabled = false;
        }

        // The prefab's single template cell is reused for the first item and cloned under Grid for
        // the rest. With an empty bag, the template keeps its prefab look.
        Transform grid_item = obj.transform.Find("Image/Grid/Image");
        for (int i = 0; i < PlayerInfo.UserBagList.Count; i++) {

            UserBag itemBag = PlayerInfo.UserBagList[i];
            Transform trans_item = null;
            if (i == 0)
            {
                trans_item = grid_item;
            }
            else {
                trans_item = Object.Instantiate(grid_item,obj.transform.Find("Image/Grid"));
            }
           
            // The cell is named after goodCode, which setTakeSkin later parses back with int.Parse
            // to identify the clicked skin. Each goodCode has its own Resources folder holding the
            // bg, look and title sprites.
            trans_item.name = itemBag.goodCode + "";
            trans_item.GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/" + itemBag.goodCode + "/bg", typeof(Sprite)) as Sprite;
            trans_item.Find("look").GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/" + itemBag.goodCode + "/look", typeof(Sprite)) as Sprite;
            trans_item.Find("Title").GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/" + itemBag.goodCode + "/title", typeof(Sprite)) as Sprite;
            //头像动画
            trans_item.Find("look").DOLocalMove(new Vector3(0, 15), 3).SetAutoKill(false).SetLoops(-1, LoopType.Yoyo);

            //未解锁
            if (!itemBag.has) {
                Image buyImg = trans_item.Find("lock").GetComponent<Image>();
                buyImg.gameObject.SetActive(true);
                Image discountImg = trans_item.Find("discount").GetComponent<Image>();
                Image discountBuyImg = trans_item.Find("buy").GetComponent<Image>();
                // A positive discountPrice shows the discount badge and loads the buy sprite named
                // after that price; otherwise the normal price is used. For example, discountPrice
                // 6 loads UI/Main/Bag/6buy.
                if (itemBag.discountPrice > 0)
                {
                    discountImg.gameObject.SetActive(true);
                    discountBuyImg.sprite = Resources.Load("UI/Main/Bag/" + itemBag.discountPrice + "buy", typeof(Sprite)) as Sprite;
                }
                else {
                    discountImg.gameObject.SetActive(false);
                    discountBuyImg.sprite = Resources.Load("UI/Main/Bag/" + itemBag.price + "buy", typeof(Sprite)) as Sprite;
                }
            }            
            //使用主题
            if (itemBag.isTake == 1)
            {   
                trans_item.Find("isTake").gameObject.SetActive(true);
                trans_item.Find("choose").gameObject.SetActive(true);
                
            }
            else
            {
                trans_item.Find("isTake").gameObject.SetActive(false);
                trans_item.Find("choose").gameObject.SetActive(false);
            }
            // Locked cells keep buy active and are tinted to 0.55 grey. setTakeSkin treats an
            // active buy child as not owned, so inside the panel this object's state is the
            // ownership record.
            if (!itemBag.has)
            {
                trans_item.Find("buy").gameObject.SetActive(true);
                trans_item.Find("look").GetComponent<Image>().color = new Color(0.55f, 0.55f, 0.55f, 1f);
                trans_item.GetComponent<Image>().color = new Color(0.55f, 0.55f, 0.55f, 1f);
                // itemBag and trans_item are declared inside the loop body, so each handler
                // captures its own cell and entry.
                EventTriggerListener.Get(trans_item.Find("buy").gameObject).onClick = (GameObject goObj) =>
                {
                    tapAudio();
                    GameObject confirm = GameMethod.creatMainPanel("Prefab/Common/ConfirmPanel");
                    confirm.transform.SetAsLastSibling();
                    confirm.transform.Find("Bg").localScale = Vector3.zero;
                    confirm.transform.Find("Bg").DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
                    // Every buy click builds a new confirm panel, so each dialog gets its own pair
                    // of listeners.
                    confirm.transform.Find("Bg/okBtn").GetComponent<Button>().onClick.AddListener(delegate()
                    {
                        tapAudio();
                        Singleton<HttpHelper>.Instance.buySkin(itemBag.goodCode + "", delegate(HTTPRequest request, HTTPResponse response)
                        {
                            if (response != null)
                            {
                                BuySkinResult result = JsonMapper.ToObject<BuySkinResult>(response.DataAsText);
                                // On success the server's remaining stamina replaces the local
                                // count and the cell is unlocked in place. The skin is then
                                // selected as well.
                                if (result.result)
                                {
                                    //扣钱
                                    PlayerInfo.UserInfo.square = result.leftSquare;
                                    RefreshUserInfo();
                                    //修改状态
                                    itemBag.has = true;
                                    trans_item.Find("buy").gameObject.SetActive(false);
                                    trans_item.Find("look").GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase(Ease.InBounce);
                                    trans_item.GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.5f).SetEase(Ease.InBounce);
                                    trans_item.Find("lock").gameObject.SetActive(false);
                                    trans_item.Find("discount").gameObject.SetActive(false);

                                    Object.Destroy(confirm.gameObject);

                                    //设为使用皮肤
                                    setTakeSkin(trans_item.gameObject);
                                    // Invokes the handler that setTakeSkin just installed, which
                                    // sends the takeSkin request. The owned check inside it passes
                                    // because buy was hidden above.
                                    EventTriggerListener.Get(trans_item.gameObject).onClick(trans_item.gameObject);

                                }
                                else
                                {
                                    //钱不够,跳转商国
                                    Object.Destroy(confirm.gameObject);
                                    // Any false result lands here. The bag and mask are closed
                                    // first, so the stamina panel opens with a fresh mask.
                                    DeleteOtherUI();
                                    fatiguePanelShow(null);
                                }
                            }
                        });
                    });
                    confirm.transform.Find("Bg/cancelBtn").GetComponent<Button>().onClick.AddListener(delegate()
                    {
                        tapAudio();
                        Object.Destroy(confirm.gameObject);
                    });


                };
            }
            else {
                //添加点击皮肤监听
                setTakeSkin(trans_item.gameObject);
            }

        }

	}
    //绑定使用指定皮肤
    private void setTakeSkin(GameObject obj) {
        // Assigning onClick replaces any earlier click handler on the cell.
        EventTriggerListener.Get(obj).onClick = delegate(GameObject g)
        {   
            tapAudio();
            //是否拥有该皮肤
            if (g.transform.Find("buy").gameObject.activeSelf)
            {
                return;
            }

            Singleton<HttpHelper>.Instance.takeSkin(g.transform.name, delegate(HTTPRequest request, HTTPResponse response)
            {
                if (response != null)
                {
                    BuySkinResult result = JsonMapper.ToObject<BuySkinResult>(response.DataAsText);
                    // Only a successful reply changes state. Every bag entry's isTake becomes 0
                    // except the clicked goodCode, skinCode is set, and the lobby logo loads that
                    // skin's look sprite.
                    if (result.result)
                    {
                        //前台刷新状态
                        for (int i = 0; i < PlayerInfo.UserBagList.Count; i++)
                        {
                            UserBag itemBag = PlayerInfo.UserBagList[i];
                            if (itemBag.goodCode == int.Parse(g.transform.name))
                            {
                                PlayerInfo.UserBagList[i].isTake = 1;
                            }
                            else
                            {
                                PlayerInfo.UserBagList[i].isTake = 0;
                            }
                        }
                        PlayerInfo.UserInfo.skinCode = int.Parse(g.transform.name);
                        lobbyInfoPanel.Find("ImageEffect/Logo_Lobby").GetComponent<Image>().sprite = Resources.Load("UI/Main/Bag/skinImg/" + PlayerInfo.UserInfo.skinCode + "/look", typeof(Sprite)) as Sprite;
                        //消除其他选中状态
                        for (int i = 0; i < g.transform.parent.childCount; i++)
                        {
                            Transform childTrans = g.transform.parent.GetChild(i);
                            //已解锁
                            if (!childTrans.Find("buy").gameObject.activeSelf) {
                                childTrans.Find("isTake").gameObject.SetActive(false);
                                childTrans.Find("choose").gameObject.SetActive(false);
                            }
                        }
                        //设置选中状态
                        g.transform.Find("isTake").GetComponent<Image>().fillAmount = 0;
                        g.transform.Find("isTake").gameObject.SetActive(true);
                        g.transform.Find("isTake").GetComponent<Image>().DOFillAmount(1, 0.35f);
                        g.transform.Find("choose").gameObject.SetActive(true);
                    }
                }
            });
        };
    }

    //设置界面
	public void settingsOpen(GameObject go)
    {
		go.transform.DOScale(new Vector3(0.85f, 0.85f), 0.2f).SetEase(Ease.OutElastic).From ();
		SetMask();
 
        tapAudio();
		GameObject settingPanel = GameMethod.creatMainPanel ("Prefab/Settings/SettingsPanel", new Vector3 (0, 0, -100), Vector3.zero);
		settingPanel.transform.SetAsLastSibling ();
		settingPanel.transform.DOScale (new Vector3 (1.2f, 1.2f), 0.2f).SetEase (Ease.OutQuad);
		settings_flag = true;
		EventTriggerListener.Get (settingPanel.transform.Find ("bg/ContactBtn").gameObject).onClick = delegate(GameObject btn)
        {   
			tapAudio();
			GameObject contact = GameMethod.creatMainPanel("Prefab/Settings/ContactPanel");
			contact.transform.Find("Image").localScale = Vector3.zero;
			contact.transform.Find("Image").DOScale(new Vector3(1.2f,1.2f), 0.2f).SetEase(Ease.OutQuad);
			EventTriggerListener.Get(contact.transform.Find ("Mask").gameObject).onClick = delegate(GameObject contactBtn) {
				Object.Destroy(contact);
			};
            
        };

		// Logout only sets stateTo, so the change happens when Update next returns it.
		EventTriggerListener.Get (settingPanel.transform.Find ("bg/LogoutBtn").gameObject).onClick = delegate(GameObject btn) {
			tapAudio();    

            SetStateTo(GameStateType.Login);
		};

		// Both settings read as 1 (on) when never saved. Opening the panel also applies the saved
		// values to the audio manager, not only to the icons.
		int audio = PlayerPrefs.GetInt ("audio", 1);
		int music = PlayerPrefs.GetInt ("music", 1);

		Transform voice = settingPanel.transform.Find ("bg/VoiceBtn");
		Transform Music = settingPanel.transform.Find ("bg/MusicBtn");
		if (audio == 1) {
			voice.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/audio_open", typeof(Sprite)) as Sprite;
			AudioManagerSingleton.instance.UnShutDown (AudioManagerSingleton.AudioType.SFX);
		} else {
			voice.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/audio_close", typeof(Sprite)) as Sprite;
			AudioManagerSingleton.instance.ShutDown (AudioManagerSingleton.AudioType.SFX);
		}

		if (music == 1) {
			Music.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/music_open", typeof(Sprite)) as Sprite;
			AudioManagerSingleton.instance.UnShutDown (AudioManagerSingleton.AudioType.MUSIC);
		} else {
			Music.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/music_close", typeof(Sprite)) as Sprite;
			AudioManagerSingleton.instance.ShutDown (AudioManagerSingleton.AudioType.MUSIC);
		}

        // The tap sound plays only after SFX is switched back on, so no tap is attempted while SFX
        // is muted.
        EventTriggerListener.Get (voice.gameObject).onClick =  delegate(GameObject btn) {
		
			if (PlayerPrefs.GetInt ("audio", 1) == 1) {
				PlayerPrefs.SetInt ("audio", 0);
				AudioManagerSingleton.instance.ShutDown (AudioManagerSingleton.AudioType.SFX);
				voice.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/audio_close", typeof(Sprite)) as Sprite;
			} else {
				PlayerPrefs.SetInt ("audio", 1);
				AudioManagerSingleton.instance.UnShutDown (AudioManagerSingleton.AudioType.SFX);
				voice.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/audio_open", typeof(Sprite)) as Sprite;
				tapAudio();
			}

		};

		// The tap plays before the toggle, because this button changes only music and leaves SFX
		// untouched.
		EventTriggerListener.Get (Music.gameObject).onClick = delegate(GameObject btn) {
            tapAudio();
			if (PlayerPrefs.GetInt ("music", 1) == 1) {
				PlayerPrefs.SetInt ("music", 0);
				AudioManagerSingleton.instance.ShutDown(AudioManagerSingleton.AudioType.MUSIC);
				Music.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/music_close", typeof(Sprite)) as Sprite;
			} else {
				PlayerPrefs.SetInt ("music", 1);
				AudioManagerSingleton.instance.UnShutDown(AudioManagerSingleton.AudioType.MUSIC);
				Music.GetComponent<Image>().sprite = Resources.Load("UI/Main/Settings/music_open", typeof(Sprite)) as Sprite;
			}
		};
	}
    // 获取免费体力界面
    public void fatiguePanelShow(GameObject go) {
		// go is null when the panel is opened from a failed skin purchase, so the button bounce is
		// skipped.
		tapAudio();
        if (go != null)
        {
            go.transform.Find("Img").DOScale(new Vector3(1.2f, 1.2f), 0.2f).SetEase(Ease.OutElastic).From();
        }
        SetMask();
        GameObject fatiguePanel = GameMethod.creatMainPanel("Prefab/Shop/GetFatiguePanel", new Vector3(0, 0, -100), Vector3.zero);
        fatiguePanel.transform.SetAsLastSibling();
        fatiguePanel.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutQuad);
        getFatigue_flag = true;

        // The shop button calls shopOpen with null, which builds the shop immediately, and then
        // destroys this panel. getFatigue_flag stays true until DeleteOtherUI runs.
        fatiguePanel.transform.Find("Bg/shopBtn").GetComponent<Button>().onClick.AddListener(
            delegate()
        {
            shopOpen(null);
            Object.Destroy(fatiguePanel);
        });
	}
    // 帮助界面
	public void tutorialsShow(GameObject go){
		// Opens with no mask and sets no flag; DeleteOtherUI does not remove this panel.
		GameObject Tutorials = GameMethod.creatMainPanel ("Prefab/Tutorials/TutorialsPanel", new Vector3 (0, 0, -100), new Vector3 (1, 1, 1));
		Tutorials.transform.DOScale (new Vector3 (1f, 1f), 0.2f).SetEase (Ease.OutQuad);
		Tutorials.transform.SetAsLastSibling ();
	}
    // 分享界面
	public void shareShow(GameObject go){
		go.transform.DOScale(new Vector3(1.1f, 1.1f), 0.2f).SetEase(Ease.OutElastic).From ();
        GameMethod.getShareScript.shareList();
	}
    // 删除遮罩
	public void DeleteMask(){
		// The mask stays while any flagged popup is still marked open, even if its panel has
		// already been destroyed.
		if (!getFatigue_flag && !settings_flag && !shop_flag && !bag_flag && GameMethod.CanvasMain.Find("Mask") != null) {
			Object.Destroy(GameMethod.CanvasMain.Find ("Mask").gameObject);
		}
	}
    // 发出音效
    private void tapAudio(){

        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX);
    }

}
