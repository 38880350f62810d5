/*
 * Tests ConsumerRepository and AppVerRepo against a server loaded with Data. xUnit makes a new
 * instance for each test, so each test gets its own server, stopped in Dispose. The record keyed
 * "pushed" shares an account number with the record keyed 200-0001 but has a different meter, so
 * tests can tell lookup by key apart from lookup by field value.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace TelsaRia.Tests
{
    public class RepositoryTests : IDisposable
    {
        const string Data = @"{ ""AppVer"": { ""VerName"": ""1.0.0"" }, ""ConsumerModel"": {
            ""200-0002"": { ""account_no"": ""200-0002"", ""meter_no"": ""22"" },
            ""200-0001"": { ""account_no"": ""200-0001"", ""meter_no"": ""11"", ""consumer_name"": ""ONE"", ""address"": ""1 First St."" },
            ""pushed"": { ""account_no"": ""200-0001"", ""meter_no"": ""12"" } } }";

        readonly IDisposable server = TestServer.Start(Data);

        public void Dispose() => server.Dispose();

        [Fact]
        public async Task GetAccountFindsTheRecordKeyedByTheAccountNo()
        {
            // The meter argument "any" does not stop the match, and the returned Id is the
            // record's key.
            var found = await new ConsumerRepository().GetAccount("200-0001", "any");

            Assert.Equal(("200-0001", "11", "ONE", "1 First St."), (found.Id, found.meter_no, found.consumer_name, found.address));
            // An account number with no matching key gives null.
            Assert.Null(await new ConsumerRepository().GetAccount("200-0009", "11"));
        }

        [Fact]
        public async Task GetAllGivesEveryRecordByAccountNo()
        {
            var all = await new ConsumerRepository().GetAll();

            // All three records come back sorted by account number, including the one keyed
            // "pushed", even though 200-0002 comes first in Data.
            Assert.Equal(new[] { "200-0001", "200-0001", "200-0002" }, all.Select(c => c.account_no));
        }

        [Fact]
        public async Task GetSomeAccountsKeepsTheExactPair()
        {
            // Only the record with both account 200-0001 and meter 12 matches; the 200-0001 record
            // with meter 11 is left out.
            var some = await new ConsumerRepository().GetSomeAccounts("200-0001", "12");

            Assert.Equal("pushed", Assert.Single(some).Id);
        }

        [Fact]
        public async Task SaveStoresUnderANewKey()
        {
            var repository = new ConsumerRepository();

            Assert.True(await repository.Save(new ConsumerModel { account_no = "200-0003", meter_no = "33" }));

            var saved = Assert.Single(await repository.GetAll(), c => c.account_no == "200-0003");
            // The saved record gets a new key, not its account number.
            Assert.NotEqual("200-0003", saved.Id);
        }

        [Fact]
        public async Task GetSomeReadsTheNodeOfItsFirstValue()
        {
            using (TestServer.Start(@"{ ""ConsumerModel"": { ""batch"": {
                ""a"": { ""account_no"": ""200-0001"" }, ""b"": { ""account_no"": ""200-0002"" }, ""c"": { ""account_no"": ""200-0003"" } } } }"))
            {
                // The first value names the node, here "batch", and the rest are account numbers
                // to pick from it. The result comes back by key, a then c, whatever order the
                // numbers are given in.
                var some = await new ConsumerRepository().GetSome(new[] { "batch", "200-0003", "200-0001" });

                Assert.Equal(new[] { "a", "c" }, some.Select(c => c.Id));
                // With no values there is no node to read, so the result is null.
                Assert.Null(await new ConsumerRepository().GetSome(new string[0]));
            }
        }

        [Fact]
        public async Task GetAppVerTellsWhetherTheServerAnswers()
        {
            Assert.True(await new AppVerRepo().GetAppVer());

            // The port from FreePort has already been released, so nothing answers there and the
            // check returns false.
            Environment.SetEnvironmentVariable("TELSARIA_DB_URL", "http://127.0.0.1:" + TestServer.FreePort() + "/");
            Assert.False(await new AppVerRepo().GetAppVer());
        }
    }
}
