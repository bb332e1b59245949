// Stand-in for PUN classic's PhotonNetwork and its settings types: the one local client of the in-process Photon cloud.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public enum ClientState
{
    PeerCreated,
    Authenticating,
    ConnectedToMaster,
    Joining,
    Joined,
    Leaving,
    Disconnected
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected
}

public enum CustomAuthenticationType : byte
{
    Custom = 0
}

public class AuthenticationValues
{
    internal readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
    public string UserId { get; set; }
    public CustomAuthenticationType AuthType { get; set; }

    public void AddAuthParameter(string key, string value)
    {
        parameters[key] = value;
    }
}

public class RoomOptions
{
    public bool CleanupCacheOnLeave;
    public byte MaxPlayers;
    public int PlayerTtl;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
}

public class TypedLobby
{
}

public static class PhotonNetwork
{
    internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
    // Bumped by each new request and by a drop: a pending answer to an older one is dropped.
    private static int op;

    static PhotonNetwork()
    {
        Engine.OnReset += Reset;
    }

    public static AuthenticationValues AuthValues { get; set; }
    public static bool autoJoinLobby { get; set; } = true;
    public static PhotonPlayer player { get; private set; } = new PhotonPlayer();
    public static Room room { get; private set; }
    public static ClientState connectionStateDetailed { get; private set; } = ClientState.PeerCreated;

    public static ConnectionState connectionState
    {
        get
        {
            ClientState s = connectionStateDetailed;
            return s == ClientState.Authenticating ? ConnectionState.Connecting
                : s == ClientState.PeerCreated || s == ClientState.Disconnected ? ConnectionState.Disconnected : ConnectionState.Connected;
        }
    }

    public static bool connected => connectionState == ConnectionState.Connected;
    public static bool inRoom => room != null;
    public static bool isMasterClient => room != null && room.master == player;
    public static PhotonPlayer[] otherPlayers => room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray();

    public static bool Reconnect()
    {
        return ConnectUsingSettings(null);
    }

    // Custom authentication: the cloud refuses a client whose "pin" parameter is empty.
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connectionState != ConnectionState.Disconnected)
        {
            return false;
        }
        connectionStateDetailed = ClientState.Authenticating;
        After(4, () =>
        {
            string pin;
            if (AuthValues == null || !AuthValues.parameters.TryGetValue("pin", out pin) || string.IsNullOrEmpty(pin))
            {
                connectionStateDetailed = ClientState.Disconnected;
                Send("OnCustomAuthenticationFailed");
            }
            else
            {
                connectionStateDetailed = ClientState.ConnectedToMaster;
            }
        });
        return true;
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        return Request(() => Join(PhotonCloud.rooms.Find(x => x.IsOpen && !x.Full
            && (expectedMaxPlayers == 0 || x.maxPlayers == expectedMaxPlayers)
            && (expectedCustomRoomProperties == null || expectedCustomRoomProperties.All(e => Equals(x.CustomProperties[e.Key], e.Value)))),
            "OnPhotonRandomJoinFailed"));
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Request(() =>
        {
            Room r = new Room(roomName ?? Guid.NewGuid().ToString(), roomOptions ?? new RoomOptions());
            PhotonCloud.rooms.Add(r);
            Join(r, null);
        });
    }

    // The slot is kept while the room lives (PlayerTtl is not counted down).
    public static bool ReJoinRoom(string roomName)
    {
        return Request(() => Join(PhotonCloud.rooms.Find(x => x.Name == roomName && x.players.Contains(player)), "OnPhotonJoinRoomFailed"));
    }

    // A room with no active player left is closed; the client goes back to the master server.
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (room == null)
        {
            return false;
        }
        room.Leave(player, becomeInactive);
        if (!room.players.Exists(p => !p.inactive))
        {
            PhotonCloud.rooms.Remove(room);
        }
        room = null;
        connectionStateDetailed = ClientState.Leaving;
        After(2, () => connectionStateDetailed = ClientState.ConnectedToMaster);
        return true;
    }

    // The connection is lost: out of the room, but the room and this player's slot stay in the cloud.
    internal static void Drop()
    {
        op++;
        if (room != null)
        {
            room.Leave(player, true);
            room = null;
        }
        connectionStateDetailed = ClientState.Disconnected;
    }

    // A callback goes to every script that has it, in the frame loop.
    internal static void Send(string method, params object[] args)
    {
        Engine.Post(() => Engine.Broadcast(method, args));
    }

    // A request to the master server, answered a couple of frames later.
    private static bool Request(Action answer)
    {
        if (connectionStateDetailed != ClientState.ConnectedToMaster)
        {
            return false;
        }
        connectionStateDetailed = ClientState.Joining;
        After(2, answer);
        return true;
    }

    // Into the room found, else back on the master server with the failure callback.
    private static void Join(Room r, string failed)
    {
        if (r == null)
        {
            connectionStateDetailed = ClientState.ConnectedToMaster;
            Send(failed);
            return;
        }
        if (!r.players.Contains(player))
        {
            r.players.Add(player);
        }
        player.inactive = false;
        if (r.master == null)
        {
            r.master = player;
        }
        room = r;
        connectionStateDetailed = ClientState.Joined;
        Send("OnJoinedRoom");
    }

    private static void After(int frames, Action action)
    {
        int mine = ++op;
        Engine.AddTicker(() =>
        {
            if (mine != op)
            {
                return false;
            }
            if (--frames > 0)
            {
                return true;
            }
            action();
            return false;
        });
    }

    private static void Reset()
    {
        op++;
        views.Clear();
        AuthValues = null;
        autoJoinLobby = true;
        player = new PhotonPlayer();
        room = null;
        connectionStateDetailed = ClientState.PeerCreated;
    }
}
