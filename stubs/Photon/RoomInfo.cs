// Stands in for RoomInfo and Room of the Photon PUN classic networking API: the rooms of the
// in-process server. A plain stand-in.
using System.Collections.Generic;

/// <summary>
/// A listed room: its name, players and limits.
/// </summary>
public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal PhotonPlayer masterClient;

    internal RoomInfo(string name, int maxPlayers)
    {
        this.name = name;
        this.maxPlayers = maxPlayers;
    }

    public string name { get; private set; }

    /// <summary>
    /// The most players the room takes; 0 means no limit.
    /// </summary>
    public int maxPlayers { get; private set; }

    public int playerCount
    {
        get { return players.Count; }
    }

    internal bool HasSpace
    {
        get { return maxPlayers <= 0 || players.Count < maxPlayers; }
    }
}

/// <summary>
/// The room the local player is in.
/// </summary>
public class Room : RoomInfo
{
    internal Room(string name, int maxPlayers)
        : base(name, maxPlayers)
    {
    }
}
