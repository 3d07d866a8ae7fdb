// Stands in for PhotonVoiceRecorder of the Photon Voice add-on: the microphone on a player.
// A plain stand-in: a device, so it only keeps whether it transmits.
using UnityEngine;

public class PhotonVoiceRecorder : MonoBehaviour
{
    /// <summary>
    /// Whether the microphone is sent to the room (push-to-talk sets it).
    /// </summary>
    public bool Transmit;
}
