/*
 * Wraps BestHTTP calls to the game server. Each method builds a request, sets a JSON content-type
 * header, adds form fields and sends it asynchronously. The caller's callback later receives the
 * request and the response. Most player calls put this device's unique identifier in a deviceId
 * field, so the server tells players apart by device. requestUrl takes a full URL and uses GET,
 * while the other methods POST to host plus a relative path. Other code reaches it through
 * Singleton<HttpHelper>.Instance, as RefreshInfo does.
 */
using UnityEngine;
using BestHTTP;
using System;

public class HttpHelper : Singleton<HttpHelper>
{

    /// <summary>
    /// Base prefix for every POST below; paths are appended by plain string concatenation, so the
    /// trailing slash here is what separates host and path.
    /// </summary>
    private string host = "https://app.gameserver.example/";
    private string downLoadUrl = "https://update.gameserver.example/";

    /// <summary>
    /// Returns the separate update base, not the host used by the other requests.
    /// </summary>
    public string getVersionUrl()
    {
        return downLoadUrl;
    }

    /// <summary>
    /// GET to an absolute URL; new Uri throws on a relative or malformed string before anything is
    /// sent.
    /// </summary>
    public  void requestUrl(string url, OnRequestFinishedDelegate calback)
    {
         HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get,calback);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.Send();
    }

    /// <summary>
    /// Same GET with no callback, so the caller never sees the response or any error.
    /// </summary>
    public void requestUrl(string url)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Get);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.Send();
    }
    /// <summary>
    /// Generic POST carrying only deviceId; for example, RefreshInfo passes "user/getUserInfo",
    /// giving host followed by user/getUserInfo.
    /// </summary>
    public  void requestByUri(string uri, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + uri), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceId", deviceId);
        request.Send();
    }

    /// <summary>
    /// Sends the caller's deviceIds string as one field instead of this device's own identifier.
    /// </summary>
    public void getUserInfos(string deviceIds, OnRequestFinishedDelegate callBack) {
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/getUserInfos"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceIds", deviceIds);
        request.Send();
    }

    /// <summary>
    /// Pairs the new nickname with this device's identifier so the server knows whose name to
    /// change.
    /// </summary>
    public void nickName(string nickName, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/updateNickName"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceId", deviceId);
        request.AddField("nickName", nickName);
        request.Send();
    }


    /** 测试用 */
    public void reward(OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/rewardPlayerTest"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceId", deviceId);
        request.Send();
    }
    /** 测试用 */
    public void buy(string type, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/buySquareTest"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("type", type);
        request.AddField("deviceId", deviceId);
        request.Send();
    }

    /** 购买皮肤 */
    public void buySkin(string code, OnRequestFinishedDelegate callBack) {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/buySkin"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("code", code);
        request.AddField("deviceId", deviceId);
        request.Send();
    }

    /** 装备皮肤 */
    public void takeSkin(string code, OnRequestFinishedDelegate callBack) {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/takeSkin"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        // Concatenating with "" leaves a string unchanged and turns a null code into an empty
        // string, so the field is always a string.
        request.AddField("code", code+"");
        request.AddField("deviceId", deviceId);
        request.Send();
    }


    public void changHead(string head, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user//changeHead"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("headNum", head);
        request.AddField("deviceId", deviceId);
        request.Send();
    }

    /// <summary>
    /// gameBeginInfo and gameOverInfo send identical fields and differ only in the endpoint path.
    /// </summary>
    public void gameBeginInfo(string roomId, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/gameBeginInfo"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceId", deviceId);
        request.AddField("roomId", roomId);
        request.Send();
    }

    public void gameOverInfo(string roomId, OnRequestFinishedDelegate callBack)
    {
        string deviceId = SystemInfo.deviceUniqueIdentifier;
        HTTPRequest request = new HTTPRequest(new Uri(host + "user/gameOverInfo"), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.AddField("deviceId", deviceId);
        request.AddField("roomId", roomId);
        request.Send();
    }

    /// <summary>
    /// Unlike the player calls, this sends no fields at all.
    /// </summary>
    public void getNotices(OnRequestFinishedDelegate callBack)
    {
        HTTPRequest request = new HTTPRequest(new Uri(host + "notice/get" ), HTTPMethods.Post, callBack);
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
        request.Send();
    }
}
