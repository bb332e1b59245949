using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Matchmaking, then fighting, the ready screen and the board.
public class MatchTests
{
    /// <summary>
    /// The trailing slash lets child names be appended straight onto this prefix.
    /// </summary>
    const string Lobby = "Canvas/Main/LobbyInfoPanel/";

    [Fact]
    public void BeginCreatesARoomCancelLeavesItAndTheOtherPlayerJoiningFights()
    {
        // With no open room to join, Begin creates a room and this client becomes master. Cancel
        // leaves that room and swaps the buttons back. A second Begin creates a new room, and the
        // fight starts only when a second peer joins it.
        Scene.ToLobby();
        Scene.Click(Lobby + "beginBtn/match");
        Scene.Run(0.2f);
        Assert.True(PhotonNetwork.isMasterClient);
        // The room is tagged with the player's level. Matching joins by this tag, as the
        // same-level join test relies on.
        Assert.Equal(2, PhotonNetwork.room.CustomProperties["roomLevel"]);
        Scene.Click(Lobby + "cancelBtn/cancelBtn");
        Scene.Run(0.2f);
        Assert.False(PhotonNetwork.inRoom);
        Assert.True(Scene.Find(Lobby + "beginBtn").gameObject.activeSelf);
        Assert.False(Scene.Find(Lobby + "cancelBtn").gameObject.activeSelf);
        Scene.Click(Lobby + "beginBtn/match");
        Scene.Run(0.2f);
        PhotonCloud.PeerJoin("100002");
        Scene.Run(0.1f);
        Assert.Equal(GameStateType.Fighting, Scene.State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FightingClosesTheRoomLoadsTheBoardAndBothReadiesStartTheGame()
    {
        Scene.ToLobby();
        Fight.Begin();
        Room room = PhotonNetwork.room;
        Assert.False(room.IsOpen);
        // The room name is kept in player prefs, so it outlives the Photon session.
        Assert.Equal(room.Name, PlayerPrefs.GetString("photonRoomKey"));
        Assert.Contains(GameServer.FindUser("device-0001"), GameServer.Rooms[room.Name]);
        Assert.Equal(Vector3.zero, Scene.Find("Canvas/Ready(Clone)/left_up").localPosition);
        Assert.False(Scene.Find("Canvas/Main").gameObject.activeSelf);
        GameScript game = Fight.Game;
        Assert.Equal("play1", game.playIndex);
        Assert.Equal(2, game.play2SkinId);
        Assert.NotNull(Scene.Find("Canvas/Game(Clone)/3D/play2/F8/BaseSeat(Clone)/seat"));
        // Only the master fills the piece store for seat 1. The non-master join test checks that
        // StoreFangKuai1 stays unset.
        Assert.Equal(480, room.GetStoreFangKuai(1).fangKuaiInfoList.Count);
        Assert.True(room.GetPlayReady("play1"));
        // One second alone is not enough for the vs banner; it appears only after play2Ready is
        // also set.
        Scene.Run(1);
        Assert.False(Scene.Find("Canvas/Ready(Clone)/vs").gameObject.activeSelf);
        PhotonCloud.PeerSet("play2Ready", true);
        Scene.Run(2);
        Assert.True(Scene.Find("Canvas/Ready(Clone)/vs").gameObject.activeSelf);
        Assert.Equal("Rival", Scene.Find("Canvas/Ready(Clone)/head/vs_red/name/Text").GetComponent<Text>().text);
        Assert.Equal("120", Scene.Find("Canvas/Ready(Clone)/head/vs_blue/score/Text").GetComponent<Text>().text);
        // The state stays empty while the banner shows, turns to start 1.6 seconds later, and the
        // Ready screen is destroyed then. That is why Start in the play tests runs 2 + 1.6 = 3.6
        // seconds.
        Assert.Equal(EGameRoomState.empty, game.getGameState());
        Scene.Run(1.6f);
        Assert.Equal(EGameRoomState.start, game.getGameState());
        Assert.Null(Scene.Find("Canvas/Ready(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void JoiningAnOpenRoomOfTheSameLevelFightsAsNonMasterWithoutBuildingPieces()
    {
        Scene.ToLobby();
        // Two open rooms exist at levels 1 and 2. Matching must pick the level-2 one and join it
        // rather than create a room.
        PhotonCloud.PeerCreate(1, "100003");
        PhotonCloud.PeerCreate(2, "100002");
        Scene.Click(Lobby + "beginBtn/match");
        Scene.Run(0.1f);
        Assert.Equal(GameStateType.Fighting, Scene.State);
        // A joined room keeps its creator as master.
        Assert.False(PhotonNetwork.isMasterClient);
        Assert.Equal(2, PhotonNetwork.room.CustomProperties["roomLevel"]);
        Scene.Run(2.5f);
        Assert.Equal("play1", Fight.Game.playIndex);
        Assert.True(PhotonNetwork.room.GetPlayReady("play1"));
        Assert.Null(PhotonNetwork.room.CustomProperties["StoreFangKuai1"]);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The higher integral takes play1. On a tie, the higher userId does: 100 vs 100 with ids 2 and
    /// 1 seats this player as play1, and ids 1 and 2 seat it as play2.
    /// </summary>
    [Theory]
    [InlineData(120, 90, 1, 2, "play1")]
    [InlineData(90, 120, 1, 2, "play2")]
    [InlineData(100, 100, 2, 1, "play1")]
    [InlineData(100, 100, 1, 2, "play2")]
    public void SeatsGoByHigherIntegralThenHigherUserId(int aceIntegral, int rivalIntegral, int aceId, int rivalId, string aceSeat)
    {
        Scene.ToLobby();
        GameServer.FindUser("device-0001").integral = aceIntegral;
        GameServer.FindUser("device-0001").userId = aceId;
        GameServer.FindUser("device-0002").integral = rivalIntegral;
        GameServer.FindUser("device-0002").userId = rivalId;
        Fight.Begin();
        GameScript game = Fight.Game;
        Assert.Equal(aceSeat, game.playIndex);
        // play1Name follows whoever holds play1, not this client.
        Assert.Equal(aceSeat == "play1" ? "Ace" : "Rival", game.play1Name);
        // The rival's skin id 2 always lands on the opposite seat.
        Assert.Equal(2, aceSeat == "play1" ? game.play2SkinId : game.play1SkinId);
        Assert.True(PhotonNetwork.room.GetPlayReady(aceSeat));
    }

    [Fact]
    public void NoUserInfoReplySeatsTheMasterAsPlay1AndStillLoadsTheBoard()
    {
        Scene.ToLobby();
        Scene.Run(0.1f);
        // With the server stopped, user info never arrives. The master must still take play1 and
        // build the board.
        GameServer.Stop();
        Fight.Begin();
        GameScript game = Fight.Game;
        Assert.Equal("play1", game.playIndex);
        Assert.True(PhotonNetwork.room.GetPlayReady("play1"));
        Assert.NotNull(Scene.Find("Canvas/Game(Clone)/3D/play2/F8/BaseSeat(Clone)/seat"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkinCodeTheMapDoesNotKnowFallsBackToSkin0()
    {
        Scene.ToLobby();
        // 10009 is absent from the skin map, so seat 2 must fall back to skin 0 and still get that
        // skin's shooter.
        GameServer.FindUser("device-0002").skinCode = 10009;
        Fight.Begin();
        Assert.Equal(0, Fight.Game.play2SkinId);
        Assert.NotNull(Scene.Find("Canvas/Game(Clone)/3D/ShootFangKuai2/play2_shoot"));
        Assert.Empty(Engine.Errors);
    }
}
