/*
 * Tests of the My Accounts screens, run on a Phone from PhoneTest. Each test first seeds linked
 * accounts in the local database through Linked, then runs text commands with OnPhone and asserts
 * on the rendered screen text and the current alert. Each test instance starts a server with the
 * sample data, and one test starts a second server with its own data inside a using block. A row
 * seeded without a timestamp counts as stale and is reloaded from the server when the list
 * appears.
 */
using System;
using System.Linq;
using TelsaRia.Views;
using Xunit;

namespace TelsaRia.Tests
{
    public class MyAccountsTests : PhoneTest
    {
        [Fact]
        public void ListRefreshesStaleAccountsAndShowsSavedRowsOffline()
        {
            Linked("101-0001", "20190001");
            // Stamped five minutes ago, so this row counts as fresh and, unlike 101-0001, is not
            // reloaded when the list appears.
            Linked("101-0002", "20190002", DateTime.Now.AddMinutes(-5).ToString());
            OnPhone(async phone =>
            {
                Assert.Contains("- Account No. 101-0001 Meter No. 20190001 Acct. Name DELA CRUZ, JUAN Address 12 Mabini St., Poblacion Unpaid Amt. 520.00 Status ACTIVE", phone.Screen());
                // The fresh 101-0002 row is not reloaded from the server, so this name is expected
                // to be absent from the list.
                Assert.DoesNotContain("SANTOS", phone.Screen());

                // After going offline, a refresh still lists the saved rows from the local
                // database, but it disables linking and shows the connection message.
                await phone.Do("offline");
                string offline = await phone.Do("refresh");

                Assert.Contains("[+ Link Account] (disabled)", offline);
                Assert.Contains("No Internet Connection.", offline);
                Assert.Contains("- Account No. 101-0001", offline);

                await phone.Do("online");
                // Putting the newline right after the button label checks that the "(disabled)"
                // suffix is gone once back online.
                Assert.Contains("[+ Link Account]" + Environment.NewLine, await phone.Do("refresh"));
            });
        }

        [Fact]
        public void AnAccountTheServerLacksIsSetAsideUntilItIsBack()
        {
            // Meter "90" for an account the sample server does not have; on appearing, the row is
            // moved out of the list into the outdated table.
            Linked("109-0009", "90");
            // Held so the test can read and backdate the outdated table directly, outside the app.
            var dbHelper = new SQLiteDBHelper();
            OnPhone(async phone =>
            {
                Assert.DoesNotContain("109-0009", phone.Screen());
                Assert.Equal("90", Assert.Single(dbHelper.selectAccountsOutdated()).MeterNo);

                // Starting this server repoints the app at data that does contain the account; the
                // using block stops it at the end.
                using (TestServer.Start(@"{ ""ConsumerModel"": { ""109-0009"": { ""account_no"": ""109-0009"", ""meter_no"": ""90"",
                    ""bill_amount"": ""1"", ""septage_fee"": ""0"", ""arrears"": ""0"", ""discount"": ""0"", ""due_date"": ""NULL"" } } }"))
                {
                    // Although the server now has the account, a refresh does not bring it back
                    // yet, because its outdated timestamp is still recent.
                    Assert.DoesNotContain("109-0009", await phone.Do("refresh"));
                    // Backdating the outdated row by an hour makes it due for a recheck on the
                    // next refresh.
                    dbHelper.UpdateTimestampofOutdatedAccount(new AccountOutdated { AccountNo = "109-0009", updated_timestamp = DateTime.Now.AddHours(-1).ToString() });

                    Assert.Contains("- Account No. 109-0009 Meter No. 90", await phone.Do("refresh"));
                    // Once the account is found again, its row leaves the outdated table.
                    Assert.Empty(dbHelper.selectAccountsOutdated());
                }
            });
        }

        [Fact]
        public void LinkAnAccount() => OnPhone(async phone =>
        {
            await phone.Do("tap + Link Account");
            // Typing the seven digits 1010005 is shown as 101-0005, with the hyphen inserted after
            // the third digit.
            Assert.Contains("txtAccountNo: 101-0005", await phone.Do("type txtAccountNo 1010005"));
            await phone.Do("type txtMeterNo 20190005");

            await phone.Do("tap Save");
            Assert.Equal("Account has been successfully linked.", phone.Alert.Message);

            string screen = await phone.Do("Ok");
            Assert.StartsWith("== My Accounts ==", screen);
            // The account name is filled from the server record, not from the form.
            Assert.Contains("- Account No. 101-0005 Meter No. 20190005 Acct. Name MENDOZA, JOSE", screen);
        });

