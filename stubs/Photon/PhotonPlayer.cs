// Stands in for PhotonPlayer of the Photon PUN classic networking API: a player in a room.
// A plain stand-in: the local player, or a remote one the host adds.

/// <summary>
/// A player: the local one, or one the host added to stand for someone else.
/// </summary>
public class PhotonPlayer
{
    internal PhotonPlayer(int id, string nickName)
    {
        ID = id;
        NickName = nickName;
    }

    public int ID { get; private set; }

    public string NickName { get; private set; }

    public override string ToString()
    {
        return "#" + ID + " '" + NickName + "'";
    }
}
