using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// The lobby's panels (nickname, head, bag, settings, stamina and shop, share, tutorials).
public class LobbyPanelTests
{
    const string Main = "Canvas/Main/";
    const string Grid = Main + "BagPanel/Image/Grid/";

    static string Squares
    {
        get { return Scene.Find(Main + "LobbyInfoPanel/fatigueBg/fatigue/Text").GetComponent<Text>().text; }
    }

    static bool Shown(string path)
    {
        Transform t = Scene.Find(path);
        return t != null && t.gameObject.activeInHierarchy;
    }

    // The volume of the sound now playing that clip.
    static float Volume(string clip)
    {
        return Scene.Find("GameMain").GetComponentsInChildren<AudioSource>().Single(a => a.isPlaying && a.clip.name == clip).volume;
    }

    static void Rename(string name)
    {
        Scene.Click(Main + "LobbyInfoPanel/headImg/nameBg");
        Scene.Find(Main + "NamePanel/nameInput").GetComponent<InputField>().text = name;
        Scene.Click(Main + "NamePanel/confirm");
        Scene.Run(0.3f);
    }

    static void Buy(string code)
    {
        Scene.Click(Main + "LobbyInfoPanel/BtnPanel/BagBtn");
        Scene.Click(Grid + code + "/buy");
        Scene.Click(Main + "ConfirmPanel/Bg/okBtn");
        Scene.Run(0.5f);
    }

    static void OpenShop()
    {
        Scene.Click(Main + "LobbyInfoPanel/fatigueBg/fatigue/Button");
        Scene.Click(Main + "GetFatiguePanel/Bg/shopBtn");
        Scene.Run(0.3f);
        Assert.False(Shown(Main + "GetFatiguePanel"));
        Scene.Click(Main + "ShopPanel/buy");
        Scene.Run(0.5f);
    }

