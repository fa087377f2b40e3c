/*
 * Covers AllPermissionDB's permission lists and names, and CheckAliasNameDB's look-ups in
 * FieldList and FrnKeyRef. In FrnKeyRef, a table's field is tied to an original table and field.
 * The constructor runs before every test: it empties these five tables and reloads the same rows,
 * so each test starts alike. The last test adds F9 on top of those rows.
 */
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class PermissionAndAliasTests : IClassFixture<TestDatabase>
    {
        public PermissionAndAliasTests()
        {
            TestDatabase.Run("DELETE FROM AllMast", "DELETE FROM Entity", "DELETE FROM AllAct", "DELETE FROM FieldList", "DELETE FROM FrnKeyRef",
                "INSERT INTO Entity VALUES ('E1', 'Loans', '1,2,')",
                "INSERT INTO Entity VALUES ('E2', 'Deposits', '1,')",
                "INSERT INTO AllMast VALUES ('AM1', 'E1', 'Sanction', 2, 0, 0)",
                "INSERT INTO AllMast VALUES ('AM2', 'E1', 'Approve', 2, 0, 0)",
                "INSERT INTO AllMast VALUES ('AM3', 'E2', 'Open', 2, 0, 0)",
                "INSERT INTO AllMast VALUES ('AM4', 'E2', 'Close', 2, 1, 0)",
                "INSERT INTO AllAct VALUES ('AA1', 'Add entry', 0, 0)",
                "INSERT INTO FieldList VALUES ('PartyMastId', 'PartyMast', 'U')",
                "INSERT INTO FieldList VALUES ('PartyMastId', 'AcMast', 'U')",
                "INSERT INTO FieldList VALUES ('PartyMastId', 'PartyView', 'S')",
                "INSERT INTO FrnKeyRef VALUES ('F1', 'AcMast', 'PartyMastId', 'PartyMast', 'PartyMastId', 'HO', 0)",
                "INSERT INTO FrnKeyRef VALUES ('F2', 'Loan', 'IntroId', 'PartyMast', 'PartyMastId', 'HO', 0)",
                "INSERT INTO FrnKeyRef VALUES ('F3', 'Gold', 'IntroId', 'PartyMast', 'PartyMastId', 'HO', 0)",
                "INSERT INTO FrnKeyRef VALUES ('F4', 'Old', 'IntroId', 'Party', 'PartyId', 'HO', 1)");
        }

        [Fact]
        public void PermissionListsComeFromEitherSourceWhateverTheConditionsCase()
        {
            AllPermissionDB permission = new AllPermissionDB();

            // With AllAct as the source, the result lists entities by Name, Deposits before Loans.
            // An empty condition is accepted.
            DataRowCollection entities = permission.getAllPermissionAct("AllMast", string.Empty, "AllAct").Tables[0].Rows;
            Assert.Equal(new object[] { "Deposits", "Loans" }, new object[] { entities[0]["Name"], entities[1]["Name"] });
            Assert.Equal(2, entities.Count);
            // 'allact' in lowercase selects the same entity source, here narrowed by the
            // condition.
            Assert.Equal("E1", permission.getAllPermissionAct("AllMast", "EntityId = 'E1'", "allact").Tables[0].Rows[0]["EntityId"]);

            // 'allmast' returns AllMast records of E1 instead: AM2 (Approve), then AM1 (Sanction).
            DataRowCollection records = permission.getAllPermissionAct("AllMast", "EntityId = 'E1'", "allmast").Tables[0].Rows;
            Assert.Equal(new object[] { "AM2", "AM1" }, new object[] { records[0]["AllMastId"], records[1]["AllMastId"] });
            Assert.Equal(2, records.Count);
        }

        [Fact]
        public void PermissionNamesAreFoundById()
        {
            AllPermissionDB permission = new AllPermissionDB();

            Assert.Equal("Add entry", permission.getNameByAllActId("AA1"));
            Assert.Equal("Open", permission.getNameByAllMastId("AM3"));
            // AM4, the only AllMast row with fifth value 1, gives null, whereas the PartyDB
            // look-ups return an empty string when nothing is found.
            Assert.Null(permission.getNameByAllMastId("AM4"));
        }

        [Fact]
        public void FieldListLookUps()
        {
            CheckAliasNameDB alias = new CheckAliasNameDB();

            // All three FieldList rows for the field count here, whatever their third value.
            Assert.Equal(3, alias.getByFieldName("PartyMastId").Tables[0].Rows.Count);
            Assert.Equal(2, alias.getSelfNameDep("PartyMastId").Tables[0].Rows.Count);
            Assert.Single(alias.GetFieldExist("AcMast", "PartyMastId").Tables[0].Rows);
            // PartyView's row, the only one marked 'S', is not reported, while AcMast's 'U' row
            // is.
            Assert.Empty(alias.GetFieldExist("PartyView", "PartyMastId").Tables[0].Rows);
            Assert.Equal(2, alias.isforprimaryid("PartyMast", "PartyMastid").Tables[0].Rows.Count);
            Assert.Empty(alias.isforprimaryid("AcMast", "PartyMastId").Tables[0].Rows);
        }

        [Fact]
        public void ForeignKeyAliasLookUps()
        {
            CheckAliasNameDB alias = new CheckAliasNameDB();

            Assert.Equal(2, alias.getFromFrnKeyRef("IntroId", "PartyId").Tables[0].Rows.Count);
            DataRowCollection dependants = alias.getAliasNameDepencency("IntroId").Tables[0].Rows;
            // Old, the only FrnKeyRef row with last value 1, is missing. Gold (F3) comes ahead of
            // Loan (F2).
            Assert.Equal(new object[] { "Gold", "Loan" }, new object[] { dependants[0]["TblName"], dependants[1]["TblName"] });
            Assert.Equal(2, dependants.Count);
            Assert.Equal("PartyMastId", alias.getOriginalFieldName("IntroId"));
            // An unknown field gives a single space, not an empty string.
            Assert.Equal(" ", alias.getOriginalFieldName("NoSuchField"));
            // F2 and F3 share alias IntroId and original PartyMast.PartyMastId, and the result
            // collapses them into one row.
            Assert.Single(alias.getGrpByAliasNameDep("IntroId").Tables[0].Rows);
            Assert.Equal("PartyMastId", alias.CheckAliasField("IntroId"));
            // F1 names PartyMastId as both its field and its original field. The empty result
            // shows that a field mapped to itself is not reported as an alias.
            Assert.Equal(string.Empty, alias.CheckAliasField("PartyMastId"));
            Assert.Equal("F2", alias.GetForignKeyTbl("Loan", "IntroId", "PartyMastId").Tables[0].Rows[0]["FrnKeyRefId"]);
            // The third argument must match the original field, so PartyId gives no row for Loan.
            Assert.Empty(alias.GetForignKeyTbl("Loan", "IntroId", "PartyId").Tables[0].Rows);
            Assert.Equal("F3", alias.GetForignKey("Gold", "IntroId").Tables[0].Rows[0]["FrnKeyRefId"]);
        }

        [Fact]
        public void ForeignKeyAliasIsRecordedAtHeadOfficeAndChanged()
        {
            // insert takes its LocId from this setting, as the HO1 read back below shows.
            Settings.companyInfo.hoLocID = "HO1";
            CheckAliasNameDB alias = new CheckAliasNameDB();

            Assert.True(alias.insert("F9", "Deposit", "NomineeId", "PartyMast", "PartyMastId"));
            // update changes only OriginalField, to MemberId, and OriginalTbl stays PartyMast.
            Assert.True(alias.update("F9", "MemberId"));

            DataRow recorded = alias.GetForignKey("Deposit", "NomineeId").Tables[0].Rows[0];
            Assert.Equal(new object[] { "F9", "PartyMast", "MemberId", "HO1" }, new object[] { recorded["FrnKeyRefId"], recorded["OriginalTbl"], recorded["OriginalField"], recorded["LocId"] });
            Assert.Equal("MemberId", alias.CheckAliasField("NomineeId"));
        }
    }
}
