/*
 * Shape of one consumer record as stored in the database, with snake_case names that Json.NET uses
 * as the JSON keys by default. Every value, numeric or date, is a string; Id is filled from the
 * database key when records are read.
 */
namespace TelsaRia
{
    public class ConsumerModel
    {
        public string Id { get; set; }
        public string account_no { get; set; }
        public string meter_no { get; set; }
        public string consumer_name { get; set; }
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
    }
}
