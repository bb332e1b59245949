/*
 * Holds the current player's profile, bag items and a reward flag as static state shared by the
 * whole program. RefreshInfo replaces UserInfo entirely with each server reply. UserInfo and
 * UserBagList start as null until something assigns them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PlayerInfo {
    private static UserInfo userInfo;
    private static List<UserBag> userBagList;
    private static bool gameReward = false;

    /** 玩家性息 */
    public static UserInfo UserInfo
    {
        get { return PlayerInfo.userInfo; }
        set { PlayerInfo.userInfo = value; }
    }
    /** 带包物品 */
    public static List<UserBag> UserBagList {
        get { return PlayerInfo.userBagList; }
        set { PlayerInfo.userBagList = value; }
    }

    public static bool GameReward
    {
        get { return gameReward; }
        set { gameReward = value; }
    }

}
