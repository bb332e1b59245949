/*
 * Extension methods that read and write Photon room custom properties. They store per-player ready
 * flags and head images, a game-over flag, a JSON block store for each part number, and a JSON
 * list of cached attacks for each player. Setters send only the keys they build, which Photon
 * merges into the existing room properties. Getters return false, an empty string, a new store or
 * null when a key is missing. Any player index other than "play1" uses the play2 keys, and the
 * store and cache methods use PhotonNetwork.room instead of their room argument.
 */
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LitJson;
using UnityEngine;

public class PhotonExtensions
{

}

/// <summary>
/// Room扩展方法
/// </summary>
public static class RoomExtensions
{
    /// <summary>
    /// 设置用户是否准备
    /// </summary>
    /// <param name="room"></param>
    /// <param name="playIndex"></param>
    public static void SetPlayReady(this Room room, string playIndex)
    {
        Hashtable hashTable = new Hashtable();
        // Only the flag that is set to true is sent; the other player's flag is left as it is.
        if (playIndex == "play1")
        {
            hashTable["play1Ready"] = true;
        }
        else
        {
            hashTable["play2Ready"] = true;
        }
        room.SetCustomProperties(hashTable);
    }

    /// <summary>
    /// 获取用户是否准备
    /// </summary>
    /// <param name="room"></param>
    /// <param name="playIndex"></param>
    /// <returns></returns>
    public static bool GetPlayReady(this Room room, string playIndex)
    {
        string key;
        if (playIndex == "play1")
        {
            key = "play1Ready";
        }
        else
        {
            key = "play2Ready";
        }
        object obj;
        // A null room or a missing key reads as not ready; a value that is stored must be a bool
        // for the cast.
        if (room != null && room.CustomProperties.TryGetValue(key, out obj))
        {
            return (bool)obj;
        }
        return false;
    }

    /// <summary>
    /// 设置游戏是否结束
    /// </summary>
    /// <param name="room"></param>
    public static void SetGameOver(this Room room)
    {
        // Outside a room nothing is sent.
        if (PhotonNetwork.inRoom)
        {
            Hashtable hashTable = new Hashtable();
            hashTable["gameOver"] = true;
            room.SetCustomProperties(hashTable);
        }
    }

    /// <summary>
    /// 获取游戏是否结束
    /// </summary>
    /// <param name="room"></param>
    /// <returns></returns>
    public static bool GetGameOver(this Room room)
    {
        string key = "gameOver";
        object obj;
        // A null room or a missing key reads as not over.
        if (room != null && room.CustomProperties.TryGetValue(key, out obj))
        {
            return (bool)obj;
        }
        return false;
    }

    /// <summary>
    /// 设置用户头像
    /// </summary>
    /// <param name="room"></param>
    /// <param name="headImage"></param>
    public static void SetHeadImage(this Room room, string playIndex, string headImage)
    {
        Hashtable hashTable = new Hashtable();
        if (playIndex == "play1")
        {
            hashTable["play1Head"] = headImage;
        }
        else
        {
            hashTable["play2Head"] = headImage;
        }
        room.SetCustomProperties(hashTable);
    }

    /// <summary>
    /// 获取用户头像
    /// </summary>
    /// <param name="room"></param>
    public static string GetHeadImage(this Room room, string playIndex)
    {
        string key;
        if (playIndex == "play1")
        {
            key = "play1Head";
        }
        else
        {
            key = "play2Head";
        }

        object obj;
        // A missing key gives an empty string, never null.
        if (room != null && room.CustomProperties.TryGetValue(key, out obj))
        {
            return (string)obj;
        }
        return string.Empty;
    }

    #region 我的方块缓存修改逻辑
    /// <summary>
    /// 获取仓库中的方块 (判断说明)
    /// 1、	获取当前我的方块完有没有 有的话就显示但是不能修改状态
    /// 2、	没有的话本地生成，点击确定更新到缓存房间属性中
    /// </summary>
    /// <param name="room"></param>
    /// <param name="part"></param>
    /// <returns></returns>
    public static FangKuaiStore GetStoreFangKuai(this Room room, int part)
    {
        // Part 2 reads the key "StoreFangKuai2"; a missing key gives a new, empty store.
        string key = "StoreFangKuai" + part;
        object obj;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(key, out obj))
        {
            return JsonUtility.FromJson<FangKuaiStore>(obj.ToString());
        }
        return new FangKuaiStore();
    }

    /// <summary>
    /// 保存方块仓库信息 的方块缓存到缓存中
    /// </summary>
    /// <param name="room"></param>
    /// <param name="store"></param>
    public static void SaveStoreFangKuaiForSelf(this Room room, FangKuaiStore fangKuaiStore, int part)
    {
        Hashtable hashTable = new Hashtable();
        // The whole store is sent as one JSON string, replacing the one saved before for that
        // part.
        hashTable["StoreFangKuai" + part] = JsonUtility.ToJson(fangKuaiStore);
        PhotonNetwork.room.SetCustomProperties(hashTable);
    }

    /// <summary>
    /// 向缓存中添加我的方块
    /// </summary>
    /// <param name="room"></param>
    /// <param name="playIndex">添加的用户</param>
    /// <param name="attackCount">方块枚举类型</param>
    public static void addCacheAttackFangKuai(this Room room, string playIndex, int attackCount)
    {
        //缓存获取四张
        List<int> cacheAttackList = GetCacheAttackFangKuai(PhotonNetwork.room, playIndex);
        // A missing key comes back as null, so the first attack starts a new list.
        if (cacheAttackList == null)
        {
            cacheAttackList = new List<int>();
        }
        //向集合中添加方块
        cacheAttackList.Add(attackCount);
        //修改缓存缓存
        Hashtable hashTable = new Hashtable();
        // The whole list is written again: a stored [3] with 2 added becomes "[3,2]" under
        // "play1-CacheAttack".
        hashTable[playIndex + "-CacheAttack"] = JsonMapper.ToJson(cacheAttackList);
        PhotonNetwork.room.SetCustomProperties(hashTable);
    }

    /// <summary>
    /// 获取缓存中进攻的方块
    /// </summary>
    /// <param name="room"></param>
    /// <returns></returns>
    public static List<int> GetCacheAttackFangKuai(this Room room, string playIndex)
    {
        string key = playIndex + "-CacheAttack";
        object obj;
        if (PhotonNetwork.room.CustomProperties.TryGetValue(key, out obj))
        {
            // Returns null, not an empty list, when nothing has been cached for this player.
            return JsonMapper.ToObject<List<int>>(obj.ToString());
        }
        return null;
    }


    #endregion
}
