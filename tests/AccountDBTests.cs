/*
 * Checks AccountDB's day book against TestDatabase. xUnit builds a new instance per test, so the
 * constructor wipes and reseeds DayBookView and UserConfig each time and every test starts from
 * the same rows. Tests set the static user id first, since the day book's serial column depends on
 * that user's #CM547 setting.
 */
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class AccountDBTests : IClassFixture<TestDatabase>
    {
        /// <summary>
        /// Shared column list; the pzero test appends AcSubPzero by replacing ') VALUES'.
        /// </summary>
        private const string Columns = "INSERT INTO DayBookView (Dt, LocId, SecId, AcMastId, AcHeadId, AcSubId, AcShrinkType, VouchShrinkType, BillShrinkType, DescAcActId, Dr, Cr, VoucherId, Slno, Account, Pname, Name) VALUES ";

        public AccountDBTests()
        {
            // V1 (L1, S1, Dr 500), V2 (L1, S2, Cr 1200) and V3 (L2, S1) fall in the tested range
            // and V4 after it; config gives U1 value 1, U2 value 2, and U3 value 2 on a row with R
            // = 1.
            TestDatabase.Run("DELETE FROM DayBookView", "DELETE FROM UserConfig",
                Columns + "('2026-04-02', 'L1', 'S1', 'AC1', 'H1', 'SUB1', 0, 0, 0, '#ACACTCASH', 500, 0, 'V1', 4, 'Share', 'A', 'Ravi')",
                Columns + "('2026-04-03', 'L1', 'S2', 'AC2', 'H2', 'SUB2', 0, 0, 0, '#ACACTBANK', 0, 1200, 'V2', 5, 'Deposit', 'B', 'Rani')",
                Columns + "('2026-04-03', 'L2', 'S1', 'AC1', 'H1', 'SUB3', 0, 0, 0, '#ACACTCASH', 70, 0, 'V3', 6, 'Share', 'C', 'Gopal')",
                Columns + "('2026-05-01', 'L1', 'S1', 'AC1', 'H1', 'SUB1', 0, 0, 0, '#ACACTCASH', 90, 0, 'V4', 7, 'Share', 'D', 'Ravi')",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, ConfigKindFieldName, ConfigKindFieldValue, R, T) VALUES ('C1', '#CM547', 1, 'UserId', 'U1', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, ConfigKindFieldName, ConfigKindFieldValue, R, T) VALUES ('C2', '#CM547', 2, 'UserId', 'U2', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, ConfigKindFieldName, ConfigKindFieldValue, R, T) VALUES ('C3', '#CM547', 2, 'UserId', 'U3', 1, 0)");
        }

        [Fact]
        public void DayBookListsTheDateRangeAtALocationAndSection()
        {
            Settings.userInfo.userId = "U0";
            AccountDB account = new AccountDB();

            DataRowCollection rows = account.getDayBook("2026-04-01", "2026-04-30", "L1", "#ALL", string.Empty).Tables[0].Rows;
            Assert.Equal(new object[] { "V1", "V2" }, new object[] { rows[0]["VOUCHERID"], rows[1]["VOUCHERID"] });
            // Amounts reads DR, AJDR, CR, AJCR; the adjustment columns come back 0.
            Assert.Equal(new object[] { 500m, 0m, 0m, 0m }, Amounts(rows[0]));
            Assert.Equal(new object[] { 0m, 0m, 0m, 1200m }, Amounts(rows[1]));

            // The '#ALL' location gives V1, V2 and V3; V4 is out of range.
            Assert.Equal(3, account.getDayBook("2026-04-01", "2026-04-30", "#ALL", "#ALL", string.Empty).Tables[0].Rows.Count);
            DataRowCollection section = account.getDayBook("2026-04-01", "2026-04-30", "#ALL", "S1", string.Empty).Tables[0].Rows;
            Assert.Equal(new object[] { "V1", "V3" }, new object[] { section[0]["VOUCHERID"], section[1]["VOUCHERID"] });
        }

        [Fact]
        public void DayBookKeepsPaiseAfterAWholeNumberGroupAndBlanksAShrunkRow()
        {
            Settings.userInfo.userId = "U0";
            string withPzero = Columns.Replace(") VALUES", ", AcSubPzero) VALUES");
            // V6 is a whole 500 and V7 a fractional 250.75 on the same sub account; V8 has
            // AcShrinkType 1.
            TestDatabase.Run(withPzero + "('2026-06-02', 'L1', 'S1', 'AC1', 'H1', 'SUB1', 0, 0, 0, '#ACACTCASH', 500, 0, 'V6', 8, 'Share', 'A', 'Ravi', '3')",
                withPzero + "('2026-06-04', 'L1', 'S1', 'AC1', 'H1', 'SUB1', 0, 0, 0, '#ACACTCASH', 250.75, 0, 'V7', 9, 'Share', 'B', 'Ravi', '3')",
                withPzero + "('2026-06-05', 'L1', 'S1', 'AC3', 'H3', 'SUB4', 1, 0, 0, '#ACACTCASH', 10, 0, 'V8', 10, 'Loan', 'C', 'Gopal', '3')");

            DataRowCollection rows = new AccountDB().getDayBook("2026-06-01", "2026-06-30", "L1", "S1", string.Empty).Tables[0].Rows;

            // V7 must keep its fraction after V6's whole number, so DR must not come back typed as
            // whole numbers.
            Assert.Equal(250.75m, System.Convert.ToDecimal(rows[1]["DR"]));
            // The shrunk row keeps its ACMASTID but gets a blank AcSubPzero.
            Assert.Equal(new object[] { "3", "AC3", "" }, new object[] { rows[1]["AcSubPzero"], rows[2]["ACMASTID"], rows[2]["AcSubPzero"] });
        }

        /// <summary>
        /// Only U2 has value 2 on a live row: U0 has none, U1 has 1, and U3's row has R = 1.
        /// </summary>
        [Theory]
        [InlineData("U0", false)]
        [InlineData("U1", false)]
        [InlineData("U2", true)]
        [InlineData("U3", false)]
        public void DayBookShowsSerialNumbersOnlyWithSetting2OfItsOwnUser(string userId, bool withSlno)
        {
            Settings.userInfo.userId = userId;

            DataTable dayBook = new AccountDB().getDayBook("2026-04-01", "2026-04-30", "L1", "S1", string.Empty).Tables[0];

            Assert.Equal(withSlno, dayBook.Columns.Contains("slno"));
            Assert.Equal("V1", dayBook.Rows[0]["VOUCHERID"]);
            // L1 with S1 in range holds V1 alone.
            Assert.Single(dayBook.Rows);
        }

        private static object[] Amounts(DataRow row)
        {
            return new object[] { System.Convert.ToDecimal(row["DR"]), System.Convert.ToDecimal(row["AJDR"]), System.Convert.ToDecimal(row["CR"]), System.Convert.ToDecimal(row["AJCR"]) };
        }
    }
}
