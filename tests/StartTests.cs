/*
 * Walks from launch to the lobby and checks a few helpers. It covers notices shown one after
 * another, an empty or failing notice fetch, device login filling PlayerInfo, the lobby panel and
 * the Photon pin, a refused empty pin, the refresh reward tip, the APK call through the Android
 * bridge and the ads helper built once. States are read through Scene.State.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Loading, login, lobby entry, refresh, APK install, ads helper.
public class StartTests
{
    [Fact]
    public void NoticesShowOneAfterAnotherThenLogin()
    {
        Scene.Start();
        Scene.Run(1);
        // After one second the first notice is up and the state is still GameEnter; clicking the
        // notice shows the next one.
        Assert.Equal("Welcome", Scene.Find("Canvas/Main/NoticePanel/notice/Title").GetComponent<Text>().text);
        Assert.Equal(GameStateType.GameEnter, Scene.State);
        Scene.Click("Canvas/Main/NoticePanel/notice");
        Scene.Run(0.5f);
        Assert.Equal("Skin sale", Scene.Find("Canvas/Main/NoticePanel/notice/Title").GetComponent<Text>().text);
        // Clicking the mask closes the whole panel, and the state moves on from GameEnter.
        Scene.Click("Canvas/Main/NoticePanel/Mask");
        Scene.Run(0.5f);
        Assert.Null(Scene.Find("Canvas/Main/NoticePanel"));
        Assert.NotEqual(GameStateType.GameEnter, Scene.State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EmptyNoticeListGoesStraightOnToLogin()
    {
        Scene.Start();
        // The list is emptied before any frame runs, so the first fetch already finds no notices.
        GameServer.Notices.Clear();
        Scene.Run(1);
        Assert.Null(Scene.Find("Canvas/Main/NoticePanel"));
        Assert.NotEqual(GameStateType.GameEnter, Scene.State);
    }

    [Fact]
    public void NoticeServerErrorPageGoesOnToLoginToo()
    {
        Scene.Start();
        // The server is stopped and replaced by a listener that answers every request with status
        // 500 and an HTML body.
        GameServer.Stop();
        HttpListener busy = new HttpListener();
        busy.Prefixes.Add("http://+:8081/");
        busy.Start();
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    // GetContext blocks until a request arrives; once busy.Close runs it throws,
                    // and the empty catch ends the task.
                    HttpListenerContext c = busy.GetContext();
                    c.Response.StatusCode = 500;
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>busy</html>"));
                    c.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        });
        Scene.Run(1);
        busy.Close();
        Assert.Null(Scene.Find("Canvas/Main/NoticePanel"));
        Assert.NotEqual(GameStateType.GameEnter, Scene.State);
    }

    [Fact]
    public void LoginByDeviceFillsPlayerInfoAndEntersLobby()
    {
        Scene.ToLobby();
        Assert.Equal("Ace", PlayerInfo.UserInfo.nickName);
        Assert.Equal("100001", PlayerInfo.UserInfo.pin);
        // Nickname, pin, bag count and skin code all come from the server's record for the device
        // user.
        Assert.Equal(3, PlayerInfo.UserBagList.Count);
        Assert.Equal(10001, PlayerInfo.UserInfo.skinCode);
    }

    [Fact]
    public void LobbyPanelShowsServerInfoAndPhotonGetsThePin()
    {
        Scene.Start();
        // The streak is raised before entering the lobby, so the panel shows the second star with
        // red 1 and the third with red 0.28.
        GameServer.FindUser("device-0001").liansheng = 2;
        Scene.EnterLobby();
        Transform panel = Scene.Find("Canvas/Main/LobbyInfoPanel");
        Assert.Equal("Ace", panel.Find("headImg/nameBg/Text").GetComponent<Text>().text);
        Assert.Equal("250", panel.Find("fatigueBg/fatigue/Text").GetComponent<Text>().text);
        Assert.Equal("120", panel.Find("headImg/integral").GetComponent<Text>().text);
        Assert.Equal(1f, panel.Find("liansheng/xing_2").GetComponent<Image>().color.r);
        Assert.Equal(0.28f, panel.Find("liansheng/xing_3").GetComponent<Image>().color.r);
        Assert.Equal("100001", PhotonNetwork.player.CustomProperties["pin"]);
        Assert.Equal(ClientState.ConnectedToMaster, PhotonNetwork.connectionStateDetailed);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EmptyPinIsRefusedAndGoesBackToLogin()
    {
        Scene.Start();
        GameServer.FindUser("device-0001").pin = "";
        List<GameStateType> states = new List<GameStateType>();
        for (int i = 0; i < 600 && states.Count < 4; i++)
        {
            // Clicks the notice each frame; a missing notice only makes Click return false.
            UnityPlayer.Click("Canvas/Main/NoticePanel/notice");
            Engine.Frame();
            // Records each state once, in order of change.
            if (states.Count == 0 || states[states.Count - 1] != Scene.State)
            {
                states.Add(Scene.State);
            }
        }
        // The empty pin gets as far as EnterLobby and then falls back to Login, and Photon gets ""
        // as the pin.
        Assert.Equal(new[] { GameStateType.GameEnter, GameStateType.Login, GameStateType.EnterLobby, GameStateType.Login }, states);
        Assert.Equal("", PhotonNetwork.player.CustomProperties["pin"]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RefreshAfterSquaresRoseShowsTheRewardTip()
    {
        Scene.ToLobby();
        Assert.Null(Scene.Find("Canvas/Main/rewardPanel"));
        GameServer.FindUser("device-0001").square += 30;
        RefreshInfo.refresh();
        Engine.Frame();
        Assert.Equal("+ 30", Scene.Find("Canvas/Main/rewardPanel/Text").GetComponent<Text>().text);
        // One frame after refresh, the tip shows the rise of 30 and PlayerInfo holds 280, that is
        // 250 + 30.
        Assert.Equal(280, PlayerInfo.UserInfo.square);
    }

    [Fact]
    public void ApkInstallReachesTheAndroidBridgeWithTheFile()
    {
        // Only the engine is reset, with no scene, and the Android call is recorded as a text of
        // nested constructions.
        Engine.Reset();
        APKInstall.GetInstance().installAPP("/sdcard/game.apk");
        Assert.Contains("currentActivity.install(java.io.File(java.lang.String(/sdcard/game.apk)))", AndroidJavaObject.Calls);
    }

    [Fact]
    public void AdsHelperIsCreatedFromItsViewOnce()
    {
        Scene.Start();
        UnityAdsHelper ads = GameMethod.AdsGameObj;
        Assert.NotNull(ads);
        // A second read returns the same helper, so it is made once.
        Assert.Same(ads, GameMethod.AdsGameObj);
        Assert.Equal("UnityAdsHelper", ads.name);
    }
}
