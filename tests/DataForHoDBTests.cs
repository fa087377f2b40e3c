/*
 * Checks DataForHoDB's clearing of synced queue rows and its lookup of the oldest pending one,
 * using rows dated relative to now.
 */
using System;
using Xunit;

namespace DataAccess.Tests
{
    public class DataForHoDBTests : IClassFixture<TestDatabase>
    {
        private static string DaysAgo(int days)
        {
            // Same text form as SQLite's datetime(), so stored and computed times compare
            // correctly as text.
            return DateTime.Now.AddDays(-days).ToString("yyyy-MM-dd HH:mm:ss");
        }

        [Fact]
        public void SyncedRowsOlderThanAWeekGoAndThePendingOneIsFound()
        {
            // Synced H1 is ten days old and goes; H2 is recent, and H3 and H4 are unsynced. B1 is
            // old and synced in DataForBrDet, B2 is old but unsynced there, and B3 is recent.
            TestDatabase.Run("INSERT INTO DataForHo (DataForHoId, IsSync, CDT, R, T) VALUES ('H1', 1, '" + DaysAgo(10) + "', 0, 0)",
                "INSERT INTO DataForHo (DataForHoId, IsSync, CDT, R, T) VALUES ('H2', 1, '" + DaysAgo(2) + "', 0, 0)",
                "INSERT INTO DataForHo (DataForHoId, IsSync, CDT, R, T) VALUES ('H3', 0, '" + DaysAgo(9) + "', 0, 0)",
                "INSERT INTO DataForHo (DataForHoId, IsSync, CDT, R, T) VALUES ('H4', 0, '" + DaysAgo(3) + "', 0, 0)",
                "INSERT INTO DataForBr VALUES ('B1', '" + DaysAgo(10) + "', 0, 0)",
                "INSERT INTO DataForBr VALUES ('B2', '" + DaysAgo(10) + "', 0, 0)",
                "INSERT INTO DataForBr VALUES ('B3', '" + DaysAgo(1) + "', 0, 0)",
                "INSERT INTO DataForBrDet VALUES ('B1', 1, '" + DaysAgo(10) + "', 0, 0)",
                "INSERT INTO DataForBrDet VALUES ('B2', 0, '" + DaysAgo(10) + "', 0, 0)",
                "INSERT INTO DataForBrDet VALUES ('B3', 1, '" + DaysAgo(1) + "', 0, 0)");
            DataForHoDB dataForHo = new DataForHoDB();

            dataForHo.deleteSyncDataForHO();
            dataForHo.deleteSyncDataForBR();

            Assert.Equal("H2,H3,H4", Ids("DataForHoId", "DataForHo"));
            Assert.Equal("B2,B3", Ids("DataForBrId", "DataForBr"));
            Assert.Equal("B2,B3", Ids("DataForBrId", "DataForBrDet"));
            // The earlier of the two pending rows, H3, answers; DateTime.Parse on both sides makes
            // the text form irrelevant.
            Assert.Equal(DateTime.Parse(DaysAgo(9)), DateTime.Parse(dataForHo.getLastPendingDataForHO()));
        }

        [Fact]
        public void NoPendingRowAnswersEmpty()
        {
            // An empty queue makes the lookup answer string.Empty.
            TestDatabase.Run("DELETE FROM DataForHo");

            Assert.Equal(string.Empty, new DataForHoDB().getLastPendingDataForHO());
        }

        internal static string Ids(string column, string table)
        {
            // Sorted, comma-joined ids turn the whole table into one string to compare.
            return (string)PartyDBTests.Query("SELECT group_concat(" + column + ") AS Ids FROM (SELECT " + column + " FROM " + table + " ORDER BY 1)")["Ids"];
        }
    }
}
