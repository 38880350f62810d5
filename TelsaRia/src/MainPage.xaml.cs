/*
 * Hosts a flyout menu whose selected entry's page type is created and shown as the detail page,
 * and asks for confirmation before the back button ends the process.
 */
using TelsaRia.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia
{
    public partial class MainPage : FlyoutPage
    {
        public MainPage()
        {
            InitializeComponent();
            flyout.listview.ItemSelected += OnSelectedItem;
        }


        void OnSelectedItem(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as FlyoutItemPage;
            if (item != null)
            {                
                // The target type needs a public parameterless constructor and must derive from
                // Page, or the cast fails; clearing the selection lets the same entry be picked
                // again.
                Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetPage));
                flyout.listview.SelectedItem = null;
                IsPresented = false;
            }
        }
        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert("Confirm Exit", "Do you really want to exit this app?", "Yes", "No").ConfigureAwait(false))
                {
                    var currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                    currentProcess.Kill();
                }
            });
            // Returning true consumes the back press at once, while the dialog answers later.
            return true;
        }

    }
}
