using System;
using System.IO;
using System.Threading.Tasks;
using Device;
using Nito.AsyncEx;
using Xamarin.Essentials;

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
