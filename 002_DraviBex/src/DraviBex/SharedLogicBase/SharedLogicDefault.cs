using System;
using System.Collections.Generic;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// The shared logic over one profile and the game's definitions: makes each module on first
    /// use from its saved state, runs the migration on start and dispatches commands.
    /// </summary>
    public abstract class SharedLogicDefault<TDefs> : ISharedLogic, ISharedLogicContext
    {
        protected readonly S.UserProfile _state;
        private readonly Dictionary<Type, SharedLogicModule> _modules = new Dictionary<Type, SharedLogicModule>();

        protected SharedLogicDefault(S.UserProfile state, TDefs defs)
        {
            _state = state;
            Defs = defs;
        }

        public TDefs Defs { get; private set; }

        /// <summary>Where the modules read the time; the game sets it to its SharedTime.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        public DateTime Now
        {
            get { return Clock(); }
        }

        object ISharedLogicContext.Definitions
        {
            get { return Defs; }
        }

        /// <summary>Runs the start-up work (the migration); call once, after construction.</summary>
        public void Initialize()
        {
            OnSharedLogicInitialized();
        }

        protected virtual void OnSharedLogicInitialized()
        {
        }

        public T GetModule<T>() where T : SharedLogicModule, new()
        {
            SharedLogicModule module;
            if (!_modules.TryGetValue(typeof(T), out module))
            {
                byte[] saved;
                _state.ModuleStates.TryGetValue(typeof(T).Name, out saved);
                module = new T();
                _modules[typeof(T)] = module;
                module.Attach(this, saved);
            }
            return (T)module;
        }

        public byte[] SerializedState
        {
            get
            {
                foreach (KeyValuePair<Type, SharedLogicModule> pair in _modules)
                    _state.ModuleStates[pair.Key.Name] = pair.Value.SerializedState;
                return Serializer.Serialize(_state);
            }
        }

        public T ProcessCommand<T>(CommandContainer command)
        {
            return ProcessAutoCommand<T>(command);
        }

        protected abstract T ProcessAutoCommand<T>(CommandContainer autoCommand);
    }
}
