using Plugin.FirebasePushNotification;
using Xamarin.Forms;

namespace TelsaRia
{
    public partial class App : Xamarin.Forms.Application
    {
        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();

            // configure the firebase push notification plugin
            CrossFirebasePushNotification.Current.OnTokenRefresh += Current_OnTokenRefresh;
        }

        /// <summary>
        /// The refreshed token is not stored or sent anywhere.
        /// </summary>
        private void Current_OnTokenRefresh(object source, FirebasePushNotificationTokenEventArgs e)
        {
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes

        }

    }
}
