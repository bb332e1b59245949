using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene as the player builds it, with the game server stand-in running and reached through https_proxy.
public static class Scene
{
    static Scene()
    {
        Environment.SetEnvironmentVariable("https_proxy", "http://127.0.0.1:8443");
    }

    // A fresh scene and server state; the game starts with the next frame.
    public static void Start()
    {
        Environment.SetEnvironmentVariable("UNITY_DEVICE_ID", null);
        Engine.Reset();
        GameServer.Start(Path.Combine(AppContext.BaseDirectory, "data.json"));
        UnityPlayer.BuildScene();
    }

    public static void Run(float seconds)
    {
        Engine.Run(seconds);
    }

    public static void Click(string path)
    {
        Assert.True(UnityPlayer.Click(path), "no active object " + path);
        Engine.Frame();
    }

    public static Transform Find(string path)
    {
        GameObject go = UnityPlayer.FindPath(path);
        return go == null ? null : go.transform;
    }

    public static GameStateType State
    {
        get { return Singleton<GameStateManager>.Instance.GetCurState().GetStateType(); }
    }

    // From the start through the notices (each closed by a click) to the lobby.
    public static void ToLobby()
    {
        Start();
        EnterLobby();
    }

    public static void EnterLobby()
    {
        Engine.Frame();
        for (int i = 0; i < 600 && State != GameStateType.Lobby; i++)
        {
            if (Find("Canvas/Main/NoticePanel/notice") != null)
            {
                UnityPlayer.Click("Canvas/Main/NoticePanel/notice");
            }
            Engine.Frame();
        }
        Assert.Equal(GameStateType.Lobby, State);
    }
}

// From the lobby to the loaded board: begin makes a room, the data file's other player joins, seats come from the server.
public static class Fight
{
    public static void Begin()
    {
        Scene.Click("Canvas/Main/LobbyInfoPanel/beginBtn/match");
        Scene.Run(0.2f);
        PhotonCloud.PeerJoin("100002");
        Scene.Run(2.5f);
    }

    public static GameScript Game
    {
        get { return Scene.Find("Canvas/Game(Clone)").GetComponent<GameScript>(); }
    }
}
