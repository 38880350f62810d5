/*
 * Builds a scrollable account and water-bill summary page entirely in code, as caption and value
 * label pairs stacked in one vertical layout. InitializeComponent creates every label and must run
 * before any Text is assigned. The consumer constructor then copies the model's string fields into
 * the value labels and computes the two payable totals. The parameterless constructor shows the
 * captions with empty values.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelsaRia.Views.Consumer
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsumerDetails : ContentPage
    {
        StackLayout main_layout;
        Label lblHeader, lblSubHeader, lblSeptageFee, lblSeptageFee2;
        Label lblAccountNo, lblMeterNo, lblAccountName, lblRemarks, lblConsumptionPeriod, lblPrevReading, lblPresReading, lblConsumption;
        Label lblBillAmount, lblPenaltyAmount, lblDiscount, lblArrears, lblBeforeDue, lblAfterDue, lblDueDate, lblDisconnectionDate;
        Label txtAccountNo, txtMeterNo, txtAccountName, txtRemarks, txtConsumptionPeriod, txtPrevReading, txtPresReading, txtConsumption;
        Label txtBillAmount, txtPenaltyAmount, txtSeptageFee, txtDiscount, txtArrears, txtBeforeDue, txtAfterDue, txtDueDate, txtDisconnectionDate;

        public ConsumerDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every value is displayed as the raw string from the model, except the two totals, which
        /// are parsed and reformatted.
        /// </summary>
        public ConsumerDetails(ConsumerModel consumer)
        {
            InitializeComponent();

            txtAccountNo.Text = consumer.account_no;
            txtMeterNo.Text = consumer.meter_no;
            txtAccountName.Text = consumer.consumer_name;
            txtRemarks.Text = consumer.remarks;
            txtConsumptionPeriod.Text = consumer.consumption_period;
            txtPrevReading.Text = consumer.prev_reading;
            txtPresReading.Text = consumer.pres_reading;
            txtConsumption.Text = consumer.consumption;
            txtBillAmount.Text = consumer.bill_amount;
            txtPenaltyAmount.Text = consumer.penalty_amount;
            txtSeptageFee.Text = consumer.septage_fee;
            txtDiscount.Text = consumer.discount;
            txtArrears.Text = consumer.arrears;

            double before_due = Convert.ToDouble(consumer.bill_amount) + Convert.ToDouble(consumer.septage_fee) + Convert.ToDouble(consumer.arrears) - Convert.ToDouble(consumer.discount);
            txtBeforeDue.Text = string.Format("{0:N2}", before_due);
            txtAfterDue.Text = string.Format("{0:N2}", before_due + Convert.ToDouble(consumer.penalty_amount));
            txtDueDate.Text = consumer.due_date;
            txtDisconnectionDate.Text = consumer.disconnection_date;
        }

        /// <summary>
        /// Rows are added in display order, so the order of these blocks is the on-screen order.
        /// </summary>
        private void InitializeComponent()
        {
            double large = Device.GetNamedSize(NamedSize.Large, typeof(Label));
            double medium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));
            double small = Device.GetNamedSize(NamedSize.Small, typeof(Label));

            main_layout = new StackLayout { Padding = new Thickness(15) };

            lblHeader = new Label
            {
                Text = "Account Details",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = large
            };
            main_layout.Children.Add(lblHeader);

            lblAccountNo = CreateCaption("Account No. :", medium);
            txtAccountNo = CreateValue(medium, false);
            main_layout.Children.Add(CreateRow(lblAccountNo, txtAccountNo));

            lblMeterNo = CreateCaption("Meter No. :", medium);
            txtMeterNo = CreateValue(medium, false);
            main_layout.Children.Add(CreateRow(lblMeterNo, txtMeterNo));

            lblAccountName = CreateCaption("Account Name :", medium);
            txtAccountName = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblAccountName, txtAccountName));

            lblRemarks = CreateCaption("Account Status :", medium);
            txtRemarks = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblRemarks, txtRemarks));

            lblSubHeader = new Label
            {
                Text = "Outstanding Water Bill Details",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = large
            };
            main_layout.Children.Add(lblSubHeader);

            lblConsumptionPeriod = CreateCaption("Billing Period :", medium);
            txtConsumptionPeriod = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblConsumptionPeriod, txtConsumptionPeriod));

            lblPrevReading = CreateCaption("Previous Reading :", medium);
            txtPrevReading = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblPrevReading, txtPrevReading));

            lblPresReading = CreateCaption("Present Reading :", medium);
            txtPresReading = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblPresReading, txtPresReading));

            lblConsumption = CreateCaption("Total Cubic Consumption :", medium);
            txtConsumption = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblConsumption, txtConsumption));

            lblBillAmount = CreateCaption("Current Bill Amount :", medium);
            txtBillAmount = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblBillAmount, txtBillAmount));

            lblPenaltyAmount = CreateCaption("Penalty Amount :", medium);
            txtPenaltyAmount = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblPenaltyAmount, txtPenaltyAmount));

            lblSeptageFee = new Label
            {
                Text = "Septage Fee :",
                FontSize = medium,
                HorizontalOptions = LayoutOptions.Start
            };
            lblSeptageFee2 = new Label
            {
                Text = "(City Ordinance No. 737)",
                FontSize = small,
                HorizontalOptions = LayoutOptions.Start
            };
            var septageCaption = new StackLayout { HorizontalOptions = LayoutOptions.Start };
            septageCaption.Children.Add(lblSeptageFee);
            septageCaption.Children.Add(lblSeptageFee2);
            txtSeptageFee = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(septageCaption, txtSeptageFee));

            lblDiscount = CreateCaption("(Discount) :", medium);
            txtDiscount = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblDiscount, txtDiscount));

            lblArrears = CreateCaption("Prev. Balance/Arrears :", medium);
            txtArrears = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblArrears, txtArrears));

            lblBeforeDue = CreateCaption("Total Amount Until Due Date :", medium);
            txtBeforeDue = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblBeforeDue, txtBeforeDue));

            lblAfterDue = CreateCaption("Total Amount After Due Date :", medium);
            txtAfterDue = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblAfterDue, txtAfterDue));

            lblDueDate = CreateCaption("DUE DATE :", medium);
            txtDueDate = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblDueDate, txtDueDate));

            lblDisconnectionDate = CreateCaption("DISCONNECTION DATE :", medium);
            txtDisconnectionDate = CreateValue(medium, true);
            main_layout.Children.Add(CreateRow(lblDisconnectionDate, txtDisconnectionDate));

            Content = new ScrollView { Content = main_layout };
        }

        private static Label CreateCaption(string text, double fontSize)
        {
            return new Label
            {
                Text = text,
                FontSize = fontSize,
                HorizontalOptions = LayoutOptions.Start
            };
        }

        /// <summary>
        /// Only the account and meter numbers pass false and keep the default text alignment.
        /// </summary>
        private static Label CreateValue(double fontSize, bool alignTextEnd)
        {
            var label = new Label
            {
                FontSize = fontSize,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End
            };
            if (alignTextEnd)
            {
                label.HorizontalTextAlignment = TextAlignment.End;
            }
            return label;
        }

        /// <summary>
        /// The Auto column sizes to the caption and the Star column takes the remaining width.
        /// Wrapping the value in an EndAndExpand stack pushes it to the right edge.
        /// </summary>
        private static Grid CreateRow(View caption, Label value)
        {
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            Grid.SetColumn(caption, 0);
            grid.Children.Add(caption);

            var valueLayout = new StackLayout { HorizontalOptions = LayoutOptions.EndAndExpand };
            Grid.SetColumn(valueLayout, 1);
            valueLayout.Children.Add(value);
            grid.Children.Add(valueLayout);

            return grid;
        }
    }
}
