/*
 * Local billing records for consumer accounts, stored with sqlite-net and keyed by account number.
 * Amounts and dates are kept as strings and converted only when the computed properties are read:
 * UnpaidAmount totals the charges and adds the penalty once the due date has passed, and IsUpdated
 * tells whether the record was refreshed within the last hour. AccountOutdated repeats Account
 * member for member as a separate type, so it gets its own table with the same computations.
 */
using System;

namespace TelsaRia
{
    public class Account
    {
        public string Id { get; set; }
        /// <summary>
        /// AccountNo, not Id, is the primary key, so the table holds at most one row per account
        /// number.
        /// </summary>
        [SQLite.PrimaryKey]
        public string AccountNo { get; set; }
        public string MeterNo { get; set; }
        public string AccountName { get; set; }
        public string address { get; set; }
        public string consumption_period { get; set; }
        public string prev_reading { get; set; }
        public string pres_reading { get; set; }
        public string consumption { get; set; }
        public string bill_amount { get; set; }
        public string penalty_amount { get; set; }
        public string septage_fee { get; set; }
        public string arrears { get; set; }
        public string discount { get; set; }
        public string updated_by { get; set; }
        public string last_update { get; set; }
        public string due_date { get; set; }
        public string disconnection_date { get; set; }
        public string remarks { get; set; }
        public string updated_timestamp { get; set; }

        public string UnpaidAmount
        {
            get
            {
                double ttlUnpaid = 0;
                // A null field converts to 0, but an empty or non-numeric string throws
                // FormatException. Example: bill 500, septage 20, arrears 100 and discount 20 give
                // 600.
                ttlUnpaid = Convert.ToDouble(bill_amount) + Convert.ToDouble(septage_fee) + Convert.ToDouble(arrears) - Convert.ToDouble(discount);
                // The literal text "NULL" marks a missing due date and skips the penalty; an
                // actual null would reach DateTime.Parse and throw.
                if(due_date != "NULL")
                {
                    // Formatting and then parsing today drops the time of day. For a due date
                    // without a time, no penalty applies on the due day itself, and from the next
                    // day on the penalty is added, e.g. 600 plus 50 becomes 650.
                    if (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) > DateTime.Parse(due_date))
                    {
                        ttlUnpaid += Convert.ToDouble(penalty_amount);
                    }
                }
                // N2 gives two decimals with the current culture's group separators, e.g. 650
                // becomes 650.00 and 1234.5 becomes 1,234.50 under en-US.
                return String.Format("{0:N2}", ttlUnpaid);
            }
        }
        public bool IsUpdated
        {
            get
            {
                bool isUpdated = true;
                if (string.IsNullOrEmpty(updated_timestamp))
                {
                    isUpdated = false;
                }
                else
                {
                    var tm = DateTime.Parse(updated_timestamp);
                    var diff = DateTime.Now.Subtract(tm);
                    // The cast truncates, so 59 minutes counts as updated and 60 minutes does not.
                    // A timestamp in the future gives a negative span and also counts as updated.
                    if ((int)diff.TotalHours >= 1)
                    {
                        isUpdated = false;
                    }
                    else
                        isUpdated = true;
                }
                return isUpdated;
            }
        }
    }

    public class AccountOutdated
    {
        public string Id { get; set; }
        [SQLite.PrimaryKey]
        public string AccountNo { get; set; }
        public string MeterNo { get; set; }
        public string AccountName { get; set; }
        public string address { get; set; }
        public string consumption_period { get; set; }
        public string prev_reading { get; set; }
        public string pres_reading { get; set; }
        public string consumption { get; set; }
        public string bill_amount { get; set; }
        public string penalty_amount { get; set; }
        public string septage_fee { get; set; }
        public string arrears { get; set; }
        public string discount { get; set; }
        public string updated_by { get; set; }
        public string last_update { get; set; }
        public string due_date { get; set; }
        public string disconnection_date { get; set; }
        public string remarks { get; set; }
        public string updated_timestamp { get; set; }

        public string UnpaidAmount
        {
            get
            {
                double ttlUnpaid = 0;
                ttlUnpaid = Convert.ToDouble(bill_amount) + Convert.ToDouble(septage_fee) + Convert.ToDouble(arrears) - Convert.ToDouble(discount);
                if(due_date != "NULL")
                {
                    if (DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) > DateTime.Parse(due_date))
                    {
                        ttlUnpaid += Convert.ToDouble(penalty_amount);
                    }
                }
                return String.Format("{0:N2}", ttlUnpaid);
            }
        }
        public bool IsUpdated
        {
            get
            {
                bool isUpdated = true;
                if (string.IsNullOrEmpty(updated_timestamp))
                {
                    isUpdated = false;
                }
                else
                {
                    var tm = DateTime.Parse(updated_timestamp);
                    var diff = DateTime.Now.Subtract(tm);
                    if ((int)diff.TotalHours >= 1)
                    {
                        isUpdated = false;
                    }
                    else
                        isUpdated = true;
                }
                return isUpdated;
            }
        }
    }
}
