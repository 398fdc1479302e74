/// <summary>
/// Something that writes its state to, or reads it from, a network stream.
/// </summary>
public interface IPhotonSerializationReceiver
{
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
