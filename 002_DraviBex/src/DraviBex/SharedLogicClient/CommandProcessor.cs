using System.Collections.Generic;
using DraviBex.ServerClientUtils;
using DraviBex.SharedLogicBase;
using UnityEngine;

namespace DraviBex.SharedLogicClient
{
    /// <summary>
    /// Runs each command at once on the local shared logic, keeps the profile saved on the
    /// device, and queues the command to the game server; the log holds what the server has not
    /// confirmed yet.
    /// </summary>
    public class CommandProcessor
    {
        /// <summary>The device key under which the profile is kept between runs.</summary>
        public const string ProfileKey = "SharedLogicProfile";

        private readonly ISharedLogic _sharedLogic;
        private readonly RequestQueue _requestQueue;
        private readonly List<CommandContainer> _commandsLog = new List<CommandContainer>();

        public CommandProcessor(ISharedLogic sharedLogic, RequestQueue requestQueue)
        {
            _sharedLogic = sharedLogic;
            _requestQueue = requestQueue;
        }

        /// <summary>Set when the profile was replaced: no command runs until the game restarts.</summary>
        public bool BlockedUntilGameRestart { get; set; }

        public IList<CommandContainer> CommandsLog
        {
            get { return _commandsLog; }
        }

        public TResult Execute<TResult, TCommand>(int commandId, TCommand command)
        {
            if (BlockedUntilGameRestart)
            {
                Debug.LogWarning("Command " + commandId + " is blocked until the game restarts");
                return default(TResult);
            }
            var container = new CommandContainer { CommandId = commandId, CommandData = Serializer.Serialize(command) };
            TResult result = _sharedLogic.ProcessCommand<TResult>(container);
            PlayerPrefs.SetString(ProfileKey, System.Convert.ToBase64String(_sharedLogic.SerializedState));
            _commandsLog.Add(container);
            _requestQueue.SendRequest("Commands", new S.Request { Commands = new List<CommandContainer> { container } },
                (response, data) => _commandsLog.Remove(container));
            return result;
        }

        public void WipeCommandsLogAndRequestsInQueue()
        {
            _commandsLog.Clear();
            _requestQueue.Clear();
        }
    }
}