    [Fact]
    public void TypedNicknameIsSentAndShown()
    {
        Scene.ToLobby();
        Rename("Bolt");
        Assert.Equal("Bolt", Scene.Find(Main + "LobbyInfoPanel/headImg/nameBg/Text").GetComponent<Text>().text);
        Assert.Equal("Bolt", GameServer.FindUser("device-0001").nickName);
        Assert.False(Shown(Main + "NamePanel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TakenNameIsRefusedAndEmptyNameClosesWithNoRequest()
    {
        Scene.ToLobby();
        Rename("Rival");
        Assert.Equal("The name Rival is already taken", Scene.Find(Main + "TipPanel/Image/Text").GetComponent<Text>().text);
        Assert.True(Shown(Main + "NamePanel"));
        Assert.Equal("Ace", PlayerInfo.UserInfo.nickName);
        Scene.Find(Main + "NamePanel/nameInput").GetComponent<InputField>().text = "  ";
        Scene.Click(Main + "NamePanel/confirm");
        Scene.Run(0.3f);
        Assert.False(Shown(Main + "NamePanel"));
        Assert.Equal("Ace", GameServer.FindUser("device-0001").nickName);
    }

    [Fact]
    public void HeadPickedInGridIsChangedAndMarked()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/headImg/headBg");
        Assert.True(Shown(Main + "HeadPanel/Bg/Grid/1/Choose"));
        Scene.Click(Main + "HeadPanel/Bg/Grid/4");
        Scene.Run(0.3f);
        Assert.False(Shown(Main + "HeadPanel"));
        Assert.Equal(4, PlayerInfo.UserInfo.headImg);
        Assert.Equal(4, GameServer.FindUser("device-0001").headImg);
        Scene.Click(Main + "LobbyInfoPanel/headImg/headBg");
        Assert.True(Shown(Main + "HeadPanel/Bg/Grid/4/Choose"));
        Assert.False(Shown(Main + "HeadPanel/Bg/Grid/1/Choose"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void HeadStaysUnlessServerSaysOne()
    {
        Scene.ToLobby();
        Scene.Run(0.5f);
        GameServer.Users.Remove(GameServer.FindUser("device-0001"));
        Scene.Click(Main + "LobbyInfoPanel/headImg/headBg");
        Scene.Click(Main + "HeadPanel/Bg/Grid/4");
        Scene.Run(0.3f);
        Assert.Equal(1, PlayerInfo.UserInfo.headImg);
    }

    [Fact]
    public void BagListsGoodsAndBuyingWithEnoughSquaresOwnsAndWears()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/BtnPanel/BagBtn");
        Assert.True(Shown(Grid + "10001/isTake"));
        Assert.True(Shown(Grid + "10002/discount"));
        Assert.True(Shown(Grid + "10003/buy"));
        Assert.False(Shown(Grid + "10003/discount"));
        Scene.Click(Main + "Mask");
        Buy("10002");
        Assert.Equal("50", Squares);
        Assert.Equal(50, GameServer.FindUser("device-0001").square);
        Assert.Contains(10002, GameServer.FindUser("device-0001").bag);
        Assert.False(Shown(Grid + "10002/buy"));
        Assert.True(Shown(Grid + "10002/isTake"));
        Assert.False(Shown(Grid + "10001/isTake"));
        Assert.Equal(10002, PlayerInfo.UserInfo.skinCode);
        Assert.Equal(10002, GameServer.FindUser("device-0001").skinCode);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyingWithTooFewSquaresOpensStaminaPanel()
    {
        Scene.ToLobby();
        Buy("10003");
        Assert.True(Shown(Main + "GetFatiguePanel"));
        Assert.False(Shown(Main + "BagPanel"));
        Assert.False(Shown(Main + "ConfirmPanel"));
        Assert.Equal("250", Squares);
        Assert.DoesNotContain(10003, GameServer.FindUser("device-0001").bag);
    }

    [Fact]
    public void WearingAnOwnedSkinMovesTheWornMarkAndLobbySkin()
    {
        Scene.Start();
        GameServer.FindUser("device-0001").bag.Add(10003);
        Scene.EnterLobby();
        Scene.Click(Main + "LobbyInfoPanel/BtnPanel/BagBtn");
        Scene.Click(Grid + "10003");
        Scene.Run(0.5f);
        Assert.True(Shown(Grid + "10003/choose"));
        Assert.False(Shown(Grid + "10001/choose"));
        Assert.Equal(10003, PlayerInfo.UserInfo.skinCode);
        Assert.Equal(10003, GameServer.FindUser("device-0001").skinCode);
        Assert.Equal(new[] { 0, 0, 1 }, PlayerInfo.UserBagList.Select(b => b.isTake));
    }

    [Fact]
    public void SoundAndMusicTogglesAreKeptAndApplied()
    {
        Scene.ToLobby();
        PlayerPrefs.SetInt("music", 0);
        AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, true);
        Scene.Click(Main + "LobbyInfoPanel/settings");
        Assert.Equal(0f, Volume("main_background"));
        Scene.Click(Main + "SettingsPanel/bg/MusicBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("music", 0));
        Assert.Equal(1f, Volume("main_background"));
        Scene.Click(Main + "SettingsPanel/bg/VoiceBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, Volume("btn_tap"));
        Assert.Equal(1f, Volume("main_background"));
        Scene.Click(Main + "SettingsPanel/bg/VoiceBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
        Assert.Equal(1f, Volume("btn_tap"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ContactOpensAndClosesAndLogoutGoesToLogin()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/settings");
        Scene.Click(Main + "SettingsPanel/bg/ContactBtn");
        Assert.True(Shown(Main + "ContactPanel/Image"));
        Scene.Click(Main + "ContactPanel/Mask");
        Assert.False(Shown(Main + "ContactPanel"));
        Assert.True(Shown(Main + "SettingsPanel"));
        Scene.Click(Main + "SettingsPanel/bg/LogoutBtn");
        Assert.Equal(GameStateType.Login, Scene.State);
        Assert.False(Shown(Main + "SettingsPanel"));
        Scene.Run(1);
        Assert.Equal(GameStateType.Lobby, Scene.State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StaminaPanelOpensShopWherePurchaseIsUnpaid()
    {
        Scene.ToLobby();
        List<string> printed = new List<string>();
        System.Action<string> print = Engine.Print;
        Engine.Print = printed.Add;
        try
        {
            OpenShop();
        }
        finally
        {
            Engine.Print = print;
        }
        Assert.Contains("store: purchase square_1 failed: PaymentDeclined", printed);
        Assert.Equal(250, GameServer.FindUser("device-0001").square);
        Assert.Equal(250, PlayerInfo.UserInfo.square);
        Assert.False(Shown(Main + "rewardPanel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PaidPurchaseAddsSquaresWithRewardTip()
    {
        Scene.ToLobby();
        UnityPurchasing.TestPays = true;
        OpenShop();
        Assert.Equal(310, GameServer.FindUser("device-0001").square);
        Assert.Equal(310, PlayerInfo.UserInfo.square);
        Assert.Equal("+ 60", Scene.Find(Main + "rewardPanel/Text").GetComponent<Text>().text);
        Scene.Click(Main + "rewardPanel/Mask");
        Assert.False(Shown(Main + "rewardPanel"));
    }

    [Fact]
    public void ShareReachesTheAndroidBridge()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/BtnPanel/ShareBtn");
        Assert.Contains("currentActivity.shareList()", AndroidJavaObject.Calls);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TutorialsOpenAndClose()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/Question");
        Assert.True(Shown(Main + "TutorialsPanel"));
        Scene.Click(Main + "TutorialsPanel/Mask");
        Assert.False(Shown(Main + "TutorialsPanel"));
    }

    [Fact]
    public void CommonMaskClosesWhateverIsOpen()
    {
        Scene.ToLobby();
        Scene.Click(Main + "LobbyInfoPanel/headImg/headBg");
        Scene.Click(Main + "LobbyInfoPanel/settings");
        Scene.Click(Main + "LobbyInfoPanel/BtnPanel/BagBtn");
        Scene.Click(Main + "LobbyInfoPanel/fatigueBg/fatigue/Button");
        Scene.Click(Main + "Mask");
        foreach (string panel in new[] { "HeadPanel", "SettingsPanel", "BagPanel", "GetFatiguePanel", "Mask" })
        {
            Assert.False(Shown(Main + panel), panel);
        }
        Assert.True(Shown(Main + "LobbyInfoPanel"));
    }
}
