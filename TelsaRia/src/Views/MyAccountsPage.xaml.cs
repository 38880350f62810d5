/*
 * Shows the linked accounts kept in a local SQLite database and, on each appearance or
 * pull-to-refresh, syncs them with a remote ConsumerRepository when internet access is available.
 * UpdateRecords does the sync by moving accounts between the main account table and an
 * outdated-accounts table, depending on whether the remote lookup returns a record.
 * RefreshView_Refreshing picks the online or offline path and binds the result of
 * selectTableAccountUpdated to the list. The frmDisable flag is shared by the add and tap handlers
 * so that a second modal push is not started while one is being awaited. Swipe items either open a
 * removal page or confirm and delete directly, then run the refresh again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAccountsPage : ContentPage
    {
        /// <summary>
        /// A single helper instance serves every database call on this page: creation, selects,
        /// inserts and deletes.
        /// </summary>
        private SQLiteDBHelper dbHelper = new SQLiteDBHelper();
        private AppVerRepo AppRepo = new AppVerRepo();

        /// <summary>
        /// Set to true while a modal push started from this page is being awaited. Both
        /// AddToolBarItem_Clicked and ConsumerListView_ItemTapped return early while it is set.
        /// </summary>
        private bool frmDisable = false;

        public MyAccountsPage()
        {
            InitializeComponent();
            lblNoRecord.IsVisible = false;

            // Runs in the constructor, before the first OnAppearing, so the tables exist before
            // the first refresh reads them.
            dbHelper.createDataBase();
        }

        protected override void OnAppearing()
        {
            // The offline banner is hidden first; RefreshView_Refreshing shows it again if there
            // is no internet access.
            slytNetworkState.IsVisible = false;
            RefreshView_Refreshing(null, null);
        }

        async void AddToolBarItem_Clicked(object sender, EventArgs e)
        {
            if (frmDisable){
                return;
            }
            // The button is disabled and the flag is set before the await, so a repeated tap
            // during the push hits the guard above.
            AddToolBarItem.IsEnabled = false;
            frmDisable = true;

            await Navigation.PushModalAsync(new TelsaRia.Views.MyAccountEntryPage());

            frmDisable = false;
            AddToolBarItem.IsEnabled = true;
        }

        async void ConsumerListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (frmDisable)
            {
                return;
            }
            // This check comes before the flag is set, so the early return cannot leave the page
            // locked.
            if (e.Item == null)
                return;
            AddToolBarItem.IsEnabled = false;
            frmDisable = true;

            var item = e.Item as Account;
            await Navigation.PushModalAsync(new TelsaRia.Views.AccountDetails(item));

            ((ListView)sender).SelectedItem = null;

            frmDisable = false;
            AddToolBarItem.IsEnabled = true;
        }

        /// <summary>
        /// Unlike RefreshView_Refreshing, this clears the list first and does not check
        /// connectivity.
        /// </summary>
        async void Refresh()
        {
            RefreshView.IsRefreshing = true;
            AppIndicator.IsVisible = true;
            IndicatorSpace.IsVisible = true;
            ConsumerListView.ItemsSource = null;

            bool blnAns = await UpdateRecords();
            // When the sync fails, the list stays empty because ItemsSource was set to null above.
            if (blnAns)
            {
                List<Account> accounts = dbHelper.selectTableAccountUpdated();
                ConsumerListView.ItemsSource = accounts;
            }
           
            AppIndicator.IsVisible = false;
            IndicatorSpace.IsVisible = false;
            RefreshView.IsRefreshing = false;
        }

        /// <summary>
        /// Works in two passes. The first pass retries accounts in the outdated table: found ones
        /// are reinserted into the account table, missing ones get a new timestamp. The second pass
        /// refreshes the account table: found ones are updated, missing ones are moved to the
        /// outdated table. Rows flagged IsUpdated are not queried in either pass. Returns false
        /// only if an exception is thrown. Rows handled before the exception stay written.
        /// </summary>
        async Task<Boolean> UpdateRecords()
        {
            Boolean returnValue = true;
            try
            {
                ConsumerRepository consumerRepo = new ConsumerRepository();
                List<AccountOutdated> outdated = dbHelper.selectAccountsOutdated();
                Boolean blnAnswer = false;

                foreach (AccountOutdated dr in outdated)
                {
                     if (!dr.IsUpdated)
                        {
                            ConsumerModel consumer = await consumerRepo.GetAccount(dr.AccountNo, dr.MeterNo);
                            if (consumer != null)
                            {
                                Account dt = new Account();
                                // The account number comes from the stored outdated row, while the
                                // second pass takes it from consumer.account_no.
                                dt.AccountNo = dr.AccountNo;
                                dt.MeterNo = consumer.meter_no;
                                dt.AccountName = consumer.consumer_name;
                                dt.address = consumer.address;
                                dt.remarks = consumer.remarks;
                                dt.consumption_period = consumer.consumption_period;
                                dt.prev_reading = consumer.prev_reading;
                                dt.pres_reading = consumer.pres_reading;
                                dt.consumption = consumer.consumption;
                                dt.bill_amount = consumer.bill_amount;
                                dt.penalty_amount = consumer.penalty_amount;
                                dt.septage_fee = consumer.septage_fee;
                                dt.arrears = consumer.arrears;
                                dt.discount = consumer.discount;
                                dt.due_date = consumer.due_date;
                                dt.disconnection_date = consumer.disconnection_date;
                                dt.Id = consumer.Id;
                                // DateTime.Now.ToString() gives local time in the current
                                // culture's format.
                                dt.updated_timestamp = System.DateTime.Now.ToString();

                                // Insert comes before delete, so the account is never absent from
                                // both tables. If the insert fails, the row stays in the outdated
                                // table and is retried on the next refresh.
                                blnAnswer = dbHelper.InsertIntoTableAccount(dt);
                                if (blnAnswer)
                                {
                                    dbHelper.DeleteOutdatedAccount(dr.AccountNo);
                                }
                            }
                            else {
                                // Only AccountNo and the new timestamp are filled in on this
                                // object.
                                AccountOutdated dt = new AccountOutdated();
                                dt.AccountNo = dr.AccountNo;
                                dt.updated_timestamp = System.DateTime.Now.ToString();
                                blnAnswer = dbHelper.UpdateTimestampofOutdatedAccount(dt);
                            }
                        }
                }

                List<Account> data = dbHelper.selectTableAccount();
                Boolean blnupd = false;

                foreach (Account dr in data)
                {
                    if (!dr.IsUpdated)
                    {

                        // Each account is fetched one by one with an await, so the sync takes as
                        // many round trips as there are rows that are not IsUpdated.
                        ConsumerModel consumer = await consumerRepo.GetAccount(dr.AccountNo, dr.MeterNo);
                        if (consumer != null)
                        {
                            Account acct = new Account();
                            acct.AccountNo = consumer.account_no;
                            acct.MeterNo = consumer.meter_no;
                            acct.AccountName = consumer.consumer_name;
                            acct.address = consumer.address;
                            acct.remarks = consumer.remarks;
                            acct.consumption_period = consumer.consumption_period;
                            acct.prev_reading = consumer.prev_reading;
                            acct.pres_reading = consumer.pres_reading;
                            acct.consumption = consumer.consumption;
                            acct.bill_amount = consumer.bill_amount;
                            acct.penalty_amount = consumer.penalty_amount;
                            acct.septage_fee = consumer.septage_fee;
                            acct.arrears = consumer.arrears;
                            acct.discount = consumer.discount;
                            acct.due_date = consumer.due_date;
                            acct.disconnection_date = consumer.disconnection_date;
                            acct.Id = consumer.Id;
                            acct.updated_timestamp = System.DateTime.Now.ToString();

                            // Overwrites the stored account with the server values and a new
                            // timestamp.
                            dbHelper.UpdateTableAccount(acct);
                        }
                        else
                        {
                            // Every field of the local row is copied, so the last known values are
                            // kept once the row leaves the account table.
                            AccountOutdated dt = new AccountOutdated();
                            dt.AccountNo = dr.AccountNo;
                            dt.MeterNo = dr.MeterNo;
                            dt.AccountName = dr.AccountName;
                            dt.address = dr.address;
                            dt.remarks = dr.remarks;
                            dt.consumption_period = dr.consumption_period;
                            dt.prev_reading = dr.prev_reading;
                            dt.pres_reading = dr.pres_reading;
                            dt.consumption = dr.consumption;
                            dt.bill_amount = dr.bill_amount;
                            dt.penalty_amount = dr.penalty_amount;
                            dt.septage_fee = dr.septage_fee;
                            dt.arrears = dr.arrears;
                            dt.discount = dr.discount;
                            dt.due_date = dr.due_date;
                            dt.disconnection_date = dr.disconnection_date;
                            dt.Id = dr.Id;
                            dt.updated_timestamp = System.DateTime.Now.ToString();

                            blnupd = dbHelper.InsertIntoOutdatedAccounts(dt);
                            // The account row is removed only after the copy was inserted. With 3
                            // missing accounts and one failed insert, that one stays in the
                            // account table.
                            if (blnupd)
                            {
                                dbHelper.DeleteRecord(dr.AccountNo);
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Callers treat false as "do not rebind": RefreshView_Refreshing keeps the current
                // list, and Refresh leaves it empty.
                returnValue = false;
            }

            return returnValue;
        }
        /// <summary>
        /// Also called directly with null arguments from OnAppearing and after deletes; sender and
        /// e are not read.
        /// </summary>
        async void RefreshView_Refreshing(object sender, EventArgs e)
        {
            // The banner text is reset on every call and is shown only on the offline branch.
            lblNetworkState.Text = "No Internet Connection.";
            AppIndicator.IsVisible = true;
            IndicatorSpace.IsVisible = true;

            // Only NetworkAccess.Internet counts as online; any other state takes the offline
            // branch.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                bool blnAns = await UpdateRecords();
                if (blnAns)
                {
                    List<Account> accounts = dbHelper.selectTableAccountUpdated();
                    ConsumerListView.ItemsSource = accounts;
                }
                // The add button is enabled here even when UpdateRecords returned false.
                AddToolBarItem.IsEnabled = true;
                slytNetworkState.IsVisible = false;
            }
            else
            {
                List<Account> accounts = dbHelper.selectTableAccountUpdated();
                ConsumerListView.ItemsSource = accounts;
                // Adding stays disabled while offline until an online refresh enables it again.
                AddToolBarItem.IsEnabled = false;
                slytNetworkState.IsVisible = true;
            }
            AppIndicator.IsVisible = false;
            IndicatorSpace.IsVisible = false;
            // Cleared on both branches so the pull-to-refresh spinner stops, even when no pull
            // started it.
            RefreshView.IsRefreshing = false;
        }

        /// <summary>
        /// Does not delete anything itself; it opens RemoveAccountPage for the row's Account. The
        /// push is not awaited, so the handler returns at once.
        /// </summary>
        void DeleteRecord(object sender, EventArgs e)
        {
            var consumer = (sender as SwipeItem).BindingContext as Account;
            if (consumer != null)
            {

                Navigation.PushModalAsync(new TelsaRia.Views.RemoveAccountPage(consumer));
                consumer = null;
            }
        }

        /// <summary>
        /// Asks for confirmation, then deletes by account number alone and refreshes the list.
        /// </summary>
        async void DeleteProcess(string stAccountNo, string stMeterNo, string stAcctName)
        {
            bool action = await DisplayAlert("Delete Link", "Do you really want to delete linked account [" + stAccountNo + " - " + stAcctName + "]?", "Yes", "No");
            if (action)
            {
                // Here only the account number is passed, whereas SwipeDelete_Invoked deletes by
                // account and meter number.
                dbHelper.DeleteRecord(stAccountNo);
                RefreshView_Refreshing(null, null);
            }
        }

        async void SwipeDelete_Invoked(object sender, EventArgs e)
        {
            var item = sender as SwipeItem;
            var account = item.CommandParameter as Account;
            // account is read without a null check, so this assumes CommandParameter is always
            // bound to an Account.
            bool answer = await DisplayAlert("Delete", "Delete " + account.AccountNo + " - " + account.AccountName, "Yes", "No");
            if (answer)
            {
                // The delete is awaited before the refresh, so the rebound list no longer contains
                // the row.
                await dbHelper.DeleteRecordAsync(account.AccountNo, account.MeterNo);
                RefreshView_Refreshing(null, null);
            }
        }

        /// <summary>
        /// Copies the three fields out of the row's Account and hands off to DeleteProcess. Since
        /// DeleteProcess is async void, this returns before the user answers the alert.
        /// </summary>
        void SwipeItem_Invoked(object sender, EventArgs e)
        {
            var consumer = (sender as SwipeItem).BindingContext as Account;
            if (consumer != null)
            {
                string stAccountNo = consumer.AccountNo;
                string stMeterNo = consumer.MeterNo;
                string stName = consumer.AccountName;
                consumer = null;
                DeleteProcess(stAccountNo, stMeterNo, stName);
            }
        }
    }
}
