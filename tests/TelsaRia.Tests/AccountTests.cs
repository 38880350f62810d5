/*
 * Checks values that Account derives: UnpaidAmount adds the penalty only once the due date has
 * passed, and IsUpdated holds only for a timestamp less than an hour old.
 */
using System;
using TelsaRia;
using Xunit;

namespace TelsaRia.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// 500 + 20 + 100 - 10 gives 610. A due date of yesterday adds the 50 penalty, giving 660,
        /// but a due date of today or "NULL" does not.
        /// </summary>
        [Theory]
        [InlineData(-1, "660.00")]
        [InlineData(0, "610.00")]
        [InlineData(null, "610.00")]
        public void UnpaidAmountAddsThePenaltyOnlyAfterTheDueDate(int? dueInDays, string expected)
        {
            var account = new Account
            {
                bill_amount = "500", septage_fee = "20", arrears = "100", discount = "10", penalty_amount = "50",
                due_date = dueInDays == null ? "NULL" : DateTime.Now.AddDays(dueInDays.Value).ToString("yyyy-MM-dd")
            };

            Assert.Equal(expected, account.UnpaidAmount);
        }

        [Fact]
        public void IsUpdatedOnlyUnderAnHour()
        {
            Assert.True(new Account { updated_timestamp = DateTime.Now.AddMinutes(-59).ToString() }.IsUpdated);
            Assert.False(new Account { updated_timestamp = DateTime.Now.AddMinutes(-60).ToString() }.IsUpdated);
            Assert.False(new Account { updated_timestamp = "" }.IsUpdated);
        }
    }
}
