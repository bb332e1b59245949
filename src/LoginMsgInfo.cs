/*
 * Login reply shape that pairs the player's profile with their bag items.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LoginMsgInfo
{
    public UserInfo userInfo;
    public List<UserBag> bagList;
}
