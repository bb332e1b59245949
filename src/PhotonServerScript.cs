using UnityEngine;
using System.Collections;
using ExitGames.Client.Photon;
using LitJson;
#if !UNET
public class PhotonServerScript : Photon.MonoBehaviour
{

    public virtual void OnPhotonRandomJoinFailed()
    {
        RoomOptions roomOption = new RoomOptions();
        roomOption.CleanupCacheOnLeave = false;
        roomOption.MaxPlayers = 2;
        roomOption.PlayerTtl = 30000;
        ExitGames.Client.Photon.Hashtable pro = new ExitGames.Client.Photon.Hashtable();
        pro.Add("roomLevel", PlayerInfo.UserInfo.danGrading);
        roomOption.CustomRoomProperties = pro;
        string[] roomPros = new string[] { "roomLevel" };
        roomOption.CustomRoomPropertiesForLobby = roomPros;
        PhotonNetwork.CreateRoom(null, roomOption, null);
    }

    public virtual void OnPhotonJoinRoomFailed()
    {
        LobbyState lobby = (LobbyState)Singleton<GameStateManager>.Instance.GetCurState();
    }

    public virtual void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        LobbyState lobby = (LobbyState)Singleton<GameStateManager>.Instance.GetCurState();
    }

    public void OnJoinedRoom()
    {
        if (GameMethod.CanvasGame != null)
        {
            GameScript gameScript = GameMethod.CanvasGame.GetComponent<GameScript>();
            gameScript.againStartGame();
        }
        else
        {
            if (!PhotonNetwork.isMasterClient)
            {
                Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Fighting);
            }
        }

        Debug.Log("----------OnJoinedRoom---------success------------------------");
    }

    /// <summary>客户端连接到了服务器（仅限创建者）</summary>
    public virtual void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Fighting);
    }
        
    //认证失败
    public virtual void OnCustomAuthenticationFailed()
    {
        Singleton<GameStateManager>.Instance.ChangeGameStateTo(GameStateType.Login);
    }
}
#endif
