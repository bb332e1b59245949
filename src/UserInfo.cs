/*
 * Player profile from the login reply; square stays at -1 until a value is assigned.
 */
using System;

[Serializable]
public class UserInfo
{
    public string pin;
    public int userId;
    public string nickName;
    public int integral;
    public int userType;
    public int danGrading;
    public int headImg;
    public int skinCode;
    public int square = -1;
    public int liansheng;
}
