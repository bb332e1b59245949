// Stand-in for the Photon cloud: its rooms, and the other player, played by the player program's peer commands (and by tests).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class PhotonCloud
{
    internal static readonly List<Room> rooms = new List<Room>();
    private static Room peerRoom;

    // The RPCs the local client sent to the other player, in order.
    public static readonly List<(string Method, object[] Args)> Sent = new List<(string Method, object[] Args)>();

    static PhotonCloud()
    {
        Engine.OnReset += Reset;
    }

    internal static void ToOther(string method, object[] args)
    {
        Sent.Add((method, args));
        Engine.Print("-> other: " + method + string.Concat(args.Select(a => " " + Format(a))));
    }

    private static string Format(object value)
    {
        if (value is Array)
        {
            return "[" + string.Join(",", ((Array)value).Cast<object>().Select(Format)) + "]";
        }
        return value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    // The other player opens a room of that level, for JoinRandomRoom to find.
    public static void PeerCreate(int level, string pin)
    {
        Room r = new Room(Guid.NewGuid().ToString(), new RoomOptions { MaxPlayers = 2 });
        r.CustomProperties["roomLevel"] = level;
        rooms.Add(r);
        r.master = Peer(r, pin);
    }

    // The other player joins the local player's room.
    public static void PeerJoin(string pin)
    {
        Room r = PhotonNetwork.room;
        if (r == null || !r.IsOpen || r.Full)
        {
            Engine.Print("peer: no open room to join");
            return;
        }
        PhotonNetwork.Send("OnPhotonPlayerConnected", Peer(r, pin));
    }

    private static PhotonPlayer Peer(Room r, string pin)
    {
        PhotonPlayer p = new PhotonPlayer();
        p.CustomProperties["pin"] = pin;
        r.players.Add(p);
        peerRoom = r;
        return p;
    }

    // A room property set by the other player (merged into the room's).
    public static void PeerSet(string key, object value)
    {
        if (peerRoom == null)
        {
            Engine.Print("peer: not in a room");
            return;
        }
        peerRoom.CustomProperties[key] = value;
    }

    // The other player's RPC reaches the local views in the frame loop, if the local client is in its room.
    public static void PeerRpc(string method, params object[] args)
    {
        Engine.Post(() =>
        {
            bool found = false;
            if (PhotonNetwork.room != null && PhotonNetwork.room == peerRoom)
            {
                foreach (PhotonView v in PhotonNetwork.views.Values.ToArray())
                {
                    if (v != null && v.Execute(method, args))
                    {
                        found = true;
                    }
                }
            }
            if (!found)
            {
                Engine.Print("peer rpc " + method + ": not received");
            }
        });
    }

    public static void NetDrop()
    {
        PhotonNetwork.Drop();
    }

    private static void Reset()
    {
        rooms.Clear();
        Sent.Clear();
        peerRoom = null;
    }
}
