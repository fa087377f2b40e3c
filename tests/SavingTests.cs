/*
 * Checks the post methods of LocKindDB, ElementAcDB and UserConfigDB end to end. Posts write the
 * table, add LogMast rows carrying the user, location and PH id from Settings, and queue DataForHo
 * rows. Entry reads back as 0 for Add, 1 for Edit and 2 for Delete. A post the database refuses
 * must throw DALException carrying its DataSet. The constructor sets the static Settings before
 * every test, and later tests see those values too.
 */
using System;
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class SavingTests : IClassFixture<TestDatabase>
    {
        public SavingTests()
        {
            Settings.userInfo.userId = "U7";
            Settings.locationInfo.locationID = "L7";
            Settings.companyInfo.ActivePHID = "PH1";
        }

        [Fact]
        public void LocationKindIsAddedEditedAndDeletedLoggedAndQueuedForHeadOffice()
        {
            LocKindDB locKind = new LocKindDB();
            KindDS ds = new KindDS();
            // KindDS has more columns than the three values given, and Rows.Add leaves the rest at
            // their defaults.
            ds.Tables["LocKind"].Rows.Add("LK9", "Depot", "M9");

            Assert.True(locKind.post(ds, EntryEnum.Add));
            Assert.Equal("Depot", locKind.getKindListByCondi("locKindId = 'LK9'").Tables[0].Rows[0]["Name"]);
            DataRow log = PartyDBTests.Query("SELECT TblName, Entry, UserId, LocId, PHId, LogDesc FROM LogMast WHERE RecId = 'LK9'");
            Assert.Equal(new object[] { "LocKind", 0, "U7", "L7", "PH1", "Depot" }, log.ItemArray);
            DataRow queued = PartyDBTests.Query("SELECT TblName, Entry, IsSync FROM DataForHo WHERE RecId = 'LK9'");
            // DataForHo records the table as 'locKind', cased differently from LogMast's
            // 'LocKind'.
            Assert.Equal(new object[] { "locKind", 0, 0 }, queued.ItemArray);
            // getLastPendingDataForHO returns a date string. It must parse and fall within the
            // last minute, so the queued row just written counts as pending.
            Assert.InRange(DateTime.Parse(new DataForHoDB().getLastPendingDataForHO()), DateTime.Now.AddMinutes(-1), DateTime.Now);

            ds.Tables["LocKind"].Rows[0]["Name"] = "Store";
            Assert.True(locKind.post(ds, EntryEnum.Edit));
            Assert.Equal("Store", locKind.getKindListByCondi("locKindId = 'LK9'").Tables[0].Rows[0]["Name"]);

            // The row is not marked deleted here: the Delete entry alone removes LK9, and its log
            // keeps the last name, Store.
            Assert.True(locKind.post(ds, EntryEnum.Delete));
            Assert.Empty(locKind.getKindListByCondi("locKindId = 'LK9'").Tables[0].Rows);
            Assert.Equal(3L, PartyDBTests.Query("SELECT COUNT(*) AS Logs FROM LogMast WHERE RecId = 'LK9'")["Logs"]);
            Assert.Equal("Store", PartyDBTests.Query("SELECT LogDesc FROM LogMast WHERE RecId = 'LK9' AND Entry = 2")["LogDesc"]);
        }

        [Fact]
        public void ElementAccountsAreSavedAndOnlyThoseAPostChangesAreLoggedAndQueued()
        {
            ElementAcDB elementAc = new ElementAcDB();
            DataSet ds = new DataSet();
            // No saved rows match AS10, so this only creates an empty ElementAc table whose
            // columns the two Rows.Add calls fill.
            elementAc.fillByAcSuperIDList(ds, "'AS10'");
            ds.Tables["ElementAc"].Rows.Add("EA10", "EL1", "AS10", "VA10", 0, 0);
            ds.Tables["ElementAc"].Rows.Add("EA11", "EL1", "AS10", "VA11", 0, 0);

            Assert.True(elementAc.post(ds, EntryEnum.Add));

            DataSet saved = new DataSet();
            elementAc.fillByAcSuperIDList(saved, "'AS10'");
            Assert.Equal("VA10", saved.Tables["ElementAc"].Rows[0]["VoAcMastId"]);
            Assert.Equal("ElementAc", PartyDBTests.Query("SELECT TblName FROM LogMast WHERE RecId = 'EA10'")["TblName"]);
            Assert.Equal("elementac", PartyDBTests.Query("SELECT TblName FROM DataForHo WHERE RecId = 'EA10'")["TblName"]);

            ds.Tables["ElementAc"].Rows[1]["VoAcMastId"] = "VA12";
            // Only EA11 changed, and only EA11 is logged and queued as an edit. EA10, saved by the
            // Add post, is not.
            elementAc.post(ds, EntryEnum.Edit);
            Assert.Equal("EA11", DataForHoDBTests.Ids("RecId", "LogMast WHERE Entry = 1 AND TblName = 'ElementAc'"));
            Assert.Equal("EA11", DataForHoDBTests.Ids("RecId", "DataForHo WHERE Entry = 1 AND TblName = 'elementac'"));

            // Here the row is marked deleted before posting. Afterwards EA10 alone is logged and
            // removed, while EA11 stays.
            ds.Tables["ElementAc"].Rows[0].Delete();
            elementAc.post(ds, EntryEnum.Delete);
            Assert.Equal("EA10", DataForHoDBTests.Ids("RecId", "LogMast WHERE Entry = 2 AND TblName = 'ElementAc'"));
            Assert.Equal("EA10", DataForHoDBTests.Ids("RecId", "DataForHo WHERE Entry = 2 AND TblName = 'elementac'"));
            Assert.Equal("EA11", DataForHoDBTests.Ids("ElementAcId", "ElementAc WHERE AcSuperId = 'AS10'"));
        }

        [Fact]
        public void UserConfigurationIsSavedAndLoggedAsEntityB39()
        {
            Settings.softwareInfo.softwareId = "3";
            TestDatabase.Run("INSERT INTO ConfigMast VALUES ('#CM9', '#ROOT', 1, NULL, 2, '2026-01-01', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, R, T) VALUES ('UC9', '#CM9', 1, 0, 0)");
            UserConfigDB userConfig = new UserConfigDB();
            DataSet ds = new DataSet();
            userConfig.fillConfigMast(ds);
            userConfig.fillUserConfigByID(ds, "#CM9");
            ds.Tables["UserConfig"].Rows[0]["NumValue"] = 4;

            // The log and queue record the ConfigMast id #CM9, under table ConfigMast and entity
            // #B39, rather than the UserConfig row UC9 that changed. EDT is stamped with the
            // current time.
            Assert.True(userConfig.post(ds, EntryEnum.Edit));

            DataRow value = userConfig.getUserConfigByConfigMastID("#CM9").Tables[0].Rows[0];
            Assert.Equal(4m, Convert.ToDecimal(value["NumValue"]));
            Assert.InRange((DateTime)PartyDBTests.Query("SELECT EDT FROM UserConfig WHERE UserConfigId = 'UC9'")["EDT"], DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            DataRow log = PartyDBTests.Query("SELECT TblName, RecId, Entry, UserId FROM LogMast WHERE EntityId = '#B39'");
            Assert.Equal(new object[] { "ConfigMast", "#CM9", 1, "U7" }, log.ItemArray);
            Assert.Equal("#CM9", PartyDBTests.Query("SELECT RecId FROM DataForHo WHERE TblName = 'ConfigMast'")["RecId"]);
        }

        [Fact]
        public void ConfigurationSubItemsAreSaved()
        {
            UserConfigDB userConfig = new UserConfigDB();
            DataSet ds = new DataSet();
            // #CM8 has no sub-items, so this only creates the empty ConfigSub table whose columns
            // the new row fills.
            userConfig.fillConfigSub(ds, "#CM8");
            ds.Tables["ConfigSub"].Rows.Add("CS8", "#CM8", 1, 0, 0);

            Assert.True(userConfig.postConfigSub(ds, EntryEnum.Add));

            DataSet saved = new DataSet();
            userConfig.fillConfigSub(saved, "#CM8");
            Assert.Equal("CS8", saved.Tables["ConfigSub"].Rows[0]["ConfigSubId"]);
        }

        [Fact]
        public void APostTheDatabaseRefusesThrowsWithItsDataSet()
        {
            KindDS kind = new KindDS();
            kind.Tables["LocKind"].Rows.Add("LK1", "Branch", "M1");
            // Seeds LK1 and EA1 through real posts, so the posts below meet keys that already
            // exist.
            new LocKindDB().post(kind, EntryEnum.Add);
            KindDS duplicateKind = new KindDS();
            duplicateKind.Tables["LocKind"].Rows.Add("LK1", "Branch again", "M1");
            DataSet duplicateElement = new DataSet();
            new ElementAcDB().fillByAcSuperIDList(duplicateElement, "'AS1'");
            duplicateElement.Tables["ElementAc"].Rows.Add("EA1", "EL1", "AS1", "VA1", 0, 0);
            // Posting a copy leaves duplicateElement's EA1 still in the Added state, so it can be
            // posted again below.
            new ElementAcDB().post(duplicateElement.Copy(), EntryEnum.Add);

            DALException kindError = Assert.Throws<DALException>(() => new LocKindDB().post(duplicateKind, EntryEnum.Add));
            DALException elementError = Assert.Throws<DALException>(() => new ElementAcDB().post(duplicateElement, EntryEnum.Add));

            // Both errors end their message with ' [Updatefailure]' and carry the same DataSet
            // instance that was posted.
            Assert.EndsWith(" [Updatefailure]", kindError.Message);
            Assert.Same(duplicateKind, kindError.DataSet);
            Assert.EndsWith(" [Updatefailure]", elementError.Message);
            Assert.Same(duplicateElement, elementError.DataSet);
            // The refused post leaves the earlier LK1 row unchanged.
            Assert.Equal("Branch", new LocKindDB().getKindListByCondi("locKindId = 'LK1'").Tables[0].Rows[0]["Name"]);
        }

        [Fact]
        public void ADataSetThatWasNeverPreparedIsRefused()
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                IDbTransaction tran = conn.BeginTransaction();
                // A new KindDS that no DB class has filled or posted is refused with
                // InvalidOperationException. The transaction is never committed.
                Assert.Throws<InvalidOperationException>(() => db.UpdateDataset(new KindDS(), EntryEnum.Add, tran));
            }
        }
    }
}
