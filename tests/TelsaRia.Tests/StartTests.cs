/*
 * Checks that the app opens on My Accounts, and that its menu lists the four pages in order and
 * shows the version line.
 */
using Xunit;

namespace TelsaRia.Tests
{
    public class StartTests : PhoneTest
    {
        [Fact]
        public void StartShowsMyAccountsAndTheMenu() => OnPhone(async phone =>
        {
            Assert.StartsWith("== My Accounts ==", phone.Screen());

            string menu = await phone.Do("menu");

            Assert.Matches(@"- My Accounts\s+- Payment Options\s+- Water Saving Tips\s+- Contact Us", menu);
            Assert.Contains("BRILETEC Mobile Version 1.0.0", menu);
        });
    }
}
