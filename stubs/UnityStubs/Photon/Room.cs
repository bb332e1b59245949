// Stand-in for PUN classic's Room and PhotonPlayer and ExitGames' Hashtable: the room and player state the in-process cloud keeps.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        // As Photon's: a missing key reads as null.
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }

        internal void Merge(Hashtable other)
        {
            foreach (KeyValuePair<object, object> e in other)
            {
                base[e.Key] = e.Value;
            }
        }
    }
}

public class PhotonPlayer
{
    // Left with its slot kept (PlayerTtl), or dropped; it can rejoin.
    internal bool inactive;

    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
    }
}

public class Room
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal readonly byte maxPlayers;
    internal PhotonPlayer master;

    internal Room(string name, RoomOptions options)
    {
        Name = name;
        IsOpen = true;
        maxPlayers = options.MaxPlayers;
        if (options.CustomRoomProperties != null)
        {
            CustomProperties.Merge(options.CustomRoomProperties);
        }
    }

    public string Name { get; private set; }
    public bool IsOpen { get; set; }
    public Hashtable CustomProperties { get; } = new Hashtable();

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        CustomProperties.Merge(propertiesToSet);
    }

    internal bool Full => maxPlayers != 0 && players.Count >= maxPlayers;

    // The player goes out (keeping its slot, or not); the master role passes to an active player.
    internal void Leave(PhotonPlayer p, bool keepSlot)
    {
        p.inactive = true;
        if (!keepSlot)
        {
            players.Remove(p);
        }
        if (master == p)
        {
            master = players.Find(x => !x.inactive);
        }
    }
}
