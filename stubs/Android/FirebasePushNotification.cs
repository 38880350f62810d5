// Stand-in for Plugin.FirebasePushNotification: no push service reaches this machine, so no
// token is ever refreshed.
using System;

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
    }

    public class FirebasePushNotification
    {
        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh
        {
            add { }
            remove { }
        }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotification Current { get; } = new FirebasePushNotification();
    }
}
