/*
 * Runs one two-player Photon match on a 6×8 board of blocks. Update starts initGame once; initGame
 * looks up both players over HTTP and chooses seats and skins, then builds effect pools, turns the
 * scene for the local seat, spawns one block object per cell for each side and marks the player
 * ready in the room. The master client also generates the shared block queue and saves it to the
 * room. Each local action runs here and is then sent to the other client as a buffered RPC
 * carrying the acting player's index, so both clients draw both boards. Two string grids track the
 * local board, and a one-second heartbeat with a three-second timeout pauses and resumes the
 * match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ExitGames.Client.Photon;
using UnityEngine.UI;
using Photon;
using LitJson;
using BestHTTP;

/// <summary>
/// Derives from Photon.MonoBehaviour to get photonView; every [PunRPC] method below is reached
/// through that single view.
/// </summary>
public class GameScript : Photon.MonoBehaviour
{
    /// <summary>
    /// Makes Update start initGame once, on the first frame only.
    /// </summary>
    private bool init = false;
    /// <summary>
    /// Maps skin codes from the user-info reply to the local skin index that getCommonEffetPrefab
    /// puts into "Skin" + index paths; filled in initGame.
    /// </summary>
    private Dictionary<int, int> skinCodeMap;
    //双方玩家头像
    public string play1HeadImage;
    public string play2HeadImage;
    //双方玩家名
    public string play1Name;
    public string play2Name;
    //玩家pin值
    public string play1Pin;
    public string play2Pin;
    //玩家分数
    public int play1Score;
    public int play2Score;
    //玩家连胜次数
    public int play1LianSheng;
    public int play2LianSheng;
    /// <summary>
    /// Taken from this GameObject in createGameObjectPool and set up with both skin ids there, so
    /// it is null until the HTTP callback runs.
    /// </summary>
    public GameAudioManager gameAudioManager;
    /// <summary>
    /// One countdown bar per player, found in startGameReady; the RPC handlers pick between them by
    /// comparing the play index string with "play1".
    /// </summary>
    private FangKuaiCountDownScript fangKuaiCountDownScript1;
    private FangKuaiCountDownScript fangKuaiCountDownScript2;
    /// <summary>
    /// One pack script per player; startGameReady turns runUpdate on only for the local player's,
    /// so the other side changes only through packFangkuaiRpc.
    /// </summary>
    private PackScript packScript1;
    private PackScript packScript2;
    /// <summary>
    /// Shooter objects are taken from the "play1_shoot" and "play2_shoot" pools in startGameReady,
    /// so those pools must exist before it runs.
    /// </summary>
    private FangKuaiShootScript fangKuaiShootScript1;
    private FangKuaiShootScript fangKuaiShootScript2;
    public GameOverScript gameOverScript;
    //游戏连接倒计时
    ConnectCountDownScript connectCountDownScript;
    /// <summary>
    /// Board occupancy, 6 rows (letters A–F, index 0–5) by 8 columns (1–8, index 0–7);
    /// setPositionIndex writes entries as "objectType-colorType-cellIndex", and null or empty marks
    /// a free cell for getPositionEmptyIndexList and gameOverCheck.
    /// </summary>
    private string[,] positionInfoList = new string[6, 8];
    /// <summary>
    /// Same 6×8 grid, written as "cellIndex-objectType-colorType-freeze"; the Calculate* scans
    /// split on '-' and parse fields 1 to 3 by position, so any change to the field order must be
    /// made in every writer and reader together.
    /// </summary>
    private string[,] positionInfoListCalculate = new string[6, 8];
    /// <summary>
    /// Queue of incoming attack sizes; the AddAttackFangKuaiForPlayer RPC appends to it and
    /// removeByAttackFangKuai takes from the front.
    /// </summary>
    private List<int> selfByAttackFangKuai = new List<int>();
    //方块连击音效类
    private FangKuaiComboScript fangKuaiComboScript;
    //双方头像位置
    public Transform head1;
    public Transform head2;
    //大招位置
    public Transform daZhao1;
    public Transform daZhao2;
    //方块索引位置人工转换
    Dictionary<string, Vector2> fangKuaiIndexMap;

    /// <summary>
    /// Block scripts per cell for play1 and play2, keyed by the seat child's name;
    /// buildNormalAndSeat fills them one cell per frame, and until then getNormalFangKuai returns
    /// null for cells not yet built.
    /// </summary>
    Dictionary<string, FangKuaiNormalScript> fangKuai1ScriptMap;
    Dictionary<string, FangKuaiNormalScript> fangKuai2ScriptMap;

    /// <summary>
    /// "play1" or "play2" for the local client, null until the user-info callback sets it; every
    /// mirrored RPC passes it so the receiver applies the action to the same player's side.
    /// </summary>
    public string playIndex = null;
    /// <summary>
    /// Reset to true by againStartGame; other scripts read and change it only through the getter
    /// and setter.
    /// </summary>
    private bool isNeedFillFangKuai = true;
    /// <summary>
    /// Block queue loaded from the room by Update once the state is start; GetOneStoreFangKuai
    /// reads the front and RemoveStoreFangKuai removes it.
    /// </summary>
    private FangKuaiStore fangKuaiStore;

    /// <summary>
    /// Set to empty in initGame; Update sends heartbeats, checks the connection and loads the queue
    /// only while it is start, pause comes from a lost connection or a missed heartbeat, and
    /// gameOverRpc sets end.
    /// </summary>
    private EGameRoomState gameState;
    private string shootIndex;
    private bool isCanClick;
    public bool isPlay = false;

    public string roomName;

    public int play1SkinId = 0;
    public int play2SkinId = 0;

    //游戏背景音乐
    public int gameBackgRoundSoundId = 0;

    /// <summary>
    /// Seconds since this client last sent a heartbeat; otherPlayHeartTime below counts seconds
    /// since one was last received. Both advance only while the state is start.
    /// </summary>
    private float selfHeartTime;
    private float otherPlayHeartTime;

    /// <summary>
    /// Coroutine that does its setup at once and then yields a single time; seating, pool creation,
    /// board building and the ready signal all happen later, inside the HTTP callback.
    /// </summary>
    private IEnumerator initGame()
    {
        roomName = PhotonNetwork.room.Name;
        gameState = EGameRoomState.empty;
        //初始化区域字符串对应关系
        fangKuaiIndexMap = new Dictionary<string, Vector2>();
        // Builds keys "A1" to "F8" for zero-based (row, column) pairs; for example "C4" maps to
        // (2, 3). That gives 48 keys, one per cell, and getPositionLetterIndex(int, int) gives the
        // reverse.
        string[] vertical = { "A", "B", "C", "D", "E", "F" };
        for (int a = 0; a < 6; a++)
        {
            for (int b = 0; b < 8; b++)
            {
                fangKuaiIndexMap.Add(vertical[a] + "" + (b + 1), new Vector2(a, b));
            }
        }

        // Skin codes not in this map leave tempSkinId at 0 through TryGetValue, so unknown codes
        // use skin folder 0.
        skinCodeMap = new Dictionary<int, int>();
        skinCodeMap.Add(10001, 0);
        skinCodeMap.Add(10002, 1);
        skinCodeMap.Add(10003, 2);
        // Reset here so that when the reply holds fewer than two players, both sides keep skin 0
        // in createGameObjectPool.
        play1SkinId = 0;
        play2SkinId = 0;

        play1HeadImage = "1";//引导关不加载玩家图像，默认一个
        play2HeadImage = "1";

        // Collects the local pin and the first other player's pin and sends them as one
        // comma-joined value; a player with no "pin" property is left out of the query.
        List<string> userIds = new List<string>();
        object myUserPin;
        if (PhotonNetwork.player.CustomProperties.TryGetValue("pin", out myUserPin))
        {
            userIds.Add(myUserPin.ToString());
        }
        object otherUserPin;
        // Needs the opponent already in the room: with no other players, indexing [0] throws
        // before any request is sent.
        if (PhotonNetwork.otherPlayers[0].CustomProperties.TryGetValue("pin", out otherUserPin))
        {
            userIds.Add(otherUserPin.ToString());
        }

        // Seating and skins are only set when the reply holds both players; with no reply, an error
        // reply or an empty one the room's master takes play1 and the other player play2, both skins
        // stay 0 and the setup below still runs.
        HttpHelper.Instance.getUserInfos(String.Join(",", userIds.ToArray()), (HTTPRequest request, HTTPResponse response) =>
        {
            // Stays null when there is no reply, when the body is empty or when it does not parse
            // as a user list; all of these go to the fallback seating below.
            List<UserInfo> list = null;
            if (response != null && response.DataAsText != null && response.DataAsText != string.Empty)
            {
                try
                {
                    list = JsonMapper.ToObject<List<UserInfo>>(response.DataAsText);
                }
                catch (JsonException)
                {
                    // An error page leaves no list, as no reply does.
                }
            }
            // Seating depends only on the values: the higher integral becomes play1, and on equal
            // integrals the higher userId does. For example, integrals 120 and 90 make the 120
            // player play1 whichever position the reply gives them, so the two clients end up with
            // opposite playIndex values.
            if (list != null && list.Count > 1)
            {
                UserInfo user1 = list[0];
                UserInfo user2 = list[1];
                //根据分数、ID确定双方的首发。
                if (user1.integral > user2.integral)
                {
                    //list[0]是1p;
                    if (user1.pin == myUserPin.ToString())
                    {
                        playIndex = "play1";
                        play1Pin = user1.pin;
                        play2Pin = user2.pin;
                    }
                    else
                    {
                        playIndex = "play2";
                        play1Pin = user2.pin;
                        play2Pin = user1.pin;
                    }
                }
                else if (user1.integral < user2.integral)
                {
                    //list[0]是2p;
                    if (user1.pin == myUserPin.ToString())
                    {
                        playIndex = "play2";
                        play1Pin = user2.pin;
                        play2Pin = user1.pin;
                    }
                    else
                    {
                        playIndex = "play1";
                        play1Pin = user1.pin;
                        play2Pin = user2.pin;
                    }
                }
                else if (user1.userId > user2.userId)
                {
                    //list[0]是1p;
                    if (user1.pin == myUserPin.ToString())
                    {
                        playIndex = "play1";
                        play1Pin = user1.pin;
                        play2Pin = user2.pin;
                    }
                    else
                    {
                        playIndex = "play2";
                        play1Pin = user2.pin;
                        play2Pin = user1.pin;
                    }
                }
                else
                {
                    //list[0]是2p;
                    if (user1.pin == myUserPin.ToString())
                    {
                        playIndex = "play2";
                        play1Pin = user2.pin;
                        play2Pin = user1.pin;
                    }
                    else
                    {
                        playIndex = "play1";
                        play1Pin = user1.pin;
                        play2Pin = user2.pin;
                    }
                }
                // Sends each reply entry to the seat whose pin it matches; entries that match
                // neither pin are ignored, and a seat with no matching entry keeps its defaults.
                foreach (UserInfo info in list)
                {
                    int tempSkinId = 0;
                    // An unknown skin code leaves tempSkinId at 0.
                    skinCodeMap.TryGetValue(info.skinCode, out tempSkinId);
                    if (play1Pin == info.pin)
                    {
                        play1SkinId = tempSkinId;
                        play1HeadImage = info.headImg.ToString();
                        play1Name = info.nickName;
                        play1Score = info.integral;
                        play1LianSheng = info.liansheng;
                    }
                    else if (play2Pin == info.pin)
                    {
                        play2SkinId = tempSkinId;
                        play2HeadImage = info.headImg.ToString();
                        play2Name = info.nickName;
                        play2Score = info.integral;
                        play2LianSheng = info.liansheng;
                    }
                }
            }
            else
            {
                playIndex = PhotonNetwork.isMasterClient ? "play1" : "play2";
            }
            // Order matters: the pools need the final skin ids, and startGameReady takes desk
            // skins and shooters from those pools. The board spawn then runs over the following
            // frames, and only after that is the seat announced to the room.
            createGameObjectPool();
            startGameReady();
            StartCoroutine(buildNormalAndSeat());
            PhotonNetwork.room.SetPlayReady(playIndex);
            // The returned id is kept so gameOverRpc can stop this looping track.
            gameBackgRoundSoundId = AudioManagerSingleton.instance.PlaySound(AudioManagerSingleton.AudioClipName.game_background,
                AudioManagerSingleton.AudioType.MUSIC, true, 0.5f);
        });

        // One yield so the method can run as a coroutine; the HTTP callback may fire later.
        yield return 0;
    }

    //创建对象池
    public void createGameObjectPool()
    {
        // Each entry is {effect name, owner (0 shared, 1 play1, 2 play2), skin id, pool size}. For
        // example, {fangkuai_red, 2, play2SkinId, 10} builds pool "play2_fangkuai_red" with 10
        // slots from Game/Effect/Skin{play2SkinId}/fangkuai_red/Prefab/fangkuai_red.
        List<object[]> list = new List<object[]>();
        // Shared entries load skin 0 and their pools carry no player prefix.
        list.Add(new object[] { ECommonEffectName.zhadan, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.zhadan_baozha, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.zhadan_hint, 0, 0, 5 });

        list.Add(new object[] { ECommonEffectName.qiu_red, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_yellow, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_blue, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_green, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_baozha_red, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_baozha_yellow, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_baozha_blue, 0, 0, 5 });
        list.Add(new object[] { ECommonEffectName.qiu_baozha_green, 0, 0, 5 });

        // 48 slots, one for each cell of the 6×8 board.
        list.Add(new object[] { ECommonEffectName.baseseat_blue, 0, 0, 48 });
        list.Add(new object[] { ECommonEffectName.baseseat_red, 0, 0, 48 });

        // Per-player entries use that player's skin id, so each side's effects follow its owner's
        // skin on both clients.
        list.Add(new object[] { ECommonEffectName.clock_red, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_yellow, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_blue, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_green, 1, play1SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.clock_red, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_yellow, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_blue, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.clock_green, 2, play2SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.chuansongmen_blue, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.chuansongmen_red, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.dazhao, 1, play1SkinId, 2 });
        list.Add(new object[] { ECommonEffectName.dazhao, 2, play2SkinId, 2 });

        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_red, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_yellow, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_blue, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_green, 1, play1SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_red, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_yellow, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_blue, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_baozha_green, 2, play2SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.fangkuai_red, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_yellow, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_blue, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_green, 1, play1SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.fangkuai_red, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_yellow, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_blue, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.fangkuai_green, 2, play2SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.acttck_tuowei_blue, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_red, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_yellow, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_green, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_blue, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_red, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_yellow, 2, play2SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_tuowei_green, 2, play2SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.acttck_head, 1, play1SkinId, 10 });
        list.Add(new object[] { ECommonEffectName.acttck_head, 2, play2SkinId, 10 });

        list.Add(new object[] { ECommonEffectName.desk_skin, 1, play1SkinId, 1 });
        list.Add(new object[] { ECommonEffectName.desk_skin, 2, play2SkinId, 1 });

        list.Add(new object[] { ECommonEffectName.shoot, 1, play1SkinId, 4 });
        list.Add(new object[] { ECommonEffectName.shoot, 2, play2SkinId, 4 });

        list.Add(new object[] { ECommonEffectName.shoot_effet, 1, play1SkinId, 4 });
        list.Add(new object[] { ECommonEffectName.shoot_effet, 2, play2SkinId, 4 });

        // The pool name built here is what getObjectFromPool, playCommonEffet and
        // delGameObjectPool use, so a new entry must use the same prefix rule everywhere.
        foreach (object[] model in list)
        {
            string poolName;
            if ((int)model[1] == 1)
            {
                poolName = "play1_" + model[0].ToString();
            }
            else if ((int)model[1] == 2)
            {
                poolName = "play2_" + model[0].ToString();
            }
            else
            {
                poolName = model[0].ToString();
            }
            // Resources.Load gives null when the prefab is missing; that pool is then skipped, and
            // later requests for it reach ObjectPoolManager without a pool.
            GameObject poolPrefab = getCommonEffetPrefab((int)model[2], (ECommonEffectName)model[0]);
            if (poolPrefab != null)
            {
                ObjectPoolManager.Instance.CreatePool(poolName, (int)model[3], 0, poolPrefab);
            }
        }
        // Done here because the skin ids are final only once the user-info callback has run.
        gameAudioManager = this.GetComponent<GameAudioManager>();
        gameAudioManager.Initialize(play1SkinId, play2SkinId);
    }

    //删除对象池
    public void delGameObjectPool()
    {
        // Names must match those built in createGameObjectPool: shared effects have no prefix and
        // per-player ones start with "play1_" or "play2_". A pool added there needs a matching
        // line here. OnDestroy calls this.
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.zhadan.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.zhadan_baozha.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.zhadan_hint.ToString());

        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_red.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_yellow.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_blue.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_green.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_baozha_red.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_baozha_yellow.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_baozha_blue.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.qiu_baozha_green.ToString());

        ObjectPoolManager.Instance.DelPool(ECommonEffectName.baseseat_blue.ToString());
        ObjectPoolManager.Instance.DelPool(ECommonEffectName.baseseat_red.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.clock_red.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.clock_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.clock_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.clock_green.ToString());

        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.clock_red.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.clock_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.clock_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.clock_green.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.chuansongmen_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.chuansongmen_red.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.dazhao.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.dazhao.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_red.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_baozha_green.ToString());

        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_red.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_baozha_green.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_red.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.fangkuai_green.ToString());

        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_red.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.fangkuai_green.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_red.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.acttck_tuowei_green.ToString());

        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_blue.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_red.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_yellow.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.acttck_tuowei_green.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.acttck_head.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.acttck_head.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.desk_skin.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.desk_skin.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.shoot.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.shoot.ToString());

        ObjectPoolManager.Instance.DelPool("play1_" + ECommonEffectName.shoot_effet.ToString());
        ObjectPoolManager.Instance.DelPool("play2_" + ECommonEffectName.shoot_effet.ToString());
    }

    //初始化方块和座位
    private IEnumerator buildNormalAndSeat()
    {
        // Expects "3D/play1" and "3D/play2" to each hold at least 48 children, one per cell;
        // lookups by cell strings such as "A1" succeed only if those children have the same names.
        Transform playSeat1 = transform.Find("3D").Find("play1");
        Transform playSeat2 = transform.Find("3D").Find("play2");
        // Loaded straight from Resources and instantiated directly rather than taken from the
        // baseseat pools.
        GameObject baseSeat = Resources.Load<GameObject>("Game/Prefab/BaseSeat");
        GameObject fangKuai = (GameObject)Resources.Load("Game/Prefab/FangKuai");
        fangKuai1ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        fangKuai2ScriptMap = new Dictionary<string, FangKuaiNormalScript>();
        for (int seatIndex = 0; seatIndex < 48; seatIndex++)
        {
            Transform seat1 = playSeat1.GetChild(seatIndex);
            Transform seat2 = playSeat2.GetChild(seatIndex);


            GameObject baseSeatNew1 = Instantiate(baseSeat);
            GameObject baseSeatNew2 = Instantiate(baseSeat);
            // After parenting, the local transform is reset so the base sits exactly on its seat.
            baseSeatNew1.transform.parent = seat1.transform;
            baseSeatNew1.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew1.transform.localScale = new Vector3(1, 1, 1);
            baseSeatNew1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            baseSeatNew2.transform.parent = seat2.transform;
            baseSeatNew2.transform.localPosition = new Vector3(0, 0, 0);
            baseSeatNew2.transform.localScale = new Vector3(1, 1, 1);
            baseSeatNew2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

            // Named "play1-" plus the seat name and raised 0.5 above the seat; its script is added
            // to the play1 map under the bare seat name.
            GameObject normal1 = Instantiate(fangKuai);
            normal1.name = "play1-" + seat1.name;
            normal1.transform.parent = seat1;
            normal1.transform.localPosition = new Vector3(0, 0.5f, 0);
            normal1.transform.localScale = new Vector3(1, 1, 1);
            normal1.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            fangKuai1ScriptMap.Add(seat1.name, normal1.GetComponent<FangKuaiNormalScript>());

            GameObject normal2 = Instantiate(fangKuai);
            normal2.name = "play2-" + seat2.name;
            normal2.transform.parent = seat2;
            normal2.transform.localPosition = new Vector3(0, 0.5f, 0);
            normal2.transform.localScale = new Vector3(1, 1, 1);
            normal2.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            fangKuai2ScriptMap.Add(seat2.name, normal2.GetComponent<FangKuaiNormalScript>());

            // Builds one seat pair per frame, so the full board takes 48 frames; RPCs that arrive
            // for cells not yet built find no script and are skipped.
            yield return new WaitForEndOfFrame();
        }
    }

    //开始准备游戏
    public void startGameReady()
    {
        // Both clients run this same assignment, so RPCs sent from one reach the view with the
        // same id on the other.
        photonView.viewID = 1000;
        Transform ui2D_desk = this.transform.Find("2D").Find("Desk");
        // Desk skins come from the "play1_desk_skin" and "play2_desk_skin" pools, one slot each,
        // so the pools must already exist.
        getObjectFromPool("play1_" + ECommonEffectName.desk_skin, ui2D_desk.Find("DeskSkin_play1"));
        getObjectFromPool("play2_" + ECommonEffectName.desk_skin, ui2D_desk.Find("DeskSkin_play2"));
        // The play1 client keeps the default orientation. The play2 client turns the 3D board and
        // the 2D desk, progress and head UI by 180 degrees, so the two clients view the same
        // layout from opposite sides.
        if (this.playIndex == "play1")
        {
            this.transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
            ui2D_desk.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.transform.Find("2D").Find("Process").localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            this.transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            head1 = this.transform.Find("2D").Find("Head").Find("Head1");
            head1.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
            head2 = this.transform.Find("2D").Find("Head").Find("Head2");
            head2.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        }
        else
        {
            this.transform.Find("3D").localRotation = Quaternion.Euler(new Vector3(90, 0, 180));
            ui2D_desk.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            this.transform.Find("2D").Find("Process").localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            this.transform.Find("2D").Find("Head").localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            head1 = this.transform.Find("2D").Find("Head").Find("Head1");
            head1.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            head2 = this.transform.Find("2D").Find("Head").Find("Head2");
            head2.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }

        // Tagging each bar with its player index lets it report for the right side.
        fangKuaiCountDownScript1 = this.transform.Find("2D").Find("Process").Find("Process1").GetComponent<FangKuaiCountDownScript>();
        fangKuaiCountDownScript1.playIndex = "play1";
        fangKuaiCountDownScript2 = this.transform.Find("2D").Find("Process").Find("Process2").GetComponent<FangKuaiCountDownScript>();
        fangKuaiCountDownScript2.playIndex = "play2";

        // The pack script sits on the first child of Pack1 and Pack2.
        Transform packTr1 = this.transform.Find("3D").Find("Pack1").GetChild(0);
        packScript1 = packTr1.GetComponent<PackScript>();
        packScript1.playIndex = "play1";

        Transform packTr2 = this.transform.Find("3D").Find("Pack2").GetChild(0);
        packScript2 = packTr2.GetComponent<PackScript>();
        packScript2.playIndex = "play2";

        Transform shootTr1 = this.transform.Find("3D").Find("ShootFangKuai1");
        // getObjectFromPool returns null when the pool is missing, and GetComponent on that null
        // would then throw.
        Transform shootChildTr1 = getObjectFromPool("play1_" + ECommonEffectName.shoot, shootTr1);
        fangKuaiShootScript1 = shootChildTr1.GetComponent<FangKuaiShootScript>();
        fangKuaiShootScript1.playIndex = "play1";

        Transform shootTr2 = this.transform.Find("3D").Find("ShootFangKuai2");
        Transform shootChildTr2 = getObjectFromPool("play2_" + ECommonEffectName.shoot, shootTr2);
        fangKuaiShootScript2 = shootChildTr2.GetComponent<FangKuaiShootScript>();
        fangKuaiShootScript2.playIndex = "play2";

        //GameOver UI
        Transform gameOverUI = this.transform.Find("GameOver");
        gameOverScript = gameOverUI.GetComponent<GameOverScript>();
        //Combo
        fangKuaiComboScript = this.transform.Find("2D").Find("Combo").GetComponent<FangKuaiComboScript>();
        daZhao1 = this.transform.Find("3D").Find("DaZhao1");
        daZhao2 = this.transform.Find("3D").Find("DaZhao2");


        head1 = this.transform.Find("2D").Find("Head").Find("Head1");
        head2 = this.transform.Find("2D").Find("Head").Find("Head2");

        // Only the local player's pack and shooter run their own update; the opponent's are moved
        // only by the pack and shoot RPCs.
        if (this.playIndex == "play1")
        {
            packScript1.runUpdate = true;
            fangKuaiShootScript1.runUpdate = true;
        }
        else
        {
            packScript2.runUpdate = true;
            fangKuaiShootScript2.runUpdate = true;
        }
        //Connect Wait UI
        Transform connectTransform = this.transform.Find("Connect");
        connectCountDownScript = connectTransform.GetComponent<ConnectCountDownScript>();
        // Only the master generates the block queue; it is saved to the room, and Update on each
        // client loads it from there.
        if (PhotonNetwork.isMasterClient)
        {
            productFangKuai();
        }

        Debug.Log("-------------game---------startGame-------finish-------");
    }

    //game再来一局
    public void againStartGame()
    {
        // Resets per-round flags and timers; the state goes back to start only from pause, which
        // is how heartJump recovers a paused match.
        isNeedFillFangKuai = true;
        shootIndex = null;
        isCanClick = true;
        selfHeartTime = 0;
        otherPlayHeartTime = 0;
        if (getGameState() == EGameRoomState.pause)
        {
            setGameState(EGameRoomState.start);
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // The first frame starts initGame; the flag keeps it from starting again.
        if (!init)
        {
            StartCoroutine(initGame());
            init = true;
        }
        // Loads the shared queue once the match is in start and none is held; the argument 1
        // matches the one productFangKuai saves under.
        if (PhotonNetwork.inRoom && getGameState() == EGameRoomState.start && fangKuaiStore == null)
        {
            fangKuaiStore = PhotonNetwork.room.GetStoreFangKuai(1);
        }
        // Losing the Photon connection during play pauses the match and shows the wait screen for
        // this client.
        if (!PhotonNetwork.connected && getGameState() == EGameRoomState.start)
        {
            setGameState(EGameRoomState.pause);
            connectCountDownScript.startWait("self");
        }

        if (getGameState() == EGameRoomState.start)
        {
            // Every second in start, sends an unbuffered heartbeat to the other client, whose
            // heartJump resets its timeout.
            selfHeartTime += Time.deltaTime;
            if (selfHeartTime > 1)
            {
                photonView.RPC("heartJump", PhotonTargets.Others);
                selfHeartTime = 0;
            }
            //两方对战心跳
            otherPlayHeartTime += Time.deltaTime;
            // More than 3 seconds without a heartbeat pauses the match and shows the wait screen
            // for the opponent. While paused, neither timer advances and no heartbeats are sent
            // from this client.
            if (otherPlayHeartTime > 3)
            {
                setGameState(EGameRoomState.pause);
                connectCountDownScript.startWait("other");
            }
        }
    }

    //收到对方心跳
    [PunRPC]
    public void heartJump()
    {
        // A heartbeat clears the timeout; if this client was paused, againStartGame sets the state
        // back to start.
        otherPlayHeartTime = 0;
        if (getGameState() == EGameRoomState.pause)
        {
            againStartGame();
        }
    }

    public void OnDestroy()
    {
        // Releases the pools created at setup so none outlive this scene object.
        Debug.Log("----------Destory---------game---");
        delGameObjectPool();
    }

    //生成游戏中方块
    public void productFangKuai()
    {
        // Builds 20 batches of 24 entries, 480 in all, each drawn at random from a pool without
        // replacement. Batch 1 gives 18 type 1, 5 type 2 and 1 type 3. Its first 5 entries are
        // always type 1, and the type 3 entry falls among its last 4.
        List<FangKuaiInfo> mainList = new List<FangKuaiInfo>();
        for (int a = 1; a <= 20; a++)
        {
            if (a == 1)
            {
                List<FangKuaiInfo> list1 = new List<FangKuaiInfo>();
                for (int b = 1; b <= 24; b++)
                {
                    // At b=1, five type 1 entries are added and then drawn out at b=1..5, which
                    // empties list1.
                    if (b == 1)
                    {
                        for (int c = 1; c <= 5; c++)
                        {
                            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
                            fangKuaiInfo1.ObjectType = 1;
                            fangKuaiInfo1.ColorType = UnityEngine.Random.Range(1, 5);
                            list1.Add(fangKuaiInfo1);
                        }
                    }
                    if (b <= 5)
                    {
                        FangKuaiInfo fangKuaiInfo2 = list1[UnityEngine.Random.Range(0, list1.Count)];
                        list1.Remove(fangKuaiInfo2);
                        mainList.Add(fangKuaiInfo2);
                    }
                    if (b == 6)
                    {
                        // At b=6, 13 type 1 and 5 type 2 entries make 18; draws at b=6..20 take
                        // 15, so 3 are left.
                        for (int c = 1; c <= 13; c++)
                        {
                            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
                            fangKuaiInfo1.ObjectType = 1;
                            fangKuaiInfo1.ColorType = UnityEngine.Random.Range(1, 5);
                            list1.Add(fangKuaiInfo1);
                        }
                        for (int c = 1; c <= 5; c++)
                        {
                            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
                            fangKuaiInfo1.ObjectType = 2;
                            fangKuaiInfo1.ColorType = UnityEngine.Random.Range(1, 5);
                            list1.Add(fangKuaiInfo1);
                        }
                    }
                    if (5 < b && b <= 20)
                    {
                        FangKuaiInfo fangKuaiInfo2 = list1[UnityEngine.Random.Range(0, list1.Count)];
                        list1.Remove(fangKuaiInfo2);
                        mainList.Add(fangKuaiInfo2);
                    }
                    //第21个就是bomb
                    if (b == 21)
                    {
                        // Adds exactly one type 3 (color 0) to the 3 left over; draws at b=21..24
                        // then take all 4.
                        for (int c = 1; c <= 1; c++)
                        {
                            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
                            fangKuaiInfo1.ObjectType = 3;
                            fangKuaiInfo1.ColorType = 0;
                            list1.Add(fangKuaiInfo1);
                        }
                    }
                    if (b > 20)
                    {
                        FangKuaiInfo fangKuaiInfo2 = list1[UnityEngine.Random.Range(0, list1.Count)];
                        list1.Remove(fangKuaiInfo2);
                        mainList.Add(fangKuaiInfo2);
                    }
                }
            }
            if (a > 1)
            {
                List<FangKuaiInfo> list2;
                // Later batches use this mix of type 1, 2 and 3: batch 2 is 16/7/1, batches 3–4
                // are 15/7/2, 5–6 are 14/8/2, 7–8 are 13/9/2 and 9–20 are 12/10/2. Each sums to
                // 24, so the 24 draws below empty the list.
                if (a == 2)
                {
                    list2 = getRamdomList(16, 7, 1);
                }
                else if (a == 3)
                {
                    list2 = getRamdomList(15, 7, 2);
                }
                else if (a == 4)
                {
                    list2 = getRamdomList(15, 7, 2);
                }
                else if (a == 5)
                {
                    list2 = getRamdomList(14, 8, 2);
                }
                else if (a == 6)
                {
                    list2 = getRamdomList(14, 8, 2);
                }
                else if (a == 7)
                {
                    list2 = getRamdomList(13, 9, 2);
                }
                else if (a == 8)
                {
                    list2 = getRamdomList(13, 9, 2);
                }
                else
                {
                    list2 = getRamdomList(12, 10, 2);
                }

                for (int b = 1; b <= 24; b++)
                {

                    // Removing a random element each time gives a random order for the batch.
                    FangKuaiInfo fangKuaiInfo2 = list2[UnityEngine.Random.Range(0, list2.Count)];
                    list2.Remove(fangKuaiInfo2);
                    mainList.Add(fangKuaiInfo2);
                }
            }
        }
        // A local that shadows the field; the master's field is filled later by Update from the
        // room, like the other client's.
        FangKuaiStore fangKuaiStore = new FangKuaiStore();
        fangKuaiStore.fangKuaiInfoList = mainList;
        PhotonNetwork.room.SaveStoreFangKuaiForSelf(fangKuaiStore, 1);
    }

    //根据方块数，球数，炸弹数，返回随机种子列表
    public List<FangKuaiInfo> getRamdomList(int fangKuangCount, int qiuCount, int boomCount)
    {
        // Returns the entries grouped in order (type 1, then type 2, then type 3); callers
        // randomize by drawing. Type 1 and 2 colors come from Random.Range(1, 5), so they lie in
        // 1..4; type 3 uses color 0. The total count is the sum of the three arguments.
        List<FangKuaiInfo> retList = new List<FangKuaiInfo>();
        for (int i = 1; i <= fangKuangCount; i++)
        {
            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
            fangKuaiInfo1.ObjectType = 1;
            fangKuaiInfo1.ColorType = UnityEngine.Random.Range(1, 5);
            retList.Add(fangKuaiInfo1);
        }
        for (int i = 1; i <= qiuCount; i++)
        {
            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
            fangKuaiInfo1.ObjectType = 2;
            fangKuaiInfo1.ColorType = UnityEngine.Random.Range(1, 5);
            retList.Add(fangKuaiInfo1);
        }
        for (int i = 1; i <= boomCount; i++)
        {
            FangKuaiInfo fangKuaiInfo1 = new FangKuaiInfo();
            fangKuaiInfo1.ObjectType = 3;
            fangKuaiInfo1.ColorType = 0;
            retList.Add(fangKuaiInfo1);
        }
        return retList;
    }

    public void attackPlay(int addCount)
    {
        // Only the other client queues this count, through AddAttackFangKuaiForPlayer; being
        // buffered, it is also replayed to players who join the room later.
        photonView.RPC("AddAttackFangKuaiForPlayer", PhotonTargets.OthersBuffered, addCount);
    }

    [PunRPC]
    public void AddAttackFangKuaiForPlayer(int count)
    {
        selfByAttackFangKuai.Add(count);
    }

    //通知
    public void countDownStart()
    {
        // Runs the handler locally first, then sends it with the same play index, so both clients
        // start the countdown bar of the acting player.
        countDownStartRpc(this.playIndex);
        photonView.RPC("countDownStartRpc", PhotonTargets.OthersBuffered, this.playIndex);
    }

    //通知2
    [PunRPC]
    void countDownStartRpc(string playIndexStr)
    {
        // Any index other than "play1" drives the play2 bar.
        if (playIndexStr == "play1")
        {
            fangKuaiCountDownScript1.startCountDown();
        }
        else
        {
            fangKuaiCountDownScript2.startCountDown();
        }
    }

    //通知
    public void countDownClear()
    {
        // Same local-then-remote pattern as countDownStart, ending the acting player's countdown
        // on both clients.
        countDownClearRpc(this.playIndex);
        photonView.RPC("countDownClearRpc", PhotonTargets.OthersBuffered, this.playIndex);
    }

    //通知2
    [PunRPC]
    void countDownClearRpc(string playIndexStr)
    {
        if (playIndexStr == "play1")
        {
            fangKuaiCountDownScript1.endCountDown();
        }
        else
        {
            fangKuaiCountDownScript2.endCountDown();
        }
    }

    public void gameOver(bool isWin)
    {
        // Works out both seat strings from the local result.
        string winPlayIndex = null;
        string losePlayIndex = null;
        if (isWin)
        {
            winPlayIndex = this.playIndex;
            if (this.playIndex == "play1")
            {
                losePlayIndex = "play2";
            }
            else
            {
                losePlayIndex = "play1";
            }
        }
        else
        {
            losePlayIndex = this.playIndex;
            if (this.playIndex == "play1")
            {
                winPlayIndex = "play2";
            }
            else
            {
                winPlayIndex = "play1";
            }
        }
        // The local client gets isWin and the other gets its negation, so each shows its own
        // result.
        gameOverRpc(isWin);
        photonView.RPC("gameOverRpc", PhotonTargets.OthersBuffered, !isWin);
    }

    [PunRPC]
    public void gameOverRpc(bool isWin)
    {
        // Stops the music started in initGame; the end state stops heartbeats and timeouts in
        // Update.
        AudioManagerSingleton.instance.StopSound(gameBackgRoundSoundId);
        this.setGameState(EGameRoomState.end);
        gameOverScript.doGameOver(isWin);
    }

    /// <summary>
    /// Handles placing one piece on the local board. The calculation grid is written first,
    /// unfrozen, so the scans below see the new piece. Type 1 is only shown. Type 2 clears itself
    /// and its connected group, and type 3 clears its 3×3 block. The grids are updated before the
    /// RPC so local state is final when the other client hears of it.
    /// </summary>
    public void showOneNormalFangKuai(string fangkuaiIndexStr, int productType, int objectType, int colorType)
    {
        setPositionIndexForCalculate(fangkuaiIndexStr, objectType, colorType, false);
        if (objectType == 1)
        {
            initNormalFangKuai(this.playIndex, fangkuaiIndexStr, productType, objectType, colorType);
            photonView.RPC("initNormalFangKuai", PhotonTargets.OthersBuffered, this.playIndex, fangkuaiIndexStr, productType, objectType, colorType);
        }
        else if (objectType == 2)
        {
            // The type 2 piece's own cell goes in first; calculateXiaoChu then adds every type 1
            // cell of the same color joined to it orthogonally through unfrozen cells.
            List<string> yinBaoList = new List<string>();
            yinBaoList.Add(fangkuaiIndexStr);
            calculateXiaoChu(yinBaoList, fangkuaiIndexStr, objectType, colorType);
            // The ToArray copy passes a fixed set to each step; each cleared cell is removed from
            // both grids.
            foreach (string fanAngIndex in yinBaoList.ToArray())
            {
                removePositionInfo(fanAngIndex);
            }
            yinBaoPlay(this.playIndex, fangkuaiIndexStr, objectType, colorType, yinBaoList.ToArray());
            photonView.RPC("yinBaoPlay", PhotonTargets.OthersBuffered, this.playIndex, fangkuaiIndexStr, objectType, colorType, yinBaoList.ToArray());
            // Count minus one leaves out the type 2 piece. For example, a red piece next to two
            // red blocks, one of which touches a third, gives 4 entries, so a 3 combo and an
            // attack of 3.
            if (yinBaoList.Count - 1 > 0)
            {
                fangKuaiComboScript.addCombo(yinBaoList.Count - 1);
                attackPlay(yinBaoList.Count - 1);
            }
        }
        else if (objectType == 3)
        {
            Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
            int x = (int)vectior.x;
            int y = (int)vectior.y;
            List<string> baoZhaList = new List<string>();
            baoZhaList.Add(fangkuaiIndexStr);
            // With both checks off, every occupied neighbor in all eight directions is cleared,
            // whatever its type, color or freeze.
            CalculateX_add_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateX_subtract_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateY_add_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateY_subtract_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateXY_add_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateXY_subtract_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateXY_add_subtract_1(baoZhaList, x, y, objectType, colorType, false, false);
            CalculateXY_subtract_add_1(baoZhaList, x, y, objectType, colorType, false, false);
            foreach (string fanAngIndex in baoZhaList.ToArray())
            {
                removePositionInfo(fanAngIndex);
            }
            baoZhaPlay(this.playIndex, fangkuaiIndexStr, objectType, colorType, baoZhaList.ToArray());
            photonView.RPC("baoZhaPlay", PhotonTargets.OthersBuffered, this.playIndex, fangkuaiIndexStr, objectType, colorType, baoZhaList.ToArray());
        }
    }

    [PunRPC]
    public void initNormalFangKuai(string playIndexStr, string fangkuaiIndexStr, int productType, int objectType, int colorType)
    {
        // Returns null for an unknown cell or one not yet spawned; the message is then dropped.
        FangKuaiNormalScript normal = getNormalFangKuai(playIndexStr, fangkuaiIndexStr);
        if (normal == null)
        {
            return;
        }
        normal.setInfo(objectType, colorType);
        normal.showFangKuai();
    }

    //根据向量计算出
    public void showMoreAttackNormalFangKuai(string[] normalInfoArray)
    {
        // Each entry reads "cell-productType-objectType-colorType", for example "B3-1-1-2". Each
        // cell is marked frozen in the calculation grid, so type 2 chains skip it until
        // setCancleBingDong clears the flag. int.Parse throws here on a malformed entry.
        foreach (string fangKuaiIndexInfo in normalInfoArray)
        {
            string[] normalInfoDetail = fangKuaiIndexInfo.Split('-');
            string fangkuaiIndex = normalInfoDetail[0];
            int productType = int.Parse(normalInfoDetail[1]);
            int objectType = int.Parse(normalInfoDetail[2]);
            int colorType = int.Parse(normalInfoDetail[3]);

            setPositionIndexForCalculate(fangkuaiIndex, objectType, colorType, true);
        }

        initMoreAttackNormalFangKuai(this.playIndex, normalInfoArray);
        photonView.RPC("initMoreAttackNormalFangKuai", PhotonTargets.OthersBuffered, this.playIndex, normalInfoArray);
    }

    [PunRPC]
    public void initMoreAttackNormalFangKuai(string playIndexStr, string[] normalInfoArray)
    {
        // Handles attack blocks on the board of playIndexStr.
        if (normalInfoArray == null)
        {
            return;
        }
        bool isSentCount = true;
        // More than 6 entries count as the opponent's big attack. For example, 7 entries on
        // play1's board play play2's dazhao sound and effect at daZhao1. isSentCount is then false
        // for every block of this batch.
        if (normalInfoArray.Length > 6)
        {
            if (playIndexStr == "play1")
            {
                gameAudioManager.PlaySound("play2", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.SFX, false, 1);
                playCommonEffet("play2_" + ECommonEffectName.dazhao.ToString(), daZhao1, true);
            }
            else
            {
                gameAudioManager.PlaySound("play1", GameAudioManager.AudioClipName.dazhao, GameAudioManager.AudioType.SFX, false, 1);
                playCommonEffet("play1_" + ECommonEffectName.dazhao.ToString(), daZhao2, true);
            }
            isSentCount = false;
        }
        // Skips null, short or non-numeric entries instead of throwing, unlike
        // showMoreAttackNormalFangKuai.
        foreach (string fangKuaiIndexInfo in normalInfoArray)
        {
            if (fangKuaiIndexInfo == null)
            {
                continue;
            }
            string[] normalInfoDetail = fangKuaiIndexInfo.Split('-');
            if (normalInfoDetail.Length < 4)
            {
                continue;
            }
            string fangkuaiIndex = normalInfoDetail[0];
            int productType;
            int objectType;
            int colorType;
            if (!int.TryParse(normalInfoDetail[1], out productType)
                || !int.TryParse(normalInfoDetail[2], out objectType)
                || !int.TryParse(normalInfoDetail[3], out colorType))
            {
                continue;
            }

            FangKuaiNormalScript normal = getNormalFangKuai(playIndexStr, fangkuaiIndex);
            if (normal == null)
            {
                continue;
            }
            normal.setInfo(objectType, colorType);
            normal.PlayerAttack(isSentCount);
        }
    }

    public void packFangkuai(int objectType, int colorType)
    {
        // Local first, then the other client, both on the acting player's pack.
        packFangkuaiRpc(this.playIndex, objectType, colorType);
        photonView.RPC("packFangkuaiRpc", PhotonTargets.OthersBuffered, this.playIndex, objectType, colorType);
    }

    [PunRPC]
    public void packFangkuaiRpc(string playIndexStr, int objectType, int colorType)
    {
        if (playIndexStr == "play1")
        {
            packScript1.play(objectType, colorType);
        }
        else
        {
            packScript2.play(objectType, colorType);
        }
    }

    //展示射击方块
    public void shootFangkuai(string indexStr, int objectType, int colorType)
    {
        // Same local-then-remote pattern, animating the acting player's shooter toward indexStr.
        shootFangkuaiRpc(this.playIndex, indexStr, objectType, colorType);
        photonView.RPC("shootFangkuaiRpc", PhotonTargets.OthersBuffered, this.playIndex, indexStr, objectType, colorType);
    }

    [PunRPC]
    public void shootFangkuaiRpc(string playIndexstr, string indexStr, int objectType, int colorType)
    {
        if (playIndexstr == "play1")
        {
            fangKuaiShootScript1.play(indexStr, objectType, colorType);
        }
        else
        {
            fangKuaiShootScript2.play(indexStr, objectType, colorType);
        }
    }

    //连锁引爆开始播放
    [PunRPC]
    public void yinBaoPlay(string playIndexStr, string fangkuaiIndexStr, int objectType, int colorType, string[] yinBaoIndexArray)
    {
        // Sets the placed cell's type and color, then starts the staggered explosions.
        if (yinBaoIndexArray == null)
        {
            return;
        }
        FangKuaiNormalScript normalScript = getNormalFangKuai(playIndexStr, fangkuaiIndexStr);
        if (normalScript != null)
        {
            normalScript.setInfo(objectType, colorType);
        }
        StartCoroutine(delayYinBao(playIndexStr, yinBaoIndexArray));
        if (yinBaoIndexArray.Length > 1)
        {
            // Random.Range with int bounds gives 1 or 2, and each client draws its own value.
            int chuansongCount = UnityEngine.Random.Range(1, 3);
            if (playIndexStr == "play1")
            {
                // When the chain clears more than the placed piece, every block on that side gets
                // play(chuansongCount).
                foreach (KeyValuePair<string, FangKuaiNormalScript> entry in fangKuai1ScriptMap)
                {
                    entry.Value.play(chuansongCount);
                }
            }
            else
            {
                foreach (KeyValuePair<string, FangKuaiNormalScript> entry in fangKuai2ScriptMap)
                {
                    entry.Value.play(chuansongCount);
                }
            }
        }
    }

    //连续引爆的动画。
    private IEnumerator delayYinBao(string playIndexStr, string[] yinBaoIndexArray)
    {
        // Explodes the cells in array order, 0.04 seconds apart. When there is more than one cell,
        // a sound plays on the 1st, 4th, 7th… entry. For a 7-cell chain that means sounds at 1, 4
        // and 7 and about 0.28 s in total. The counter also counts cells that had no script.
        int intervalCount = 0;
        foreach (string fangkuaiIndexStr in yinBaoIndexArray)
        {
            intervalCount++;
            FangKuaiNormalScript fangkuaiScript = getNormalFangKuai(playIndexStr, fangkuaiIndexStr);
            if (fangkuaiScript == null)
            {
                continue;
            }
            if (yinBaoIndexArray.Length > 1 && (intervalCount % 3) == 1)
            {
                // Volume is 0.6 for the local player's board and 0.3 for the opponent's.
                if (playIndexStr == playIndex)
                {
                    gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
                }
                else
                {
                    gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha,
                        GameAudioManager.AudioType.SFX, false, 0.3f);
                }
            }
            fangkuaiScript.showBaoZha(1);
            yield return new WaitForSeconds(0.04f);
        }
    }

    //删除多余的方块
    [PunRPC]
    public void baoZhaPlay(string playIndexStr, string fangkuaiIndexStr, int objectType, int colorType, string[] baoZhaIndexArray)
    {
        // Handles a type 3 clear: all listed cells show explosion style 2 in the same frame,
        // unlike the staggered chain in delayYinBao.
        if (baoZhaIndexArray == null)
        {
            return;
        }
        FangKuaiNormalScript normalScript = getNormalFangKuai(playIndexStr, fangkuaiIndexStr);
        if (normalScript != null)
        {
            normalScript.setInfo(objectType, colorType);
        }
        foreach (string fangkuaiIndexStr2 in baoZhaIndexArray)
        {
            FangKuaiNormalScript fangkuaiScript = getNormalFangKuai(playIndexStr, fangkuaiIndexStr2);
            if (fangkuaiScript == null)
            {
                continue;
            }
            fangkuaiScript.showBaoZha(2);
        }
        // One sound for the whole blast, only when more than the piece's own cell was cleared.
        if (baoZhaIndexArray.Length > 1)
        {
            if (playIndexStr == playIndex)
            {
                gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha, GameAudioManager.AudioType.SFX, false, 0.6f);
            }
            else
            {
                gameAudioManager.PlaySound(playIndexStr, GameAudioManager.AudioClipName.fangkuai_baozha,
                    GameAudioManager.AudioType.SFX, false, 0.3f);
            }
        }
    }

    //根据方块索引获取对象
    public FangKuaiNormalScript getNormalFangKuai(string playIndex, string fangkuaiIndexStr)
    {
        // The parameter hides the playIndex field; any value other than "play1" reads the play2
        // map. With the map still null, the method returns null.
        FangKuaiNormalScript fangkuaiScript = null;
        if (playIndex == "play1")
        {
            if (fangKuai1ScriptMap != null && !fangKuai1ScriptMap.TryGetValue(fangkuaiIndexStr, out fangkuaiScript))
            {
                return null;
            }
        }
        else
        {
            if (fangKuai2ScriptMap != null && !fangKuai2ScriptMap.TryGetValue(fangkuaiIndexStr, out fangkuaiScript))
            {
                return null;
            }
        }
        return fangkuaiScript;
    }

    public void RemoveStoreFangKuai()
    {
        // Removes the front entry. The queue must be loaded and non-empty, so call it only after
        // GetOneStoreFangKuai returns non-null.
        fangKuaiStore.fangKuaiInfoList.RemoveAt(0);
    }

    public FangKuaiInfo GetOneStoreFangKuai()
    {
        // Returns the front entry without removing it, or null before the queue is loaded or after
        // all 480 entries are used.
        if (fangKuaiStore != null && fangKuaiStore.fangKuaiInfoList.Count > 0)
        {
            return fangKuaiStore.fangKuaiInfoList[0];
        }
        else
        {
            return null;
        }
    }

    //获取被攻击的牌
    public List<int> GetByAttackFangKuaiList()
    {
        // Returns the field itself, so callers' changes alter the queue.
        return selfByAttackFangKuai;
    }

    //修改被攻击的牌
    public void removeByAttackFangKuai(int actualAttackCount)
    {
        // Takes from the front entry and needs at least one. An exact match removes it; otherwise
        // the rest stays. For example, front 5 with 3 used leaves 2, and front 5 with 5 used
        // removes it.
        int attackCount = GetByAttackFangKuaiList()[0];
        if (attackCount == actualAttackCount)
        {
            selfByAttackFangKuai.RemoveAt(0);
        }
        else
        {
            GetByAttackFangKuaiList()[0] = (attackCount - actualAttackCount);
        }
    }

    //获取为空的索引列表
    public List<string> getPositionEmptyIndexList()
    {
        // Walks row by row (A1..A8, then B1..) and lists free cells by reading only
        // positionInfoList, not the calculation grid.
        List<string> retList = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                if (positionInfoList[i, j] == null || positionInfoList[i, j] == string.Empty)
                {
                    retList.Add(getPositionLetterIndex(i, j));
                }
            }
        }
        return retList;
    }

    public string getPositionLetterIndex(int x, int y)
    {
        // Reverse of fangKuaiIndexMap: (2, 3) gives "C4"; x must be 0–5.
        string[] vertical = { "A", "B", "C", "D", "E", "F" };
        return vertical[x] + (y + 1);
    }

    //获取位置索引
    public Vector2 getPositionLetterIndex(string fangkuaiIndexStr)
    {
        // An unknown string leaves the default (0, 0), so it is treated as cell A1.
        Vector2 pos = new Vector2();
        fangKuaiIndexMap.TryGetValue(fangkuaiIndexStr, out pos);
        return pos;
    }

    //获取位置索引
    public int getPositionNumIndex(string fangkuaiIndexStr)
    {
        // Flat index row * 8 + column, for example "C4" gives 2 * 8 + 3 = 19, in the range 0–47;
        // an unknown string gives 0.
        Vector2 pos = new Vector2();
        fangKuaiIndexMap.TryGetValue(fangkuaiIndexStr, out pos);
        return (int)(pos.x * 8 + pos.y);
    }

    //设置位置Info
    public void setPositionIndex(string fangkuaiIndexStr, int objectType, int colorType)
    {
        Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
        int x = (int)vectior.x;
        int y = (int)vectior.y;
        // gameOverCheck reads field 0 of this string as the object type.
        positionInfoList[x, y] = objectType + "-" + colorType + "-" + fangkuaiIndexStr;
    }

    //设置位置Info
    public void setPositionIndexForCalculate(string fangkuaiIndexStr, int objectType, int colorType, bool freeze)
    {
        Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
        int x = (int)vectior.x;
        int y = (int)vectior.y;
        // The bool is written as "True" or "False", which the Calculate* scans read back with
        // bool.Parse.
        positionInfoListCalculate[x, y] = fangkuaiIndexStr + "-" + objectType + "-" + colorType + "-" + freeze;
    }

    //设置取消冰冻
    public void setCancleBingDong(string fangkuaiIndexStr, int objectType, int colorType)
    {
        Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
        int x = (int)vectior.x;
        int y = (int)vectior.y;
        // Rewrites only occupied cells, with freeze set to false, so an empty cell is left empty.
        if (positionInfoListCalculate[x, y] != null)
        {
            positionInfoListCalculate[x, y] = fangkuaiIndexStr + "-" + objectType + "-" + colorType + "-" + false;
        }
    }

    //获取列表计算
    public string getPositionInfoListCalculate(int x, int y)
    {
        return positionInfoListCalculate[x, y];
    }

    //移除位置信息
    public void removePositionInfo(string fangkuaiIndexStr)
    {
        Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
        int x = (int)vectior.x;
        int y = (int)vectior.y;
        // Clears both grids together, so an occupied cell and a scannable cell stay the same.
        positionInfoList[x, y] = null;
        positionInfoListCalculate[x, y] = null;
    }

    //判断游戏结束
    public bool gameOverCheck()
    {
        // True only when all 48 cells are filled and each holds type 1; the first empty cell or
        // cell of another type returns false.
        for (int i = 0; i < 6; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                string str = positionInfoList[i, j];
                if (str == null || str == string.Empty)
                {
                    return false;
                }
                string[] str1 = str.Split('-');
                if (str1[0] != "1")
                {
                    return false;
                }
            }
        }
        return true;
    }

    //计算小爆类
    public void calculateXiaoChu(List<string> allList, string fangkuaiIndexStr, int objectType, int colorType)
    {
        // Recursive flood fill: allList is both the result and the visited set, so each cell is
        // expanded once and the depth is at most 48. Only the four orthogonal neighbors are
        // checked, with color and freeze checks on.
        Vector2 vectior = getPositionLetterIndex(fangkuaiIndexStr);
        int x = (int)vectior.x;
        int y = (int)vectior.y;
        List<string> xiaoChuIndexList = new List<string>();
        CalculateX_add_1(xiaoChuIndexList, x, y, objectType, colorType, true, true);
        CalculateX_subtract_1(xiaoChuIndexList, x, y, objectType, colorType, true, true);
        CalculateY_add_1(xiaoChuIndexList, x, y, objectType, colorType, true, true);
        CalculateY_subtract_1(xiaoChuIndexList, x, y, objectType, colorType, true, true);
        // Recurses into each new same-color neighbor, so a chain of red blocks is collected
        // however long it is.
        for (int i = 0; i < xiaoChuIndexList.Count; i++)
        {
            if (!allList.Contains(xiaoChuIndexList[i]))
            {
                allList.Add(xiaoChuIndexList[i]);
                calculateXiaoChu(allList, xiaoChuIndexList[i], objectType, colorType);
            }
        }
    }

    //小炸弹引爆方块_上加
    public void CalculateX_add_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Checks the next row letter (x + 1), stopping past F (5). Shared rule of all eight scans:
        // an empty cell adds nothing; with calculateFreeze a frozen cell is skipped; with
        // calculateColor only a type 1 of the same color is added; otherwise any occupied cell is
        // added.
        int endX = beginX + 1;
        if (endX > 5)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(endX, beginY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_下减
    public void CalculateX_subtract_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Checks the previous row letter (x - 1), stopping before A (0); the rules are the same as
        // in CalculateX_add_1.
        int endX = beginX - 1;
        if (endX < 0)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(endX, beginY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_左加
    public void CalculateY_add_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Checks the next column (y + 1), stopping past column 8 (index 7).
        int endY = beginY + 1;
        if (endY > 7)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(beginX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_右减
    public void CalculateY_subtract_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Checks the previous column (y - 1), stopping before column 1 (index 0).
        int endY = beginY - 1;
        if (endY < 0)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(beginX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_右上上
    public void CalculateXY_add_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Diagonal x + 1, y + 1; skipped when either bound fails. Only the type 3 blast uses the
        // diagonal scans.
        int endX = beginX + 1;
        int endY = beginY + 1;
        if (endX > 5 || endY > 7)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(endX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_左下下  
    public void CalculateXY_subtract_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Diagonal x - 1, y - 1; skipped when either index would go below 0.
        int endX = beginX - 1;
        int endY = beginY - 1;
        if (endX < 0 || endY < 0)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(endX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_右上下
    public void CalculateXY_add_subtract_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Diagonal x + 1, y - 1; skipped past row F or before column 1.
        int endX = beginX + 1;
        int endY = beginY - 1;
        if (endX > 5 || endY < 0)
        {
            return;
        }
        string positionInfoStr = getPositionInfoListCalculate(endX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    //小炸弹引爆方块_左下上
    public void CalculateXY_subtract_add_1(List<string> xiaoChuIndexList, int beginX, int beginY, int objectType, int colorType,
        bool calculateColor, bool calculateFreeze)
    {
        // Diagonal x - 1, y + 1; skipped before row A or past column 8.
        int endX = beginX - 1;
        int endY = beginY + 1;
        if (endX < 0 || endY > 7)
        {
            return;
        }

        string positionInfoStr = getPositionInfoListCalculate(endX, endY);
        if (positionInfoStr == null || positionInfoStr == string.Empty)
        {
            return;
        }
        string[] positionStr = positionInfoStr.Split('-');
        string fangKuaiIndex = positionStr[0];
        int fangKuaiObjectType = int.Parse(positionStr[1]);
        int fangKuaiColorType = int.Parse(positionStr[2]);
        bool fangKuaiFreeze = bool.Parse(positionStr[3]);
        if (calculateFreeze && fangKuaiFreeze)
        {
            return;
        }
        if (calculateColor)
        {
            if (fangKuaiObjectType == 1 && fangKuaiColorType == colorType)
            {
                xiaoChuIndexList.Add(fangKuaiIndex);
            }
        }
        else
        {
            xiaoChuIndexList.Add(fangKuaiIndex);
        }
    }

    public void setGameState(EGameRoomState state)
    {
        this.gameState = state;
    }

    public EGameRoomState getGameState()
    {
        return gameState;
    }

    public void setIsNeedFillFangKuai(bool isNeed)
    {
        this.isNeedFillFangKuai = isNeed;
    }

    public bool getIsNeedFillFangKuai()
    {
        return isNeedFillFangKuai;
    }

    public void setShootIndex(string shootIndex)
    {
        this.shootIndex = shootIndex;
    }

    public string getShootIndex()
    {
        return shootIndex;
    }

    public bool getIsCountDownFinish(string playIndex)
    {
        // Any value other than "play1" reads the play2 bar.
        if (playIndex == "play1")
        {
            return fangKuaiCountDownScript1.isCountDownFinish;
        }
        else
        {
            return fangKuaiCountDownScript2.isCountDownFinish;
        }
    }

    public void setIsCanClick(bool isCanClick)
    {
        this.isCanClick = isCanClick;
    }

    public bool getIsCanClick()
    {
        return isCanClick;
    }

    public GameObject getCommonEffetPrefab(int skinId, ECommonEffectName effetName)
    {
        // Builds Game/Effect/Skin{id}/{name}/Prefab/{name}; for example, skin 2 and shoot give
        // "Game/Effect/Skin2/shoot/Prefab/shoot". Both branches use that pattern, and
        // Resources.Load gives null when nothing is at the path.
        string mainPath = "Game/Effect";
        if (skinId == 0)
        {
            GameObject prefab = Resources.Load<GameObject>(mainPath + "/Skin" + 0 + "/" + effetName + "/Prefab/" + effetName);
            return prefab;
        }
        else
        {
            GameObject prefab = Resources.Load<GameObject>(mainPath + "/Skin" + skinId +
                "/" + effetName + "/Prefab/" + effetName);
            return prefab;
        }
    }

    public Transform playCommonEffet(string poolName, Transform parent, bool play)
    {
        // Names the instance after its pool so destoryEffet can return it; SetParent with false
        // keeps the pooled local transform. When play is true, the first child must have a
        // ParticleSystem.
        Transform effect = ObjectPoolManager.Instance.Get(poolName).transform;
        effect.name = poolName;
        if (parent != null)
        {
            effect.SetParent(parent, false);
        }
        if (play)
        {
            ParticleSystem particle = effect.GetChild(0).GetComponent<ParticleSystem>();
            particle.Play();
        }
        return effect;
    }

    public Transform getObjectFromPool(string poolName, Transform parent)
    {
        // Returns null when the pool hands back nothing, so callers must check for null.
        GameObject prefab = ObjectPoolManager.Instance.Get(poolName);
        if (prefab == null)
            return null;
        Transform tr = prefab.transform;
        tr.name = poolName;
        if (parent != null)
        {
            tr.SetParent(parent, false);
        }
        return tr;
    }

    public void destoryEffet(Transform effect)
    {
        // Uses the object's name as the pool name, so renaming a pooled object stops it from being
        // returned here.
        string poolName = effect.name;
        ObjectPoolManager.Instance.Release(poolName, effect.gameObject);
    }

    private List<FangKuaiInfo> ListRandom(List<FangKuaiInfo> myList)
    {
        // Works in place: each position i is swapped with a random index from 0 to Count - 2, and
        // the same list is returned. An empty or one-item list comes back unchanged.
        System.Random r = new System.Random();
        List<FangKuaiInfo> FinalMainList = new List<FangKuaiInfo>();
        int index = 0;
        FangKuaiInfo temp = null;
        for (int i = 0; i < myList.Count; i++)
        {
            index = r.Next(0, myList.Count - 1);
            if (index != i)
            {
                temp = myList[i];
                myList[i] = myList[index];
                myList[index] = temp;
            }
        }
        return myList;
    }

    public void setHeadImage()
    {
        // Needs head1 and head2, which startGameReady sets. Loads the sprite named by the head
        // image string under UI/Main/Head, which is "1" unless the user-info reply set it; an
        // empty name leaves that sprite as it was.
        if (play1HeadImage != string.Empty)
        {
            Image headImage1 = head1.Find("head").GetComponent<Image>();
            Sprite sprite1 = Resources.Load<Sprite>("UI/Main/Head/" + play1HeadImage);
            headImage1.sprite = sprite1;
        }

        if (play2HeadImage != string.Empty)
        {
            Image headImage2 = head2.Find("head").GetComponent<Image>();
            Sprite sprite2 = Resources.Load<Sprite>("UI/Main/Head/" + play2HeadImage);
            headImage2.sprite = sprite2;
        }
    }
}
