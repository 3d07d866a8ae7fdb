// Stands in for PhotonVoiceSettings of the Photon Voice add-on: the voice settings of the
// session. A plain stand-in: a device, so it only keeps the values set.

public class PhotonVoiceSettings
{
    private static PhotonVoiceSettings instance;

    public static PhotonVoiceSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PhotonVoiceSettings();
            }
            return instance;
        }
    }

    public bool VoiceDetection;
    public bool AutoTransmit;
    public bool AutoDisconnect;
    public bool AutoConnect;

    /// <summary>
    /// Forgets the settings; PhotonNetwork.Reset calls it.
    /// </summary>
    internal static void ResetInstance()
    {
        instance = null;
    }
}
