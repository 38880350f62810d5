/*
 * Reads and writes consumer billing records in a Firebase Realtime Database under the
 * ConsumerModel node. Each instance holds one FirebaseClient, built from DatabaseUrl when the
 * repository is created. Save posts a record. The four readers each turn the returned snapshots
 * into fresh ConsumerModel objects whose Id is the database key, and they differ in what they
 * download and how they filter it. The readers turn any failure into null, while Save lets
 * exceptions reach the caller.
 */
using Firebase.Database;
using Firebase.Database.Query;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelsaRia
{
    public class ConsumerRepository
    {
        /// <summary>
        /// The database address: TELSARIA_DB_URL when it is set, else the cloud database.
        /// </summary>
        public static string DatabaseUrl => Environment.GetEnvironmentVariable("TELSARIA_DB_URL") ?? "https://billinquiry-db.example/";

        /// <summary>
        /// The URL is read when the instance is built, so a later change to TELSARIA_DB_URL reaches
        /// only new repositories.
        /// </summary>
        readonly FirebaseClient firebaseClient = new FirebaseClient(DatabaseUrl);
        
        public async Task<bool> Save(ConsumerModel consumer)
        {
            // PostAsync stores the serialized record under a new key generated by Firebase, and a
            // non-empty key is taken as success. Network or server errors are not caught here.
            var addedConsumer = await firebaseClient
                      .Child("ConsumerModel")
                      .PostAsync(JsonConvert.SerializeObject(consumer)).ConfigureAwait(false);
            if (!string.IsNullOrEmpty(addedConsumer.Key))
                return true;
            return false;
        }

        /// <summary>
        /// Downloads the whole node.
        /// </summary>
        public async Task<List<ConsumerModel>> GetAll()
        {
            // Every child is fetched and copied field by field; updated_by and last_update are not
            // copied and stay null. Results are sorted by account_no as strings, so "10" comes
            // before "9". Failure returns null, not an empty list, so callers must check for null.
            try
            {
                return (await firebaseClient
                  .Child("ConsumerModel")
                  .OnceAsync<ConsumerModel>().ConfigureAwait(false))
                  .Select(item => new ConsumerModel
                  {
                      account_no = item.Object.account_no,
                      meter_no = item.Object.meter_no,
                      consumer_name = item.Object.consumer_name,
                      address = item.Object.address,
                      remarks = item.Object.remarks,
                      consumption_period = item.Object.consumption_period,
                      prev_reading = item.Object.prev_reading,
                      pres_reading = item.Object.pres_reading,
                      consumption = item.Object.consumption,
                      bill_amount = item.Object.bill_amount,
                      penalty_amount = item.Object.penalty_amount,
                      septage_fee = item.Object.septage_fee,
                      arrears = item.Object.arrears,
                      discount = item.Object.discount,
                      due_date = item.Object.due_date,
                      disconnection_date = item.Object.disconnection_date,
                      Id = item.Key,
                  }).OrderBy(a=>a.account_no).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the children of the node named by the first element of stValue. It then keeps only
        /// those whose account_no equals one of the array's elements and sorts them by account_no.
        /// An empty or null array throws inside the try and yields null.
        /// </summary>
        public async Task<List<ConsumerModel>> GetSome(string[] stValue)
        {
            try
            {
                return (await firebaseClient
                  .Child("ConsumerModel")
                  .Child(stValue[0])
                  .OnceAsync<ConsumerModel>().ConfigureAwait(false))
                  .Select(item => new ConsumerModel
                  {
                      account_no = item.Object.account_no,
                      meter_no = item.Object.meter_no,
                      consumer_name = item.Object.consumer_name,
                      address = item.Object.address,
                      remarks = item.Object.remarks,
                      consumption_period = item.Object.consumption_period,
                      prev_reading = item.Object.prev_reading,
                      pres_reading = item.Object.pres_reading,
                      consumption = item.Object.consumption,
                      bill_amount = item.Object.bill_amount,
                      penalty_amount = item.Object.penalty_amount,
                      septage_fee = item.Object.septage_fee,
                      arrears = item.Object.arrears,
                      discount = item.Object.discount,
                      due_date = item.Object.due_date,
                      disconnection_date = item.Object.disconnection_date,
                      Id = item.Key,
                  }).Where(a => stValue.Contains(a.account_no)).OrderBy(a => a.account_no).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Asks the database for the single child whose key equals account_no by bounding the key
        /// range at that value on both ends, so only that entry is transferred. It returns the
        /// first match, or null both when none exists and when the request fails.
        /// </summary>
        public async Task<ConsumerModel> GetAccount(string account_no, string meter_no)
        {
            try
            {
                // Because this filters on the key, it finds a record only if that record was
                // stored with its account number as the key; records added by Save get generated
                // keys instead.
                return (await firebaseClient
                  .Child("ConsumerModel")
                  .OrderByKey().StartAt(account_no).EndAt(account_no)
                  .OnceAsync<ConsumerModel>().ConfigureAwait(false))
                  .Select(item => new ConsumerModel
                  {
                      account_no = item.Object.account_no,
                      meter_no = item.Object.meter_no,
                      consumer_name = item.Object.consumer_name,
                      address = item.Object.address,
                      remarks = item.Object.remarks,
                      consumption_period = item.Object.consumption_period,
                      prev_reading = item.Object.prev_reading,
                      pres_reading = item.Object.pres_reading,
                      consumption = item.Object.consumption,
                      bill_amount = item.Object.bill_amount,
                      penalty_amount = item.Object.penalty_amount,
                      septage_fee = item.Object.septage_fee,
                      arrears = item.Object.arrears,
                      discount = item.Object.discount,
                      due_date = item.Object.due_date,
                      disconnection_date = item.Object.disconnection_date,
                      Id = item.Key,
                  }).FirstOrDefault();
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Downloads the whole node and keeps only exact, case-sensitive matches on both account_no
        /// and meter_no. The result keeps database order, is empty when nothing matches and is null
        /// on failure.
        /// </summary>
        public async Task<List<ConsumerModel>> GetSomeAccounts(string account_no, string meter_no)
        {
            try
            {
                return (await firebaseClient
                  .Child("ConsumerModel")
                  .OnceAsync<ConsumerModel>().ConfigureAwait(false))
                  .Select(item => new ConsumerModel
                  {
                      account_no = item.Object.account_no,
                      meter_no = item.Object.meter_no,
                      consumer_name = item.Object.consumer_name,
                      address = item.Object.address,
                      remarks = item.Object.remarks,
                      consumption_period = item.Object.consumption_period,
                      prev_reading = item.Object.prev_reading,
                      pres_reading = item.Object.pres_reading,
                      consumption = item.Object.consumption,
                      bill_amount = item.Object.bill_amount,
                      penalty_amount = item.Object.penalty_amount,
                      septage_fee = item.Object.septage_fee,
                      arrears = item.Object.arrears,
                      discount = item.Object.discount,
                      due_date = item.Object.due_date,
                      disconnection_date = item.Object.disconnection_date,
                      Id = item.Key,
                  }).Where(a=>a.account_no == account_no && a.meter_no == meter_no).ToList();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
