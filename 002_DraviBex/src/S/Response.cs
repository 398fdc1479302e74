using MessagePack;

namespace S
{
    public enum ResponseCode
    {
        OK = 0,
        HASH_CHECK_FAILED = 1,
        UNKNOWN_REQUEST = 2,
        NETWORK_ERROR = 3
    }

    /// <summary>
    /// The game server's answer: its code, a debug text and the request's own payload.
    /// </summary>
    [MessagePackObject(false)]
    public class Response
    {
        [Key(0)] public ResponseCode ResponseCode { get; set; }
        [Key(1)] public string DebugInfo { get; set; }
        [Key(2)] public byte[] Data { get; set; }
    }

    /// <summary>
    /// The payload of a response, handed to the request's callback.
    /// </summary>
    public class DataCollection
    {
        public byte[] Data { get; set; }
    }
}
