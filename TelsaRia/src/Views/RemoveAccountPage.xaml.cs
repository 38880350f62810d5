/*
 * Shows a linked account's details and, after a Yes/No confirmation dialog, deletes its stored
 * record through the SQLite helper. The delete is keyed by the account number displayed on the
 * page; success shows a notice and calls OnBackButtonPressed, while failure shows an error and
 * stays.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RemoveAccountPage : ContentPage
    {
        SQLiteDBHelper dbHelper = new SQLiteDBHelper();

        public RemoveAccountPage(Account account)
        {
            InitializeComponent();

            // txtAccountNo.Text set here is later the delete key.
            txtAccountNo.Text = account.AccountNo;
            txtAccountName.Text = account.AccountName;
            txtAddress.Text = account.address;
            txtMeterNo.Text = account.MeterNo;
        }

        private void btnNo_Clicked(object sender, EventArgs e)
        {
            OnBackButtonPressed();
        }

        private async void btnYes_Clicked(object sender, EventArgs e)
        {
            bool confirmDel = await DisplayAlert("Delete Link", "Do you really want to delete linked account [" + txtAccountNo.Text + " - " + txtAccountName.Text + "]?", "Yes", "No");

            if (confirmDel)
            {
                // Deletes by the text currently in txtAccountNo, not the passed Account object.
                bool success = dbHelper.DeleteRecord(txtAccountNo.Text);

                if (success)
                {
                    await DisplayAlert("Account Removed", "Successfully removed linked account.", "Ok");
                    OnBackButtonPressed();
                }
                else
                {
                    // The page stays open, so the user can retry.
                    await DisplayAlert("Error", "Unable to remove linked account.", "Ok");
                }
            }
        }
    }
}
