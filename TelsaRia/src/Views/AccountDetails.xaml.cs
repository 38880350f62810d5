/*
 * Fills the page's labels from the account's text fields, then works out a meter-change amount and
 * the totals due before and after the due date, and shows or hides bill sections from them. The
 * sums parse the label text just set, so each numeric field must hold a parseable number.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetails : ContentPage
    {
        public AccountDetails(Account account)
        {
            InitializeComponent();

            txtAccountNo.Text = account.AccountNo;
            txtMeterNo.Text = account.MeterNo;
            txtAccountName.Text = account.AccountName;
            txtAddress.Text = account.address;
            txtRemarks.Text = account.remarks;
            txtConsumptionPeriod.Text = account.consumption_period;
            txtPrevReading.Text = account.prev_reading;
            txtPresReading.Text = account.pres_reading;
            txtConsumption.Text = account.consumption;
            txtBillAmount.Text = account.bill_amount;
            txtPenaltyAmount.Text = account.penalty_amount;
            txtSeptageFee.Text = account.septage_fee;
            txtDiscount.Text = account.discount;
            txtArrears.Text = account.arrears;

            int change_meter = 0;
            // When the period is the literal text "NULL", the math is skipped and change_meter
            // stays 0, which hides the grid.
            if(account.consumption_period != "NULL")
            {
                // Consumption beyond the reading difference counts as a meter change; e.g.
                // consumption 30 with readings 100 and 80 gives 30 - 20 = 10.
                change_meter = Convert.ToInt32(txtConsumption.Text) - (Convert.ToInt32(txtPresReading.Text) - Convert.ToInt32(txtPrevReading.Text));
            }
            if (change_meter > 0)
            {
                txtChangeMeter.Text = change_meter.ToString();
                grdChangeMeter.IsVisible = true;
            }
            else
            {
                grdChangeMeter.IsVisible = false;
            }

            // E.g. 500 bill + 20 septage + 100 arrears - 10 discount = 610.00; a 50 penalty makes
            // 660.00 after due.
            double before_due = Convert.ToDouble(txtBillAmount.Text) + Convert.ToDouble(txtSeptageFee.Text) + Convert.ToDouble(txtArrears.Text) - Convert.ToDouble(txtDiscount.Text);
            txtBeforeDue.Text = string.Format("{0:N2}", before_due);
            double after_due = before_due + Convert.ToDouble(txtPenaltyAmount.Text);
            txtAfterDue.Text = string.Format("{0:N2}", after_due);
            txtDueDate.Text = account.due_date;
            txtDisconnectionDate.Text = account.disconnection_date;

            if (after_due == 0 && Convert.ToDouble(txtArrears.Text) == 0)
            {
                grdArrears.IsVisible = false;
                CurrentBillGroup.IsVisible = false;
                lblNoOutstandingBalance.IsVisible = true;
            }
            else if (Convert.ToDouble(txtArrears.Text) > 0 && after_due - Convert.ToDouble(txtArrears.Text) == 0)
            {
                // Arrears make up the whole after-due total here, so only the current bill is
                // hidden.
                CurrentBillGroup.IsVisible = false;
            }
            
        }
    }
}
