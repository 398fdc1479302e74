// Stand-in for the push-notification plug-in's tracker: only the flag the game sets while an ad shows.
namespace PushNotifications
{
    public static class PushNotificationsTracker
    {
        public static bool inAds { get; set; }
    }
}
