/*
 * Checks the shared classes outside a match. It covers GameStateManager state changes,
 * ObjectPoolManager's prefab pool, AudioManagerSingleton and GameAudioManager with their pooled
 * sources, and Room's getters and setters. Playing finds the live AudioSource for a clip among a
 * manager's children, so volume and stop checks read the real source.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the own classes carry: the state machine, the object pool, both sound managers and the room helpers.
public class RuleTests
{
    static AudioSource Playing(Component manager, string clip)
    {
        // Returns null when no child source is playing that clip.
        return manager.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == clip);
    }

    [Fact]
    public void LogoutReturnsLoginWhichExitsTheLobbyAndLogsIn()
    {
        Scene.ToLobby();
        Transform panel = Scene.Find("Canvas/Main/LobbyInfoPanel");
        Scene.Click("Canvas/Main/LobbyInfoPanel/settings");
        Scene.Click("Canvas/Main/SettingsPanel/bg/LogoutBtn");
        Assert.Equal(GameStateType.Login, Scene.State);
        // Unity's overloaded == reports the destroyed panel as null, which Assert.Null would not
        // see, so the comparison is asserted instead.
        Assert.True(panel == null);
        Assert.Null(Scene.Find("Canvas/Main/SettingsPanel"));
        Assert.Null(Scene.Find("Canvas/Main/Mask"));
        // Within half a second Login logs in with the same device and reaches the Lobby again.
        Scene.Run(0.5f);
        Assert.Equal(GameStateType.Lobby, Scene.State);
        Assert.NotNull(Scene.Find("Canvas/Main/LobbyInfoPanel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GameOverStaysUntilTold()
    {
        Scene.ToLobby();
        GameStateManager manager = Singleton<GameStateManager>.Instance;
        manager.ChangeGameStateTo(GameStateType.GameOver);
        // A full second of frames leaves GameOver unchanged; only SetStateTo on the current state
        // moves it on, here through EnterLobby to Lobby.
        Scene.Run(1);
        Assert.Equal(GameStateType.GameOver, Scene.State);
        manager.GetCurState().SetStateTo(GameStateType.EnterLobby);
        Scene.Run(0.5f);
        Assert.Equal(GameStateType.Lobby, Scene.State);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PoolGetsGrowsReleasesAndDeletes()
    {
        Scene.Start();
        GameObject prefab = Resources.Load<GameObject>("Game/Effect/Skin0/qiu_blue/Prefab/qiu_blue");
        ObjectPoolManager pools = ObjectPoolManager.Instance;
        // The pool is registered under the name "qiu_blue", which every later call uses.
        pools.CreatePool("qiu_blue", 1, 0, prefab);
        GameObject a = pools.Get("qiu_blue");
        GameObject b = pools.Get("qiu_blue");
        Assert.True(a.activeSelf && b.activeSelf);
        // Two Gets give two distinct active clones, neither of them the prefab itself.
        Assert.NotSame(a, b);
        Assert.NotSame(prefab, a);
        pools.Release("qiu_blue", a);
        Assert.False(a.activeSelf);
        // Release deactivates the object, and the next Get hands back that same object.
        Assert.Same(a, pools.Get("qiu_blue"));
        // A name with no pool gives null.
        Assert.Null(pools.Get("qiu_red"));
        pools.DelPool("qiu_blue");
        Engine.Frame();
        // DelPool destroys the pooled objects; after one frame Unity's == sees them as null, and
        // the name no longer finds a pool.
        Assert.True(a == null && b == null);
        Assert.Null(pools.Get("qiu_blue"));
    }

    [Fact]
    public void SoundManagerStopsShutsDownAndFillsItsPool()
    {
        Scene.Start();
        AudioManagerSingleton am = AudioManagerSingleton.instance;
        am.PlaySound(AudioManagerSingleton.AudioClipName.main_background, AudioManagerSingleton.AudioType.MUSIC, true);
        int tap = am.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, true);
        int vs = am.PlaySound(AudioManagerSingleton.AudioClipName.game_vs, AudioManagerSingleton.AudioType.SFX, true);
        am.PlaySound(AudioManagerSingleton.AudioClipName.game_vs, AudioManagerSingleton.AudioType.SFX, true);
        // Play calls return increasing ids.
        Assert.True(tap >= 0 && vs > tap);

        am.ShutDown(AudioManagerSingleton.AudioType.MUSIC);
        am.PlaySound(AudioManagerSingleton.AudioClipName.game_background, AudioManagerSingleton.AudioType.MUSIC, true);
        // ShutDown of MUSIC silences the music source already playing and also one started
        // afterwards, while the SFX source stays at 1; UnShutDown brings both back to 1.
        Assert.Equal(0, Playing(am, "main_background").volume);
        Assert.Equal(0, Playing(am, "game_background").volume);
        Assert.Equal(1, Playing(am, "btn_tap").volume);
        am.UnShutDown(AudioManagerSingleton.AudioType.MUSIC);
        Assert.Equal(1, Playing(am, "main_background").volume);
        Assert.Equal(1, Playing(am, "game_background").volume);

        am.StopSound(tap);
        Assert.Null(Playing(am, "btn_tap"));
        Assert.NotNull(Playing(am, "game_vs"));
        // Stopping by id ends one source, while stopping by clip name ends every source with that
        // clip, both game_vs copies here.
        am.StopSound(AudioManagerSingleton.AudioClipName.game_vs);
        Assert.Null(Playing(am, "game_vs"));

        for (int i = 0; i < 8; i++)
        {
            Assert.NotEqual(-1, am.PlaySound(AudioManagerSingleton.AudioClipName.btn_tap, AudioManagerSingleton.AudioType.SFX, true));
        }
        // After eight more looping taps, the next request gets -1 instead of an id.
        Assert.Equal(-1, am.PlaySound(AudioManagerSingleton.AudioClipName.game_ko, AudioManagerSingleton.AudioType.SFX));
    }

    [Fact]
    public void GameSoundsMuteChangeVolumeStopAndFillThePool()
    {
        Scene.Start();
        GameAudioManager gm = new GameObject("Game").AddComponent<GameAudioManager>();
        // The manager is added to a new GameObject and initialised before any sound is played.
        gm.Initialize(0, 2);
        int shoot = gm.PlaySound("play1", GameAudioManager.AudioClipName.shoot, GameAudioManager.AudioType.SFX, true);
        int dazhao = gm.PlaySound("play2", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.MUSIC, true, 0.5f);
        Assert.True(shoot >= 0 && dazhao > shoot);
        AudioSource source = Playing(gm, "dazhao");
        // The third argument compares to 3 decimal places.
        Assert.Equal(0.5f, source.volume, 3);
        gm.MuteSound(dazhao);
        Assert.Equal(0, source.volume);
        gm.UnmuteSound(dazhao);
        // Unmute restores the volume the sound had before, 0.5, and ChangeVolume then sets 0.2.
        Assert.Equal(0.5f, source.volume, 3);
        gm.ChangeVolume(dazhao, 0.2f);
        Assert.Equal(0.2f, source.volume, 3);

        gm.StopSound(shoot);
        Assert.Null(Playing(gm, "shoot"));
        for (int i = 0; i < 9; i++)
        {
            Assert.NotEqual(-1, gm.PlaySound("play1", GameAudioManager.AudioClipName.shoot, GameAudioManager.AudioType.SFX, true));
        }
        // After nine more looping shoots the next request gets -1.
        Assert.Equal(-1, gm.PlaySound("play1", GameAudioManager.AudioClipName.attack_head, GameAudioManager.AudioType.SFX));
    }

    [Fact]
    public void RoomKeepsReadyHeadGameOverStoreAndAttackCache()
    {
        Scene.ToLobby();
        // Game over is set on the lobby-time room, and the room made by the match click still
        // reports false.
        PhotonNetwork.room.SetGameOver();
        Scene.Click("Canvas/Main/LobbyInfoPanel/beginBtn/match");
        Scene.Run(0.2f);
        Room room = PhotonNetwork.room;
        Assert.NotNull(room);
        Assert.False(room.GetGameOver());

        room.SetPlayReady("play2");
        Assert.True(room.GetPlayReady("play2"));
        Assert.False(room.GetPlayReady("play1"));
        room.SetHeadImage("play1", "3");
        Assert.Equal("3", room.GetHeadImage("play1"));
        // A player with no head image set reads as "".
        Assert.Equal("", room.GetHeadImage("play2"));

        FangKuaiStore store = new FangKuaiStore();
        store.fangKuaiInfoList.Add(new FangKuaiInfo { objectType = 2, colorType = 3 });
        room.SaveStoreFangKuaiForSelf(store, 1);
        FangKuaiInfo back = room.GetStoreFangKuai(1).fangKuaiInfoList.Single();
        Assert.Equal(2, back.objectType);
        Assert.Equal(3, back.colorType);
        // A slot with nothing saved gives an empty list, not null.
        Assert.Empty(room.GetStoreFangKuai(2).fangKuaiInfoList);

        Assert.Null(room.GetCacheAttackFangKuai("play1"));
        room.addCacheAttackFangKuai("play1", 3);
        room.addCacheAttackFangKuai("play1", 5);
        // The attack cache is null until the first add, then keeps values per player in the order
        // they were added.
        Assert.Equal(new[] { 3, 5 }, room.GetCacheAttackFangKuai("play1"));
        Assert.Null(room.GetCacheAttackFangKuai("play2"));

        room.SetGameOver();
        Assert.True(room.GetGameOver());
        Assert.Empty(Engine.Errors);
    }
}
