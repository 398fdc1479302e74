using MessagePack;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// The one serializer of the shared logic: commands, module states and profiles are MessagePack.
    /// </summary>
    public static class Serializer
    {
        public static byte[] Serialize<T>(T value)
        {
            return MessagePackSerializer.Serialize(value);
        }

        public static T Deserialize<T>(byte[] data)
        {
            return MessagePackSerializer.Deserialize<T>(data);
        }
    }
}
