/*
 * Drives the game's top-level flow. Start puts the GameStateManager into its default state, and
 * Update passes each frame's delta time to it. Login posts the device identifier to the login
 * endpoint. LoginResponse parses the reply into LoginMsgInfo, stores the user and bag list on
 * PlayerInfo, then switches to the lobby state.
 */
using System;
using UnityEngine;
using BestHTTP;
using LitJson;

public class MainScript : UnitySingleton<MainScript>
{
    public static int mainBackgRoundSoundId;

    // Use this for initialization
    private void Start()
    {

        // Turning the logger off silences every Debug.Log call, including the received-message log
        // in LoginResponse.
        Debug.unityLogger.logEnabled = false;

        Singleton<GameStateManager>.Instance.EnterDefaultState();

        Application.targetFrameRate = 60;
    }

    public void Login()
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri("http://localhost:8081/square-web-web/user/login"), HTTPMethods.Post, LoginResponse);

        request.SetHeader("Content-Type", "application/json; charset=UTF-8");

        request.AddField("deviceId", deviceId);

        request.Send();

    }

    public void LoginResponse(HTTPRequest request, HTTPResponse response)
    {
        // A null response skips all handling, so PlayerInfo stays unchanged and the game stays in
        // its current state.
        if (response != null)
        {
            Debug.Log("recvice msg:" + response.DataAsText);
            LoginMsgInfo loginMsgInfo = JsonMapper.ToObject<LoginMsgInfo>(response.DataAsText);
            PlayerInfo.UserInfo = loginMsgInfo.userInfo;
            PlayerInfo.UserBagList = loginMsgInfo.bagList;
            Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.EnterLobby);
        }
    }
    private void Update()
    {
        Singleton<GameStateManager>.Instance.Update(Time.deltaTime);
    }
}
