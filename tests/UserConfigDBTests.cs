/*
 * Checks UserConfigDB's reads of configuration masters, user values and sub-items, and its
 * stamping of SMS and mail masters. The constructor sets software id 3 and reloads ConfigMast,
 * UserConfig and ConfigSub before every test. Ids joins one column of a table in row order, so a
 * test can compare both the ids and their order as one string.
 */
using System;
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class UserConfigDBTests : IClassFixture<TestDatabase>
    {
        public UserConfigDBTests()
        {
            Settings.softwareInfo.softwareId = "3";
            TestDatabase.Run("DELETE FROM ConfigMast", "DELETE FROM UserConfig", "DELETE FROM ConfigSub",
                "INSERT INTO ConfigMast VALUES ('#CM1', '#ROOT', 2, '3,4,', 2, '2026-01-01', 0, 0)",
                "INSERT INTO ConfigMast VALUES ('#CM2', '#ROOT', 1, NULL, 2, '2026-02-01', 0, 0)",
                "INSERT INTO ConfigMast VALUES ('#CM3', '#ROOT', 3, '4,', 2, '2026-03-01', 0, 0)",
                "INSERT INTO ConfigMast VALUES ('#CM4', '#CM1', 1, '3,', 1, '2026-04-01', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, CharValue, ConfigKindFieldName, ConfigKindFieldValue, EDT, R, T) VALUES ('UC1', '#CM1', 5, 'five', 'UserId', 'U1', '2026-01-02', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, CharValue, ConfigKindFieldName, ConfigKindFieldValue, EDT, R, T) VALUES ('UC2', '#CM1', 6, 'six', 'UserId', 'U2', '2026-01-01', 0, 0)",
                "INSERT INTO UserConfig (UserConfigId, ConfigMastId, NumValue, CharValue, ConfigKindFieldName, ConfigKindFieldValue, EDT, R, T) VALUES ('UC3', '#CM1', 7, 'gone', 'UserId', 'U3', '2026-01-03', 1, 0)",
                "INSERT INTO ConfigSub VALUES ('CS1', '#CM1', 2, 0, 0)",
                "INSERT INTO ConfigSub VALUES ('CS2', '#CM1', 1, 0, 0)");
        }

        [Fact]
        public void ConfigurationTreeAndUserValuesOfThisSoftware()
        {
            UserConfigDB userConfig = new UserConfigDB();
            DataSet ds = new DataSet();

            // #CM3, the only #ROOT row whose list lacks '3', is left out, and #CM4 sits under
            // #CM1. #CM2, with third value 1, comes before #CM1, with 2.
            userConfig.fillConfigMast(ds, "#ROOT");
            Assert.Equal("#CM2,#CM1", Ids(ds.Tables["ConfigMast"], "ConfigMastId"));
            // Clear empties the rows but keeps the ConfigMast table, so the next fill does not add
            // to the last result.
            ds.Clear();
            userConfig.fillConfigMast(ds);
            Assert.Equal("#CM2,#CM1", Ids(ds.Tables["ConfigMast"], "ConfigMastId"));
            ds.Clear();
            // The condition alone picks #CM4, the only row not under #ROOT.
            userConfig.fillConfigMastALL(ds, "ParentId <> '#ROOT'");
            Assert.Equal("#CM4", Ids(ds.Tables["ConfigMast"], "ConfigMastId"));

            userConfig.fillUserConfigByID(ds, "#CM1");
            // UC3, the only row with R = 1, is left out, and UC2 comes before UC1.
            Assert.Equal("UC2,UC1", Ids(ds.Tables["UserConfig"], "UserConfigId"));
            // Select finds UC1 by id, so this check does not depend on row order.
            DataRow value = userConfig.getUserConfigByConfigMastID("#CM1").Tables[0].Select("UserConfigId = 'UC1'")[0];
            Assert.Equal(new object[] { 5m, "five" }, new object[] { Convert.ToDecimal(value["NumValue"]), value["CharValue"] });
            userConfig.fillConfigSub(ds, "#CM1");
            Assert.Equal("CS2,CS1", Ids(ds.Tables["ConfigSub"], "ConfigSubId"));
        }

        [Fact]
        public void SmsMailMastersGetTheNewTransactionNumberAndEditTime()
        {
            TestDatabase.Run("INSERT INTO SMSMast VALUES (NULL, 'T1', 0)", "INSERT INTO SMSMast VALUES (NULL, 'T2', 0)");

            // Only rows matching the condition change: T1 becomes T9 and has InnerLEDt set to now,
            // while T2 keeps a NULL InnerLEDt.
            new UserConfigDB().setSMSMailLastEdtTNo("T9", "InnerLTNo = 'T1'");

            DataRow stamped = PartyDBTests.Query("SELECT InnerLTNo, InnerLEDt FROM SMSMast WHERE InnerLTNo = 'T9'");
            Assert.InRange((DateTime)stamped["InnerLEDt"], DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            Assert.Equal(DBNull.Value, PartyDBTests.Query("SELECT InnerLEDt FROM SMSMast WHERE InnerLTNo = 'T2'")["InnerLEDt"]);
        }

        internal static string Ids(DataTable table, string column)
        {
            // Each value is cast to string, so a DBNull in the column throws InvalidCastException.
            // An empty table gives an empty string.
            string[] ids = new string[table.Rows.Count];
            for (int i = 0; i < ids.Length; i++)
                ids[i] = (string)table.Rows[i][column];
            return string.Join(",", ids);
        }
    }
}
