/*
 * Links a metered consumer account to the device from an entered account number and meter number.
 * On save, the inputs are locked, isValid checks connectivity, empty fields and an existing local
 * copy, and consumerRepository looks the account up. A record with a matching meter number is
 * copied into an Account, saved through repository, and older entries for that account number are
 * removed. Failure paths show an alert and unlock the inputs; success clears the form.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountEntryPage : ContentPage
    {
        /// <summary>
        /// Local store used both for the duplicate check in isValid and for saving the linked
        /// account.
        /// </summary>
        SQLiteDBHelper repository = new SQLiteDBHelper();
        ConsumerRepository consumerRepository = new ConsumerRepository();

        public MyAccountEntryPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stops at the first failed check, shows one alert for it and returns false; the emptiness
        /// checks run before Trim, so Trim is never called on null text.
        /// </summary>
        private async Task<bool> isValid()
        {
            bool returnValue = true;

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                if (string.IsNullOrEmpty(txtAccountNo.Text))
                {
                    returnValue = false;
                    await DisplayAlert("Link Account", "Please enter account no.", "Ok");
                }
                else if (string.IsNullOrEmpty(txtMeterNo.Text))
                {
                    returnValue = false;
                    await DisplayAlert("Link Account", "Please enter meter no.", "Ok");
                }
                else if (repository.GetLocalAccount(txtAccountNo.Text.Trim(), txtMeterNo.Text.Trim()))
                {
                    // GetLocalAccount returning true for the trimmed pair rejects the entry as
                    // already listed.
                    returnValue = false;
                    await DisplayAlert("Link Account", "This account was already in the list.", "Ok");
                }
            }
            else
            {
                returnValue = false;
                await DisplayAlert("Link Account", "Unable to connect to internet.", "Ok");
            }


            return returnValue;
        }

        private async void btnSave_Clicked(object sender, EventArgs e)
        {
            // Locks both fields and the button so the handler cannot be re-entered while the
            // awaits below are pending; every non-success path below unlocks them again.
            txtAccountNo.IsEnabled = txtMeterNo.IsEnabled = btnSave.IsEnabled = false;

            string AccountNo = txtAccountNo.Text?.Trim();
            string MeterNo = txtMeterNo.Text?.Trim();

            if (await isValid())
            {
                ConsumerModel acct = await consumerRepository.GetAccount(AccountNo, MeterNo);
                bool isSuccess = false;

                // The meter number must equal the returned record's meter_no exactly, case
                // included, after trimming; a null record or a mismatch skips saving and leaves
                // isSuccess false.
                if (acct != null && MeterNo == acct.meter_no)
                {
                    Account account = new Account();
                    account.AccountNo = AccountNo;
                    account.MeterNo = MeterNo;
                    account.AccountName = acct.consumer_name;
                    account.address = acct.address;
                    account.remarks = acct.remarks;
                    account.consumption_period = acct.consumption_period;
                    account.prev_reading = acct.prev_reading;
                    account.pres_reading = acct.pres_reading;
                    account.consumption = acct.consumption;
                    account.bill_amount = acct.bill_amount;
                    account.penalty_amount = acct.penalty_amount;
                    account.septage_fee = acct.septage_fee;
                    account.arrears = acct.arrears;
                    account.discount = acct.discount;
                    account.due_date = acct.due_date;
                    account.disconnection_date = acct.disconnection_date;
                    account.Id = acct.Id;
                    // Local time in the current culture's default string format.
                    account.updated_timestamp = DateTime.Now.ToString();
                    isSuccess = repository.InsertIntoTableAccount(account);
                    if (isSuccess)
                    {
                        // Runs only after a successful insert and is keyed on the account number
                        // alone.
                        repository.DeleteOutdatedAccount(AccountNo);
                    }
                }

                if (isSuccess)
                {
                    await DisplayAlert("Information", "Account has been successfully linked.", "Ok");
                    Clear();
                    OnBackButtonPressed();
                }
                else
                {
                    // Separates a found record with the wrong meter from the rest; a matching
                    // record whose insert failed also falls to the generic not-found message
                    // below.
                    if (acct != null && MeterNo != acct.meter_no)
                    {
                        await DisplayAlert("Error", "Incorrect meter number.", "Ok");
                        txtAccountNo.IsEnabled = txtMeterNo.IsEnabled = btnSave.IsEnabled = true;
                    }
                    else
                    {
                        await DisplayAlert("Error", "Unable to find an account that matches the given credentials.", "Ok");
                        txtAccountNo.IsEnabled = txtMeterNo.IsEnabled = btnSave.IsEnabled = true;
                    }
                }
            }
            else
            {
                txtAccountNo.IsEnabled = txtMeterNo.IsEnabled = btnSave.IsEnabled = true;
            }
        }


        public void Clear()
        {
            txtAccountNo.Text = string.Empty;
            txtMeterNo.Text = string.Empty;
        }
    }
}