        [Fact]
        public void LinkingChecksInOrder()
        {
            // Pre-linked with a current timestamp so the duplicate check below has a row to match
            // against.
            Linked("101-0002", "20190002", DateTime.Now.ToString());
            OnPhone(async phone =>
            {
                await phone.Do("tap + Link Account");
                // Each step changes one thing and saves, so the expected alerts show the order of
                // the checks: connection, empty account no, empty meter no, already linked,
                // unknown account, wrong meter. Field values carry over between steps, so 1010001
                // is tried with meter 20190002.
                string screen = await SaveAlerts(phone,
                    ("offline", "Unable to connect to internet."),
                    ("online", "Please enter account no."),
                    ("type txtAccountNo 1010002", "Please enter meter no."),
                    ("type txtMeterNo 20190002", "This account was already in the list."),
                    ("type txtAccountNo 1090009", "Unable to find an account that matches the given credentials."),
                    ("type txtAccountNo 1010001", "Incorrect meter number."));

                // None of these saves succeed, so the link page stays open.
                Assert.StartsWith("== Link New Account ==", screen);
            });
        }

        [Fact]
        public void AccountDetailsShowTheBill()
        {
            Linked("101-0003", "20190003");
            Linked("101-0004", "20190004");
            Linked("101-0005", "20190005");
            OnPhone(async phone =>
            {
                string changeMeter = await phone.Do("tap 101-0005");
                Assert.Contains("Account Name : MENDOZA, JOSE", changeMeter);
                Assert.Contains("Change Meter Consumption : 18", changeMeter);
                // The after-due total is 54.00 more than the until-due total (624.00 − 570.00).
                Assert.Contains("Total Amount Until Due Date : 570.00" + Environment.NewLine + "Total Amount After Due Date : 624.00", changeMeter);
                Assert.StartsWith("== My Accounts ==", await phone.Do("back"));

                string arrearsOnly = await phone.Do("tap 101-0004");
                Assert.Contains("Prev. Balance/Arrears : 1250.00", arrearsOnly);
                // An account with only arrears shows no Billing Period section.
                Assert.DoesNotContain("Billing Period", arrearsOnly);
                await phone.Do("back");

                string paid = await phone.Do("tap 101-0003");
                Assert.Contains("*** No Outstanding Balance ***", paid);
                Assert.DoesNotContain("Arrears", paid);
                // The list itself never shows detail-only lines such as Change Meter.
                Assert.DoesNotContain("Change Meter", await phone.Do("back"));
            });
        }

        [Fact]
        public void SwipeDeleteRemovesTheLinkOnYes()
        {
            Linked("101-0001", "20190001");
            OnPhone(async phone =>
            {
                await phone.Do("swipe 101-0001");
                // The confirm message joins the account number and the account name with " - ".
                Assert.Equal("Delete 101-0001 - DELA CRUZ, JUAN", phone.Alert.Message);
                Assert.Contains("- Account No. 101-0001", await phone.Do("No"));

                await phone.Do("swipe 101-0001");
                Assert.DoesNotContain("101-0001", await phone.Do("Yes"));
            });
        }

        [Fact]
        public void RemoveAccountPageRemovesTheLinkOnYes()
        {
            Linked("101-0001", "20190001", DateTime.Now.ToString());
            // Single, because exactly one account was linked just above.
            var account = new SQLiteDBHelper().selectTableAccount().Single();
            OnPhone(async phone =>
            {
                var navigation = phone.Activity.Application.MainPage.Navigation;
                // The page is pushed as a modal directly, with the row read from the database.
                await navigation.PushModalAsync(new RemoveAccountPage(account));
                // No only closes the modal and leaves the link in place.
                Assert.StartsWith("== My Accounts ==", await phone.Do("tap No"));

                await navigation.PushModalAsync(new RemoveAccountPage(account));
                await phone.Do("tap Yes");
                // Yes on the page asks once more through a Delete Link alert before anything is
                // removed.
                Assert.Equal("Delete Link", phone.Alert.Title);
                await phone.Do("Yes");
                Assert.Equal("Account Removed", phone.Alert.Title);

                Assert.StartsWith("== My Accounts ==", await phone.Do("Ok"));
                // After the Account Removed alert, the account table is empty.
                Assert.Empty(new SQLiteDBHelper().selectTableAccount());
            });
        }
    }
}
