namespace DraviBex.SharedLogicBase
{
    public interface ISharedLogic
    {
        /// <summary>The whole profile, MessagePack, with every module's current state.</summary>
        byte[] SerializedState { get; }

        /// <summary>Runs one command at once and gives back the module's result.</summary>
        T ProcessCommand<T>(CommandContainer command);
    }
}
