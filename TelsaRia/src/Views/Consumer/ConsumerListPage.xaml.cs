/*
 * Loads all consumers from a repository into the list each time the page appears, and opens modal
 * pages to add a consumer or view a tapped one. Reloading on appearance refreshes the list after a
 * modal page closes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views.Consumer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerListPage : ContentPage
    {
        ConsumerRepository consumerRepository = new ConsumerRepository();

        public ConsumerListPage()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            var consumerResult = await consumerRepository.GetAll();

            ConsumerListView.ItemsSource = consumerResult;
        }
        void AddToolBarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushModalAsync(new ConsumerEntry());

        }
        /// <summary>
        /// Opens the tapped consumer's details, then clears the selection so the row isn't left
        /// highlighted.
        /// </summary>
        void ConsumerListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var consumerResult = e.Item as ConsumerModel;

            Navigation.PushModalAsync( new ConsumerDetails(consumerResult));

            ((ListView)sender).SelectedItem = null;
        }
    }
}
