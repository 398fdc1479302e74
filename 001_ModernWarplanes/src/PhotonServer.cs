/// <summary>
/// The client of the older game server, kept for its status panel: connecting was taken out with
/// the move to Photon PUN, so it stays disconnected.
/// </summary>
public class PhotonServer
{
    public string Status { get; private set; }

    public PhotonServer()
    {
        Status = "Disconnected";
    }

    /// <summary>Services the connection; there is none to service.</summary>
    public void Update()
    {
    }

    public void Desconnect()
    {
        Status = "Disconnected";
    }
}
