using DraviBex.SharedLogic.Modules;
using UnityDI;

namespace ModernWarplanes
{
    /// <summary>
    /// Whether the player's premium subscription runs now.
    /// </summary>
    public class PremiumSubscription
    {
        public static bool IsActive
        {
            get { return ContainerHolder.Container.Resolve<SubscribePremiumModule>().IsActive; }
        }
    }
}
