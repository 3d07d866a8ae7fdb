// Stands in for PhotonNetwork of the Photon PUN classic networking API: connecting, the lobby,
// rooms, the master client, network instantiation and level loading. A plain stand-in: the
// server lives in this process. State changes at once; the callbacks reach every
// Photon.PunBehaviour on the next frame, as a real server's answers would. The host (example
// and tests) reads CloudRegion, connected, insideLobby, inRoom, room and masterClient, and
// calls CutConnection, AddRoom, AddRemotePlayer, InstantiateAs and Reset.
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
    private static readonly List<Room> rooms = new List<Room>();
    private static int lastActorID = 1;

    public static bool autoJoinLobby = true;
    public static bool automaticallySyncScene;

    /// <summary>
    /// Host read: the region of the last connect: "best" or a region code like "eu"; null before
    /// the first connect.
    /// </summary>
    public static string CloudRegion;

    /// <summary>
    /// Host read: connected to the in-process server.
    /// </summary>
    public static bool connected { get; private set; }

    /// <summary>
    /// Host read: in the lobby (connected, not in a room).
    /// </summary>
    public static bool insideLobby { get; private set; }

    public static Room room { get; private set; }

    public static bool inRoom
    {
        get { return room != null; }
    }

    public static PhotonPlayer player { get; private set; } = new PhotonPlayer(1, "");

    public static PhotonPlayer masterClient
    {
        get { return room == null ? null : room.masterClient; }
    }

    public static bool isMasterClient
    {
        get { return room != null && room.masterClient == player; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            List<PhotonPlayer> others = new List<PhotonPlayer>();
            if (room != null)
            {
                foreach (PhotonPlayer other in room.players)
                {
                    if (other != player)
                    {
                        others.Add(other);
                    }
                }
            }
            return others.ToArray();
        }
    }

    #region Connection

    public static bool ConnectToBestCloudServer(string gameVersion)
    {
        return Connect("best", gameVersion);
    }

    public static bool ConnectToRegion(CloudRegionCode region, string gameVersion)
    {
        return Connect(region.ToString(), gameVersion);
    }

    private static bool Connect(string region, string gameVersion)
    {
        if (connected)
        {
            Debug.LogError("PhotonNetwork: already connected (region " + CloudRegion + "); disconnect first");
            return false;
        }

        connected = true;
        CloudRegion = region;
        Debug.Log("PhotonNetwork: connected to region " + region + ", version " + gameVersion);

        insideLobby = true;
        Debug.Log("PhotonNetwork: joined the lobby");
        Send(behaviour => behaviour.OnJoinedLobby());
        Send(behaviour => behaviour.OnReceivedRoomListUpdate());
        return true;
    }

    public static void Disconnect()
    {
        CutConnection("disconnecting");
    }

    /// <summary>
    /// Host call: the connection is lost; the same as Disconnect for the game.
    /// </summary>
    public static void CutConnection(string reason = "connection lost")
    {
        if (!connected)
        {
            return;
        }
        Debug.Log("PhotonNetwork: " + reason);
        LeaveRoom();
        connected = false;
        insideLobby = false;
        Send(behaviour => behaviour.OnDisconnectedFromPhoton());
    }

    #endregion

    #region Rooms

    public static RoomInfo[] GetRoomList()
    {
        return connected ? rooms.ToArray() : new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!connected || inRoom)
        {
            Debug.LogError("PhotonNetwork: CreateRoom needs a connection and no room");
            return false;
        }

        if (FindRoom(roomName) != null)
        {
            Debug.Log("PhotonNetwork: creating room " + roomName + " failed: the name is taken");
            Send(behaviour => behaviour.OnPhotonCreateRoomFailed(new object[] { 32766, "A room with that name exists" }));
            return true;
        }

        Room created = new Room(roomName, roomOptions == null ? 0 : roomOptions.MaxPlayers);
        created.players.Add(player);
        created.masterClient = player;
        rooms.Add(created);
        room = created;
        insideLobby = false;

        Debug.Log("PhotonNetwork: created and joined room " + roomName);
        Send(behaviour => behaviour.OnJoinedRoom());
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!connected || inRoom)
        {
            Debug.LogError("PhotonNetwork: JoinRoom needs a connection and no room");
            return false;
        }

        Room found = FindRoom(roomName);
        if (found == null || !found.HasSpace)
        {
            Debug.Log("PhotonNetwork: joining room " + roomName + " failed");
            Send(behaviour => behaviour.OnPhotonJoinRoomFailed(new object[] { 32758, "The room is missing or full" }));
            return true;
        }

        found.players.Add(player);
        if (found.masterClient == null)
        {
            found.masterClient = player;
        }
        room = found;
        insideLobby = false;

        Debug.Log("PhotonNetwork: joined room " + roomName);
        Send(behaviour => behaviour.OnJoinedRoom());
        return true;
    }

    /// <summary>
    /// Host call: lists a room made by someone else, with that many remote players in it (the
    /// first one is its master).
    /// </summary>
    public static RoomInfo AddRoom(string roomName, int maxPlayers, int players)
    {
        if (FindRoom(roomName) != null)
        {
            Debug.LogError("PhotonNetwork: a room named " + roomName + " exists");
            return null;
        }

        Room added = new Room(roomName, maxPlayers);
        for (int i = 0; i < players; i++)
        {
            PhotonPlayer remote = NewRemotePlayer("Player " + (lastActorID + 1));
            added.players.Add(remote);
            if (added.masterClient == null)
            {
                added.masterClient = remote;
            }
        }
        rooms.Add(added);
        if (insideLobby)
        {
            Send(behaviour => behaviour.OnReceivedRoomListUpdate());
        }
        return added;
    }

    /// <summary>
    /// Host call: a remote player joins the local player's room.
    /// </summary>
    public static PhotonPlayer AddRemotePlayer(string name)
    {
        if (room == null)
        {
            Debug.LogError("PhotonNetwork: AddRemotePlayer needs a room");
            return null;
        }

        PhotonPlayer remote = NewRemotePlayer(name);
        room.players.Add(remote);
        return remote;
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        if (!isMasterClient || masterClientPlayer == null || !room.players.Contains(masterClientPlayer))
        {
            Debug.LogError("PhotonNetwork: SetMasterClient needs the local master and a player of the room");
            return false;
        }

        room.masterClient = masterClientPlayer;
        Debug.Log("PhotonNetwork: master client is now " + masterClientPlayer);
        Send(behaviour => behaviour.OnMasterClientSwitched(masterClientPlayer));
        return true;
    }

    private static void LeaveRoom()
    {
        if (room == null)
        {
            return;
        }

        Room left = room;
        room = null;
        left.players.Remove(player);
        if (left.players.Count == 0)
        {
            rooms.Remove(left);
        }
        else if (left.masterClient == player)
        {
            left.masterClient = left.players[0];
        }

        Debug.Log("PhotonNetwork: left room " + left.name);
        Send(behaviour => behaviour.OnLeftRoom());
    }

    private static Room FindRoom(string roomName)
    {
        foreach (Room listedRoom in rooms)
        {
            if (listedRoom.name == roomName)
            {
                return listedRoom;
            }
        }
        return null;
    }

    private static PhotonPlayer NewRemotePlayer(string name)
    {
        lastActorID++;
        return new PhotonPlayer(lastActorID, name);
    }

    #endregion

    #region Objects and levels

    public static void LoadLevel(string levelName)
    {
        EngineHost.LoadScene(levelName);
    }

    /// <summary>
    /// Makes a copy of the resource prefab owned by the local player.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        return InstantiateNetworked(prefabName, position, rotation, player, data);
    }

    /// <summary>
    /// Makes a copy of the resource prefab owned by the room (no player).
    /// </summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data = null)
    {
        return InstantiateNetworked(prefabName, position, rotation, null, data);
    }

    /// <summary>
    /// Host call: a copy of the resource prefab owned by another player of the room, as that
    /// player's own Instantiate makes it here.
    /// </summary>
    public static GameObject InstantiateAs(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, object[] data = null)
    {
        return InstantiateNetworked(prefabName, position, rotation, owner, data);
    }

    private static GameObject InstantiateNetworked(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, object[] data)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork: no resource prefab named " + prefabName);
            return null;
        }

        return EngineHost.Instantiate(prefab, position, rotation, created =>
        {
            foreach (PhotonView view in created.GetComponentsInChildren<PhotonView>(true))
            {
                view.SetInstantiated(owner, data);
            }
        });
    }

    /// <summary>
    /// Destroys every object the player instantiated.
    /// </summary>
    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        foreach (PhotonView view in Object.FindObjectsOfType<PhotonView>())
        {
            if (view.isRuntimeInstantiated && view.owner == targetPlayer)
            {
                Object.Destroy(view.gameObject);
            }
        }
    }

    /// <summary>
    /// Buffered RPCs are not kept here, so there is nothing to remove.
    /// </summary>
    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
    }

    #endregion

    /// <summary>
    /// Host call: clears all state (connection, rooms, players, views, voice settings); callbacks
    /// still queued are dropped.
    /// </summary>
    public static void Reset()
    {
        automaticallySyncScene = false;
        CloudRegion = null;
        connected = false;
        insideLobby = false;
        room = null;
        rooms.Clear();
        lastActorID = 1;
        player = new PhotonPlayer(1, "");
        PhotonView.ResetViews();
        PhotonVoiceSettings.ResetInstance();
    }

    /// <summary>
    /// Delivers a callback to every PunBehaviour in the scene at the start of the next frame.
    /// </summary>
    private static void Send(System.Action<Photon.PunBehaviour> callback)
    {
        EngineHost.Queue(() =>
        {
            foreach (Photon.PunBehaviour behaviour in Object.FindObjectsOfType<Photon.PunBehaviour>())
            {
                if (behaviour != null)
                {
                    callback(behaviour);
                }
            }
        });
    }
}
