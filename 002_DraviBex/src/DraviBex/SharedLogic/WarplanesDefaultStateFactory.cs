/*
 * Creates new profiles through the base factory and marks them Version 2, so SharedLogicCore skips
 * all legacy migration for them.
 */
using DraviBex.SharedLogicBase;

namespace DraviBex.SharedLogic
{
    public class WarplanesDefaultStateFactory : DefaultStateFactory
    {
        public override S.UserProfile MakeDefaultState(System.Guid userId)
        {
            var state = base.MakeDefaultState(userId);
            state.Version = 2;
            return state;
        }
    }
}
