using System;

namespace DraviBex.SharedLogicBase
{
    /// <summary>
    /// Makes the profile of a new player: empty modules at version 0.
    /// </summary>
    public class DefaultStateFactory
    {
        public virtual S.UserProfile MakeDefaultState(Guid userId)
        {
            return new S.UserProfile { PlayerId = userId };
        }
    }
}
