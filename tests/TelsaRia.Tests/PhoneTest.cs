using System;
using System.IO;
using System.Threading.Tasks;
using Device;
using Nito.AsyncEx;
using Xamarin.Essentials;
using Xunit;

namespace TelsaRia.Tests
{
    /// <summary>
    /// Each test gets the sample database and a folder of its own, so Accounts1.db starts empty,
    /// and drives the app on the stand-in phone, as the device launches it.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        readonly IDisposable server = TestServer.Start();

        protected PhoneTest()
        {
            string folder = Directory.CreateTempSubdirectory("telsaria").FullName;
            Environment.SetEnvironmentVariable("HOME", folder);
            Directory.SetCurrentDirectory(folder);
            Connectivity.NetworkAccess = NetworkAccess.Internet;
        }

        public void Dispose() => server.Dispose();

        /// <summary>
        /// A linked account as the app stores it; with no timestamp it is stale, so the app
        /// refreshes it from the server when My Accounts appears.
        /// </summary>
        protected static void Linked(string accountNo, string meterNo, string timestamp = null)
        {
            var dbHelper = new SQLiteDBHelper();
            dbHelper.createDataBase();
            dbHelper.InsertIntoTableAccount(new Account { AccountNo = accountNo, MeterNo = meterNo, due_date = "NULL", updated_timestamp = timestamp });
        }

        /// <summary>
        /// For each step: runs its command, taps Save, expects an alert with its message and
        /// answers it. Gives the screen after the last answer.
        /// </summary>
        protected static async Task<string> SaveAlerts(Phone phone, params (string Command, string Message)[] steps)
        {
            string screen = null;
            foreach (var (command, message) in steps)
            {
                await phone.Do(command);
                await phone.Do("tap Save");
                Assert.Equal(message, phone.Alert?.Message);
                screen = await phone.Do("Ok");
            }
            return screen;
        }

        protected static void OnPhone(Func<Phone, Task> steps)
        {
            AsyncContext.Run(async () =>
            {
                var phone = new Phone();
                await phone.Settle();
                await steps(phone);
            });
        }
    }
}
