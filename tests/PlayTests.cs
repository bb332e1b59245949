/*
 * Plays whole matches through the scene helpers. Start goes from the lobby into a started game
 * with a chosen queue of pieces. Play moves time on while sending the other player's heartbeat
 * RPC, and Shoot, Seat, Sent, Count and Fill act on or read the board. The tests check shooting,
 * ball chains, bombs, attacks, the countdown shot, pausing and reconnecting, and the game-over
 * panel with the way back to the lobby. Each test begins with Scene.Start resetting engine and
 * server, and the assembly runs tests one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Play, heartbeat and reconnect, game over.
public class PlayTests
{
    const string Board = "Canvas/Game(Clone)/";

    // The started game as play1, the stored list holding these pieces ("11": a block of colour 1, "21": a ball, "30": a bomb).
    static GameScript Start(params string[] pieces)
    {
        Scene.ToLobby();
        Fight.Begin();
        FangKuaiStore store = new FangKuaiStore();
        foreach (string p in pieces)
        {
            // Each piece is two digit characters; subtracting '0' turns them into numbers, so "21"
            // gives objectType 2 and colorType 1, and only single digits fit.
            store.fangKuaiInfoList.Add(new FangKuaiInfo { objectType = p[0] - '0', colorType = p[1] - '0' });
        }
        // The queue is saved as slot 1's store before the opponent reports ready.
        PhotonNetwork.room.SaveStoreFangKuaiForSelf(store, 1);
        PhotonCloud.PeerSet("play2Ready", true);
        // The game is already in start state after 3.6 seconds of frames, which the next line
        // asserts.
        Scene.Run(3.6f);
        Assert.Equal(EGameRoomState.start, Fight.Game.getGameState());
        return Fight.Game;
    }

    // Game time with the other player's heartbeat every second.
    static void Play(float seconds)
    {
        // Each pass sends one heartbeat and runs at most one second, so Play(3.7f) runs 1, 1, 1
        // and 0.7 seconds with four heartbeats; zero or negative seconds send nothing.
        for (; seconds > 0; seconds -= 1)
        {
            PhotonCloud.PeerRpc("heartJump");
            Scene.Run(Math.Min(1, seconds));
        }
    }

    static string Seat(string cell, string player = "play1")
    {
        return Board + "3D/" + player + "/" + cell + "/BaseSeat(Clone)/seat";
    }

    static void Shoot(string cell)
    {
        Scene.Click(Seat(cell));
        Play(1);
    }

    static bool Sent(string method, object arg)
    {
        // Matches a recorded outgoing RPC by method name and its first argument, compared with
        // Equals on the boxed value.
        return PhotonCloud.Sent.Exists(s => s.Method == method && s.Args.Length > 0 && s.Args[0].Equals(arg));
    }

    // The calculation grid's cells whose entry ends so ("True": frozen).
    static int Count(GameScript game, string end)
    {
        int n = 0;
        // Visits all 48 cells as 6 rows of 8: for i = 13, i / 8 = 1 is the row and i % 8 = 5 the
        // column.
        for (int i = 0; i < 48; i++)
        {
            string s = game.getPositionInfoListCalculate(i / 8, i % 8);
            // Empty cells come back null and are skipped, and end "" matches every other entry, so
            // Count(game, "") counts occupied cells.
            n += s != null && s.EndsWith(end) ? 1 : 0;
        }
        return n;
    }

    static void Fill(GameScript game, int count)
    {
        // Fills the first count cells in row order with colour-1 blocks in both grids, freezing
        // every even index, so Fill(game, 46) leaves two cells empty.
        for (int i = 0; i < count; i++)
        {
            string cell = game.getPositionLetterIndex(i / 8, i % 8);
            game.setPositionIndex(cell, 1, 1);
            game.setPositionIndexForCalculate(cell, 1, 1, i % 2 == 0);
        }
    }

    [Fact]
    public void ClicksShootThePackOnEmptyCellsABallClearsItsChainAndAttacksDropFrozenBlocks()
    {
        GameScript game = Start("11", "11", "21");
        // The queue is red, red, ball; a click made straight after start sets no shoot index.
        Scene.Click(Seat("A1"));
        Assert.Null(game.getShootIndex());
        Play(0.5f);
        Assert.NotNull(Scene.Find(Board + "3D/Pack1/pack/play1_fangkuai_red"));
        // A click on the opponent's side sets no shoot index either.
        Scene.Click(Seat("A1", "play2"));
        Assert.Null(game.getShootIndex());
        Shoot("A1");
        Assert.NotNull(Scene.Find(Board + "3D/play1/A1/play1-A1/play1_fangkuai_red"));
        Assert.True(Sent("shootFangkuaiRpc", "play1"));
        // An occupied cell cannot be chosen again.
        Scene.Click(Seat("A1"));
        Assert.Null(game.getShootIndex());
        Shoot("A2");
        // The ball at A3 joins the two red blocks beside it, so the board ends with all 48 cells
        // empty, combo 2 is shown and an attack of 2 is sent.
        Shoot("A3");
        Assert.Equal(48, game.getPositionEmptyIndexList().Count);
        Assert.True(Scene.Find(Board + "2D/Combo/Num2").gameObject.activeSelf);
        Assert.True(Sent("AddAttackFangKuaiForPlayer", 2));
        // An incoming attack of 3 takes 3 cells (48 → 45), all frozen; one more second unfreezes
        // those three.
        PhotonCloud.PeerRpc("AddAttackFangKuaiForPlayer", 3);
        Scene.Run(0.1f);
        Assert.Equal(45, game.getPositionEmptyIndexList().Count);
        Assert.Equal(3, Count(game, "True"));
        Play(1);
        Assert.Equal(3, Count(game, "False"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BallChainTakesSameColouredUnfrozenBlocksThroughTheFourNeighbours()
    {
        GameScript game = Start();
        // Around C3, only C4, C5 and D5 are reachable through unfrozen colour-1 neighbours. D3 has
        // another colour and cuts E3 off, B3 is frozen, C2 is another object type, and B2 touches
        // only excluded cells.
        game.setPositionIndexForCalculate("C4", 1, 1, false);
        game.setPositionIndexForCalculate("C5", 1, 1, false);
        game.setPositionIndexForCalculate("D5", 1, 1, false);
        game.setPositionIndexForCalculate("D3", 1, 2, false);
        game.setPositionIndexForCalculate("E3", 1, 1, false);
        game.setPositionIndexForCalculate("B3", 1, 1, true);
        game.setPositionIndexForCalculate("C2", 2, 1, false);
        game.setPositionIndexForCalculate("B2", 1, 1, false);
        List<string> chain = new List<string> { "C3" };
        game.calculateXiaoChu(chain, "C3", 2, 1);
        // The call appends the reached cells to the list it was given; sorting makes the check
        // independent of search order.
        chain.Sort();
        Assert.Equal(new[] { "C3", "C4", "C5", "D5" }, chain);
    }

    [Fact]
    public void BombClearsItsSquareCutAtTheCornerAndWholeInTheMiddle()
    {
        GameScript game = Start();
        Fill(game, 48);
        // A bomb at the corner A1 clears only the 2x2 square A1–B2, and one at D5 clears the whole
        // 3x3 square C4–E6, frozen blocks included. That is 4 + 9 = 13 empty cells and 48 − 13 =
        // 35 still occupied.
        game.showOneNormalFangKuai("A1", 1, 3, 0);
        game.showOneNormalFangKuai("D5", 1, 3, 0);
        Assert.Equal(new[] { "A1", "A2", "B1", "B2", "C4", "C5", "C6", "D4", "D5", "D6", "E4", "E5", "E6" }, game.getPositionEmptyIndexList());
        Assert.Equal(35, Count(game, ""));
        // Lets the bomb effects play out, so that any error they raise is caught.
        Scene.Run(1.2f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AttackIsClampedToTheEmptyCellsAndOnlyAFullBoardLoses()
    {
        GameScript game = Start();
        Fill(game, 46);
        Play(1);
        // With two empty cells the game goes on.
        Assert.Equal(EGameRoomState.start, game.getGameState());
        PhotonCloud.PeerRpc("AddAttackFangKuaiForPlayer", 5);
        Scene.Run(0.1f);
        // The attack of 5 fills both empty cells, and the remaining 5 − 2 = 3 is kept as the first
        // entry of the by-attack list.
        Assert.Empty(game.getPositionEmptyIndexList());
        Assert.Equal(3, game.GetByAttackFangKuaiList()[0]);
        Assert.Equal(EGameRoomState.end, game.getGameState());
        Assert.True(Sent("gameOverRpc", true));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CountdownShootsARandomEmptyCellAfterFourSeconds()
    {
        GameScript game = Start("11");
        // After 0.5 seconds the countdown bar has started to fall.
        Play(0.5f);
        Image bar = Scene.Find(Board + "2D/Process/Process1").GetComponent<Image>();
        Assert.True(bar.fillAmount < 1);
        Play(3.7f);
        Assert.True(bar.fillAmount > 0);
        // At 4.2 seconds nothing has been shot yet; by 4.6 seconds one cell is filled and the shot
        // is sent.
        Assert.Equal(48, game.getPositionEmptyIndexList().Count);
        Play(0.4f);
        Assert.Equal(47, game.getPositionEmptyIndexList().Count);
        Assert.True(Sent("shootFangkuaiRpc", "play1"));
    }

    [Fact]
    public void CountdownWithNoEmptyCellShootsNothingAndKeepsThePiece()
    {
        GameScript game = Start("11");
        Fill(game, 47);
        // F8 is the 48th cell (row 5, column 7), so together with Fill(47) no cell is left empty.
        game.setPositionIndex("F8", 2, 1);
        Play(4.5f);
        Assert.Equal(EGameRoomState.start, game.getGameState());
        Assert.False(Sent("shootFangkuaiRpc", "play1"));
        Assert.NotNull(game.GetOneStoreFangKuai());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutHeartbeatTheGamePausesAndTheWaitBarRunsDownToAWin()
    {
        GameScript game = Start();
        // Without heartbeats the game still runs at 2.8 seconds and is paused at 3.0, with the
        // Connect panel up.
        Scene.Run(2.8f);
        Assert.Equal(EGameRoomState.start, game.getGameState());
        Scene.Run(0.2f);
        Assert.Equal(EGameRoomState.pause, game.getGameState());
        Assert.True(Scene.Find(Board + "Connect").gameObject.activeSelf);
        // The pause lasts beyond 14.8 seconds and ends by 15.1 in end state, sending gameOverRpc
        // with false.
        Scene.Run(14.8f);
        Assert.Equal(EGameRoomState.pause, game.getGameState());
        Scene.Run(0.3f);
        Assert.Equal(EGameRoomState.end, game.getGameState());
        Assert.True(Sent("gameOverRpc", false));
        Assert.True(Scene.Find(Board + "GameOver/ko").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DroppedConnectionReconnectsRejoinsAndPlayGoesOn()
    {
        GameScript game = Start("11");
        Play(0.5f);
        PhotonCloud.NetDrop();
        // Within 0.05 seconds of the drop the game pauses; by 0.35 seconds it is back in the room
        // and running, and shots land again.
        Scene.Run(0.05f);
        Assert.Equal(EGameRoomState.pause, game.getGameState());
        Scene.Run(0.3f);
        Assert.Equal(EGameRoomState.start, game.getGameState());
        Assert.True(PhotonNetwork.inRoom);
        Shoot("B2");
        Assert.NotNull(Scene.Find(Board + "3D/play1/B2/play1-B2/play1_fangkuai_red"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WinPlaysKoShowsThePanelAndStarReportsAndLeavesToTheLobbyOnceStarsAreDone()
    {
        Start();
        PhotonCloud.PeerRpc("gameOverRpc", true);
        Scene.Run(0.1f);
        Assert.True(Scene.Find(Board + "GameOver/ko").gameObject.activeSelf);
        // The win is already counted on the server a tenth of a second later, with the user's
        // integral at 130.
        Assert.Equal(130, GameServer.FindUser("device-0001").integral);
        Scene.Run(1.5f);
        Assert.True(Scene.Find(Board + "GameOver/win").gameObject.activeSelf);
        Assert.False(Scene.Find(Board + "GameOver/lose").gameObject.activeSelf);
        Scene.Click(Board + "GameOver/leaveBtn");
        // The first leave click, made while the stars are still playing, does not leave the room.
        Assert.True(PhotonNetwork.inRoom);
        Scene.Run(1.5f);
        Assert.Equal(Vector3.one, Scene.Find(Board + "GameOver/liansheng/xing_1").localScale);
        Scene.Click(Board + "GameOver/leaveBtn");
        // Once the first star has reached full scale, the same button leaves, and a second later
        // the lobby shows the new integral and a lit first star.
        Assert.False(PhotonNetwork.inRoom);
        Scene.Run(1);
        Assert.Equal(GameStateType.Lobby, Scene.State);
        Assert.Null(Scene.Find("Canvas/Game(Clone)"));
        Assert.Equal("130", Scene.Find("Canvas/Main/LobbyInfoPanel/headImg/integral").GetComponent<Text>().text);
        Assert.Equal(1f, Scene.Find("Canvas/Main/LobbyInfoPanel/liansheng/xing_1").GetComponent<Image>().color.r);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WinAtAStreakOfThreeStartsTheStarsAgain()
    {
        Scene.ToLobby();
        // The streak is set on the server after login but before the match begins.
        GameServer.FindUser("device-0001").liansheng = 3;
        Fight.Begin();
        PhotonCloud.PeerSet("play2Ready", true);
        Scene.Run(3.6f);
        PhotonCloud.PeerRpc("gameOverRpc", true);
        Scene.Run(3.5f);
        Transform stars = Scene.Find(Board + "GameOver/liansheng");
        // Only the first of the three stars is at scale 1 after this win.
        Assert.Equal(new[] { 1f, 0f, 0f }, Enumerable.Range(0, 3).Select(i => stars.GetChild(i).localScale.x));
    }

    [Fact]
    public void WaitScreenButtonLeavesAtOnce()
    {
        Start();
        // 3.2 seconds without heartbeats pauses the game, which makes the Connect panel's leave
        // button clickable.
        Scene.Run(3.2f);
        Scene.Click(Board + "Connect/leaveRoomBtn");
        Assert.False(PhotonNetwork.inRoom);
        Assert.Null(Scene.Find("Canvas/Game(Clone)"));
        Assert.True(Scene.Find("Canvas/Main").gameObject.activeSelf);
        Scene.Run(0.5f);
        Assert.Equal(GameStateType.Lobby, Scene.State);
        Assert.Empty(Engine.Errors);
    }
}
