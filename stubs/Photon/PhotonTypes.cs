// Stands in for the small types of the Photon PUN classic networking API: the RPC attribute,
// the RPC targets, the cloud region codes, the room options, the lobby type, the serialization
// stream and the message info. A plain stand-in: only what the game's scripts use.
using System.Collections.Generic;

/// <summary>
/// Marks a method that PhotonView.RPC may call by name.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute
{
}

/// <summary>
/// Who runs an RPC. Everyone is in this process, so All kinds run at once, MasterClient runs
/// only when the local player is master.
/// </summary>
public enum PhotonTargets
{
    All,
    MasterClient,
    AllBuffered,
    AllBufferedViaServer
}

/// <summary>
/// The cloud regions the menu can pick.
/// </summary>
public enum CloudRegionCode
{
    eu,
    us,
    asia,
    jp,
    au,
    usw,
    sa,
    cae
}

/// <summary>
/// The settings of a room to create.
/// </summary>
public class RoomOptions
{
    public bool IsOpen = true;
    public bool IsVisible = true;
    public byte MaxPlayers;
}

/// <summary>
/// A lobby; there is only the default one.
/// </summary>
public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

/// <summary>
/// The stream of values a view sends and receives each network tick. Nothing sends it here, so
/// none is made.
/// </summary>
public class PhotonStream
{
    private readonly Queue<object> values = new Queue<object>();

    public bool isWriting;

    public void SendNext(object value)
    {
        values.Enqueue(value);
    }

    public object ReceiveNext()
    {
        return values.Dequeue();
    }
}

/// <summary>
/// What came with a network message. Nothing fills it here.
/// </summary>
public class PhotonMessageInfo
{
}
