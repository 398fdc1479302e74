using System;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// A part of the shared logic that keeps its own state inside the profile.
    /// </summary>
    public abstract class SharedLogicModule
    {
        protected ISharedLogicContext Logic { get; private set; }

        internal void Attach(ISharedLogicContext logic, byte[] state)
        {
            Logic = logic;
            Load(state);
        }

        protected abstract void Load(byte[] state);

        public abstract byte[] SerializedState { get; }
    }

    /// <summary>
    /// A module whose state is one MessagePack class.
    /// </summary>
    public abstract class SharedLogicModule<TState> : SharedLogicModule where TState : new()
    {
        protected TState State { get; private set; }

        protected override void Load(byte[] state)
        {
            State = state == null ? new TState() : Serializer.Deserialize<TState>(state);
        }

        public override byte[] SerializedState
        {
            get { return Serializer.Serialize(State); }
        }

        protected DateTime Now
        {
            get { return Logic.Now; }
        }

        protected T GetModule<T>() where T : SharedLogicModule, new()
        {
            return Logic.GetModule<T>();
        }
    }

    /// <summary>
    /// What a module sees of the shared logic it belongs to.
    /// </summary>
    public interface ISharedLogicContext
    {
        T GetModule<T>() where T : SharedLogicModule, new();

        object Definitions { get; }

        DateTime Now { get; }
    }
}
