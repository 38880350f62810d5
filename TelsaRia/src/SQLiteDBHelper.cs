/*
 * Stores account records in a local SQLite file with two tables, Account and AccountOutdated, in
 * the user's documents folder. createDataBase is meant to run before the other methods so the
 * tables exist. Each method opens its own connection to the same file, does one insert, query,
 * update or delete, and disposes the connection, so no connection or transaction is shared between
 * calls. Failures are signalled by return value: false for bool methods and null for list methods,
 * but only for SQLiteException; other exceptions reach the caller.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace TelsaRia
{
    public class SQLiteDBHelper
    {
        /// <summary>
        /// Combined with dbName, this gives the single file path that every method opens.
        /// </summary>
        string folder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
        string dbName = "Accounts1.db";

        /// <summary>
        /// Returns true once both tables are ensured; sqlite-net's CreateTable creates a table only
        /// when it is absent, so repeated calls keep existing rows.
        /// </summary>
        public bool createDataBase()
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    connection.CreateTable<Account>();
                    connection.CreateTable<AccountOutdated>();

                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Inserts one row through sqlite-net's Insert, mapped from the object's properties; true
        /// means no SQLiteException was raised.
        /// </summary>
        public bool InsertIntoOutdatedAccounts(AccountOutdated accountOutdated)
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    connection.Insert(accountOutdated);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }

        }
        public bool InsertIntoTableAccount(Account account)
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    connection.Insert(account);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns every Account row sorted by AccountNo, an empty list when the table has no rows,
        /// and null only on SQLiteException, so callers must tell null from empty.
        /// </summary>
        public List<Account> selectTableAccount()
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {

                    return connection.Table<Account>().OrderBy(a => a.AccountNo).ToList();
                }
            }

            
            catch (SQLiteException ex)
            {
               return null;
            }
        }
        /// <summary>
        /// Same pattern as selectTableAccount, but reads the AccountOutdated table.
        /// </summary>
        public List<AccountOutdated> selectAccountsOutdated()
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {

                    return connection.Table<AccountOutdated>().OrderBy(a => a.AccountNo).ToList();
                }
            }


            catch (SQLiteException ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Runs the same query as selectTableAccount and returns the same ordered Account rows.
        /// </summary>
        public List<Account> selectTableAccountUpdated()
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {

                    return connection.Table<Account>().OrderBy(a => a.AccountNo).ToList();
                }
            }

            catch (SQLiteException ex)
            {
                return null;
            }
        }
        public bool UpdateTimestampofOutdatedAccount(AccountOutdated account)
        {
            try
            {

                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    // The UPDATE runs through Query and its result is discarded; every
                    // AccountOutdated row with this AccountNo gets the new timestamp, and true is
                    // returned even when no row matched.
                    connection.Query<Account>("UPDATE AccountOutdated Set updated_timestamp=? WHERE AccountNo=?",
                                                        account.updated_timestamp,
                                                        account.AccountNo);
                  
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
            
        }
        /// <summary>
        /// Rows are matched by AccountNo, not Id, so every Account row sharing that number is
        /// overwritten with this object's values.
        /// </summary>
        public bool UpdateTableAccount(Account account)
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    // The 19 SET placeholders and the WHERE placeholder are bound by position, so
                    // the 20 arguments below must stay in this order; the final AccountNo fills
                    // the WHERE clause, and adding a column means adding its argument at the
                    // matching position.
                    connection.Query<Account>("UPDATE Account Set AccountNo=?, MeterNo=?, AccountName=?, Address=?, consumption_period=?, prev_reading=?, pres_reading=?, consumption=?, bill_amount=?, penalty_amount=?, septage_fee=?, arrears=?, discount=?, updated_by=?," +
                        " last_update=?, due_date=?, disconnection_date=?, remarks=?, updated_timestamp=? WHERE AccountNo=?",
                                                    account.AccountNo,
                                                    account.MeterNo,
                                                    account.AccountName,
                                                    account.address,
                                                    account.consumption_period,
                                                    account.prev_reading,
                                                    account.pres_reading,
                                                    account.consumption,
                                                    account.bill_amount,
                                                    account.penalty_amount,
                                                    account.septage_fee,
                                                    account.arrears,
                                                    account.discount,
                                                    account.updated_by,
                                                    account.last_update,
                                                    account.due_date,
                                                    account.disconnection_date,
                                                    account.remarks,
                                                    account.updated_timestamp,
                                                    account.AccountNo);
                        
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// sqlite-net's Delete removes the row whose primary key equals this object's key, whatever
        /// its other fields hold.
        /// </summary>
        public bool DeleteTableAccount(Account account)
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    connection.Delete(account);
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes every Account row with this number; returns true even when nothing matched, and
        /// false only on SQLiteException.
        /// </summary>
        public bool DeleteRecord(string AccountNo)
        {
            bool returnValue = true;
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dbName)))
                {
                    connection.Query<Account>("DELETE FROM Account WHERE AccountNo=?", AccountNo);
                }
            }
            catch (SQLiteException)
            {
                returnValue = false;
            }
            return returnValue;
        }
        /// <summary>
        /// Same as DeleteRecord, but clears matching rows from AccountOutdated.
        /// </summary>
        public bool DeleteOutdatedAccount(string AccountNo)
        {
            bool returnValue = true;
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dbName)))
                {
                    connection.Query<Account>("DELETE FROM AccountOutdated WHERE AccountNo=?", AccountNo);
                }
            }
            catch (SQLiteException)
            {
                returnValue = false;
            }
            return returnValue;
        }
        /// <summary>
        /// Contains no await, so the delete finishes before the returned task does; a row is
        /// removed only when both AccountNo and MeterNo match.
        /// </summary>
        public async Task<bool> DeleteRecordAsync(string AccountNo, string MeterNo)
        {
            bool returnValue = true;
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), dbName)))
                {
                    connection.Query<Account>("DELETE FROM Account WHERE AccountNo=? AND MeterNo=?", AccountNo, MeterNo);
                }
            }
            catch (SQLiteException )
            {
                returnValue = false;
            }
            return returnValue;
        }
        /// <summary>
        /// True when at least one Account row matches both AccountNo and MeterNo; false when none
        /// matches or the query throws SQLiteException. For example, a matching AccountNo with a
        /// different MeterNo gives false.
        /// </summary>
        public bool GetLocalAccount(string AccountNo, string MeterNo)
        {
            bool returnValue = true;
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    var account = connection.Query<Account>("SELECT * FROM Account WHERE AccountNo=? AND MeterNo=?", AccountNo, MeterNo);
                    if (account.Count > 0) returnValue = true;
                    else returnValue = false;
                    
                }
            }
            catch (SQLiteException)
            {
                returnValue = false;
            }
            return returnValue;
        }
        /// <summary>
        /// The rows found by Id are not used: the result is true whenever the query runs, even with
        /// zero matches, and false only on SQLiteException.
        /// </summary>
        public bool SelectQueryTableAccount(Account account)
        {
            try
            {
                using (var connection = new SQLiteConnection(System.IO.Path.Combine(folder, dbName)))
                {
                    var accounts = connection.Query<Account>("SELECT * FROM Account WHERE Id=?", account.Id);
                    
                    return true;
                }
            }
            catch (SQLiteException ex)
            {
                return false;
            }
        }
    }
}
