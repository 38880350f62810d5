/*
 * Tests of menu navigation, the exit prompt, the About and Home pages, and the consumer list,
 * entry and detail pages. Most tests drive an in-process Phone through OnPhone. The exit test
 * instead runs Device.dll as its own dotnet process and feeds it commands on standard input, since
 * ending the app ends that process.
 */
using System;
using System.Diagnostics;
using System.IO;
using TelsaRia.Views;
using TelsaRia.Views.Consumer;
using Xunit;

namespace TelsaRia.Tests
{
    public class PagesTests : PhoneTest
    {
        [Fact]
        public void MenuOpensEachPageAsTheDetail() => OnPhone(async phone =>
        {
            // Each pair is a menu entry and a text its page must show. Contact Us appears twice,
            // so opening the page that is already shown is covered too.
            foreach (var (entry, content) in new[]
            {
                ("Payment Options", "BRILETEC Main Office"),
                ("Water Saving Tips", "ANG TUBIG AY MAHALAGA."),
                ("Contact Us", "Hotline: (000) 555-0100"),
                ("Contact Us", "Hotline: (000) 555-0100"),
                ("My Accounts", "[+ Link Account]")
            })
            {
                await phone.Do("menu");
                string screen = await phone.Do("tap " + entry);
                // Each page's screen starts with its entry name as a header.
                Assert.StartsWith("== " + entry + " ==", screen);
                Assert.Contains(content, screen);
            }
        });

        [Fact]
        public void BackOnTheMainPageConfirmsExit() => OnPhone(async phone =>
        {
            await phone.Do("back");
            // Title and message are compared together as one tuple.
            Assert.Equal(("Confirm Exit", "Do you really want to exit this app?"), (phone.Alert.Title, phone.Alert.Message));
            Assert.StartsWith("== My Accounts ==", await phone.Do("No"));
        });

        [Fact]
        public void YesInConfirmExitEndsTheApp()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Device.dll"));
            // The app runs as a child process, because Yes is expected to end the whole process.
            using var device = Process.Start(start);
            device.StandardInput.WriteLine("back");
            device.StandardInput.WriteLine("Yes");
            // Waits up to 30 seconds; a process still running is killed so the test leaves nothing
            // behind, then the test fails.
            bool ended = device.WaitForExit(30000);
            if (!ended)
                device.Kill();
            Assert.True(ended, "the app still runs after Yes");
        }

        [Fact]
        public void AboutAndHomePagesShowTheirText() => OnPhone(async phone =>
        {
            var navigation = phone.Activity.Application.MainPage.Navigation;
            // Neither page is in the menu, so each is pushed as a modal.
            await navigation.PushModalAsync(new AboutPage());
            Assert.Contains("BRILETEC Mobile allows consumers", phone.Screen());

            await phone.Do("back");
            await navigation.PushModalAsync(new HomePage());
            Assert.Contains("Welcome to Homepage!", phone.Screen());
        });

        [Fact]
        public void ConsumerPagesListSaveAndShowRecords() => OnPhone(async phone =>
        {
            await phone.Activity.Application.MainPage.Navigation.PushModalAsync(new ConsumerListPage());
            // Settle lets the list finish loading from the server before the screen is read.
            await phone.Settle();
            // \s+ lets the entries sit on separate lines but still requires this order.
            Assert.Matches(@"- 101-0001 20190001\s+- 101-0002 20190002\s+- 101-0003", phone.Screen());

            await phone.Do("tap Add");
            string entry = await SaveAlerts(phone,
                ("type txtMeterNo", "Please enter account no."),
                ("type txtAccountNo 300-0001", "Please enter meter no."),
                ("type txtMeterNo 77", "Consumer has been saved."));
            // After the successful save, the account field is back to its placeholder, so the form
            // is cleared.
            Assert.Contains("txtAccountNo: (Enter your account no.)", entry);
            Assert.Contains("- 300-0001 77", await phone.Do("back"));

            // The consumer detail page shows the same name and totals for 101-0005 as the My
            // Accounts detail page.
            string details = await phone.Do("tap 101-0005");
            Assert.Contains("Account Name : MENDOZA, JOSE", details);
            Assert.Contains("Total Amount Until Due Date : 570.00", details);
            Assert.Contains("Total Amount After Due Date : 624.00", details);
        });
    }
}
