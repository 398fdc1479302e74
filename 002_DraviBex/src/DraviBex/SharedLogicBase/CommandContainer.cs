using MessagePack;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// A command as it is run and sent: the id that ProcessAutoCommand dispatches on and the
    /// MessagePack payload.
    /// </summary>
    [MessagePackObject(false)]
    public class CommandContainer
    {
        [Key(0)] public int CommandId { get; set; }
        [Key(1)] public byte[] CommandData { get; set; }
    }
}
