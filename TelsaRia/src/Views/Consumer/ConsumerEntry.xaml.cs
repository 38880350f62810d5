/*
 * Collects an account number and a meter number, rejects either if empty, then saves them as a
 * consumer record through a repository. It reports the outcome in an alert and clears the fields
 * only after a successful save.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views.Consumer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerEntry : ContentPage
    {
        private ConsumerRepository repository = new ConsumerRepository();
        public ConsumerEntry()
        {
            InitializeComponent();
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            string AccountNo = txtAccountNo.Text;
            string MeterNo = txtMeterNo.Text;

            // Checks run in order and return at the first empty field, so only one alert appears.
            // Whitespace-only text still passes.
            if (string.IsNullOrEmpty(AccountNo))
            {
                await DisplayAlert("Input Data", "Please enter account no.", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(MeterNo))
            {
                await DisplayAlert("Input Data", "Please enter meter no.", "Ok");
                return;
            }


            var model = new ConsumerModel();
            model.account_no = AccountNo;
            model.meter_no = MeterNo;

            // On failure the fields keep their text, so the user can retry without retyping.
            if (await repository.Save(model))
            {
                await DisplayAlert("Information", "Consumer has been saved.", "Ok");
                Clear();
            }
            else
            {
                await DisplayAlert("Error", "Consumer failed to save.", "Ok");
            }

        }

        public void Clear()
        {
            txtAccountNo.Text = string.Empty;
            txtMeterNo.Text = string.Empty;
        }
    }
}
