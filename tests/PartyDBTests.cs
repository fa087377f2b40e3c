/*
 * Exercises PartyDB's searches and look-ups over parties, their status, details, addresses,
 * balances and member numbers. The constructor runs before every test. It empties PartyList,
 * PartyMast and AcMast and reloads parties P1 to P3 with their share and loan accounts. Other
 * tables keep whatever earlier tests of the class inserted, because the fixture builds the
 * database once per class. Query reads back one row and is also used by other test classes.
 */
using System.Data;
using Common;
using Xunit;

namespace DataAccess.Tests
{
    public class PartyDBTests : IClassFixture<TestDatabase>
    {
        private readonly PartyDB party = new PartyDB();

        public PartyDBTests()
        {
            TestDatabase.Run("DELETE FROM PartyList", "DELETE FROM PartyMast", "DELETE FROM AcMast");
            TestDatabase.Run(
                "INSERT INTO PartyList (PartyMastId, PartyNo, Pfix, VcNo, Sfix, MemberNo, Name, AskMem, T) VALUES ('P1', 'M-101', 'M-', 101, '', 'S-1', 'Ravi Kumar', 1, 0)",
                "INSERT INTO PartyList (PartyMastId, PartyNo, Pfix, VcNo, Sfix, MemberNo, Name, AskMem, T) VALUES ('P2', 'M-102', 'M-', 102, '', 'S-2', 'Rani Devi', 1, 0)",
                "INSERT INTO PartyList (PartyMastId, PartyNo, Pfix, VcNo, Sfix, MemberNo, Name, AskMem, T) VALUES ('P3', 'RA-7', 'RA-', 7, '', '', 'Gopal', 0, 0)",
                "INSERT INTO PartyMast (PartyMastId, Sex, IntroPartyId, IsExpired, R, T) VALUES ('P1', 'M', 'P2', 1, 0, 0)",
                "INSERT INTO PartyMast (PartyMastId, Sex, IntroPartyId, IsExpired, R, T) VALUES ('P2', 'F', NULL, 0, 0, 1)",
                "INSERT INTO AcMast (AcMastId, PartyMastId, AcParentId, Pfix, Pzero, VcNo, Sfix, Account, AccountK, R, T) VALUES ('SH', NULL, NULL, 'SHR', 0, 0, '', 'Share', '', 0, 0)",
                "INSERT INTO AcMast (AcMastId, PartyMastId, AcParentId, Pfix, Pzero, VcNo, Sfix, Account, AccountK, R, T) VALUES ('SH1', 'P1', 'SH', 'S-', 0, 1, '', 'S-1', 'S1', 0, 0)",
                "INSERT INTO AcMast (AcMastId, PartyMastId, AcParentId, Pfix, Pzero, VcNo, Sfix, Account, AccountK, R, T) VALUES ('LN1', 'P2', 'LN', 'L-', 0, 9, '', 'L-9', 'L9', 0, 0)");
        }

        [Fact]
        public void PartiesAreFoundByNumberOrName()
        {
            // This links share head SH and member number S-1 to party number M-101, and
            // getPartyNoByMemberNo below reads it.
            TestDatabase.Run("INSERT INTO ShareViewAll VALUES ('SH', 'S-1', 'M-101')");
            string foundBy;

            // 'm-10' is lowercase and only the start of M-101 and M-102, so the number search is
            // neither case-sensitive nor exact. foundBy reports which kind of match produced the
            // rows.
            DataSet byNumber = party.getListByPartyNoOrName("m-10", "PartyList.T = 0", out foundBy);
            Assert.Equal("PARTYNO", foundBy);
            Assert.Equal(new object[] { "P1", "P2" }, new object[] { byNumber.Tables[0].Rows[0]["PartyMastId"], byNumber.Tables[0].Rows[1]["PartyMastId"] });
            Assert.Equal("P2", party.getIdAndNameByPartyNoOrName("Rani Devi").Tables[0].Rows[0]["PartyMastId"]);
            Assert.Equal("P1", party.getIdAndNameByPartyNoOrName("M-101").Tables[0].Rows[0]["PartyMastId"]);
            Assert.Equal(3, party.getCustomerListByCondi("PartyList.T = 0").Tables[0].Rows.Count);
            Assert.Equal("M-102", party.getPartyNoByID("P2").Tables[0].Rows[0]["PartyNo"]);
            Assert.Equal("P2", party.getPartyMastIDByPartyNo("M-102"));
            // P1 is found through AcMast row SH1. An unknown account id gives an empty string, not
            // null.
            Assert.Equal("P1", party.getPartyMastIDbyAcmastID("SH1"));
            Assert.Equal(string.Empty, party.getPartyMastIDbyAcmastID("NONE"));
            Assert.Single(party.getTopRecByPartyMastID("P1").Tables[0].Rows);
            // This uses the ShareViewAll row inserted above. S-9 has no such row and yields an
            // empty string.
            Assert.Equal("M-101", party.getPartyNoByMemberNo("SH", "S-1"));
            Assert.Equal(string.Empty, party.getPartyNoByMemberNo("SH", "S-9"));
        }

        [Fact]
        public void PartySearchFallsBackFromNumberToNameAndSaysWhenNothingMatches()
        {
            string foundBy;

            DataSet byName = party.getListByPartyNoOrName("Go", "1=1", out foundBy);
            Assert.Equal("NAME", foundBy);
            Assert.Equal("P3", byName.Tables[0].Rows[0]["PartyMastId"]);

            // 'ra' matches number RA-7 and also the start of the names Ravi and Rani. Yet only P3
            // comes back, with PARTYNO, so a number match is used on its own. Names are searched
            // when no number matches, as with 'Go'.
            DataSet byNumberFirst = party.getListByPartyNoOrName("ra", "1=1", out foundBy);
            Assert.Equal("PARTYNO", foundBy);
            Assert.Equal("P3", byNumberFirst.Tables[0].Rows[0]["PartyMastId"]);
            Assert.Single(byNumberFirst.Tables[0].Rows);

            // With no match either way, the result table is empty and foundBy is set to an empty
            // string.
            Assert.Empty(party.getListByPartyNoOrName("Zz", "1=1", out foundBy).Tables[0].Rows);
            Assert.Equal(string.Empty, foundBy);
        }

        [Fact]
        public void PartyStatusIsReadAndAMissingPartyIsActive()
        {
            // getIsExpired follows PartyMast's IsExpired (P1 has 1). getIsDisabled follows its T
            // column (P1 has 0, P2 has 1).
            Assert.Equal(1, party.getIsExpired("P1"));
            Assert.Equal(0, party.getIsDisabled("P1"));
            Assert.Equal(1, party.getIsDisabled("P2"));
            DataRow status = party.getPartyActiveStatus("P2").Tables[0].Rows[0];
            Assert.Equal(new object[] { 1, 0 }, new object[] { status["T"], status["IsExpired"] });

            // A party with no PartyMast row counts as neither expired nor disabled, so both calls
            // give 0.
            Assert.Equal(0, party.getIsExpired("NONE"));
            Assert.Equal(0, party.getIsDisabled("NONE"));
        }

        [Fact]
        public void PartyDetailsAreRead()
        {
            // Despite the trailing space, the address read below must carry NameK from the 'KN'
            // row, not the 'HI' one.
            Settings.generalSetting.lang = "KN ";
            TestDatabase.Run(
                "INSERT INTO PartyHeads VALUES ('P1')",
                "INSERT INTO PartyAll (PartyMastId, PartyNo, Name, Vcno, OrgTypeId, OrgSaluteId) VALUES ('P1', 'M-101', 'Ravi Kumar', 101, 'OT1', 'OS1')",
                "INSERT INTO OrgType VALUES ('OT1', 'Society')",
                "INSERT INTO OrgSalute VALUES ('OS1', 'Sri')",
                "INSERT INTO PartyAddK (PartyMastKId, PartyMastId, Lang, NameK) VALUES ('K1', 'P1', 'KN', 'Ravi K')",
                "INSERT INTO PartyAddK (PartyMastKId, PartyMastId, Lang, NameK) VALUES ('K2', 'P1', 'HI', 'Ravi H')",
                "INSERT INTO PartyAdd (PartyMastId, Name, Pname, AskMem, T) VALUES ('P1', 'Ravi Kumar', 'Mohan', 1, 0)",
                "INSERT INTO PartyMem VALUES ('P1', '2', 'Sita', '080', '555')",
                "INSERT INTO PartyMem VALUES ('P1', '1', 'Gita', '080', '556')",
                "INSERT INTO PartyNote VALUES ('P1', 'Pays late', 0)");

            Assert.Single(party.getPartyHeadFeatureByID("P1").Tables[0].Rows);
            DataRow address = party.getPartyAddressByPartymastID("P1").Tables[0].Rows[0];
            // OrgTypeName and OrgSaluteName come from the OrgType and OrgSalute rows named by
            // PartyAll's OrgTypeId and OrgSaluteId.
            Assert.Equal(new object[] { "Society", "Sri", "Ravi K" }, new object[] { address["OrgTypeName"], address["OrgSaluteName"], address["NameK"] });
            Assert.Equal(2, party.getPartySharedFieldList("P1").Tables[0].Rows.Count);
            DataRowCollection members = party.getCustomerListByParentID("any").Tables[0].Rows;
            // Gita, with second value '1', comes before Sita, with '2', which is the reverse of
            // insert order.
            Assert.Equal(new object[] { "Gita", "Sita" }, new object[] { members[0]["memName"], members[1]["memName"] });
            Assert.Equal("Pays late", party.getPartyNote("P1"));
            Assert.Equal(string.Empty, party.getPartyNote("P2"));
            Assert.Equal("F", party.getPartySex("P2"));
            Assert.Equal("P2", party.getPartyIntroducerID("P1"));
        }

        [Fact]
        public void AddressesCarryTheAccountBalance()
        {
            TestDatabase.Run(
                "INSERT INTO Account VALUES ('SBH', 'SB', 1)",
                "INSERT INTO AcSub (AcMastId, PartyMastId, Account, Pfix, Vcno, AcParentId, Type) VALUES ('SB0', 'P4', 'SB-0', 'SB-', 0, 'SBH', 2)",
                "INSERT INTO AcSub (AcMastId, PartyMastId, Account, Pfix, Vcno, AcParentId, Type) VALUES ('SB1', 'P4', 'SB-1', 'SB-', 1, 'SBH', 2)",
                "INSERT INTO PartyAll (PartyMastId, PartyNo, Name, Vcno, ComAddressId) VALUES ('P4', 'M-104', 'Latha', 104, '#CA')",
                "INSERT INTO AddressAll (AddressId, PartyMastId, AddCategoryId, Name, Add1) VALUES ('A1', 'P4', '#PA', 'Latha', 'Village Home')",
                "INSERT INTO AddressAll (AddressId, PartyMastId, AddCategoryId, Name, Add1) VALUES ('A2', 'P4', '#CA', 'Latha', 'Town Office')",
                "INSERT INTO AddressAllK (AddressId, Add1K) VALUES ('A2', 'Office K')",
                "INSERT INTO ACSUBSUM VALUES ('SB1', 'SBH', -100.50)",
                "INSERT INTO ACSUBSUM VALUES ('SB1', 'SBH', -50)");

            // The condition names AcSub and AddressAll columns with their table prefix, so the
            // query it joins must include both tables.
            DataRowCollection permanent = party.getPermanentAddress("AcSub.AcMastId IN ('SB0', 'SB1') AND AddressAll.AddCategoryId = '#PA'").Tables[0].Rows;
            // AcPfix is 'SB', the name of parent SBH in Account, not AcSub's own Pfix 'SB-'.
            Assert.Equal(new object[] { "Village Home", "SB", "SB1" }, new object[] { permanent[1]["Add1"], permanent[1]["AcPfix"], permanent[1]["AcMastId"] });
            // BAL is the sum of the account's ACSUBSUM rows with its sign flipped. For SB1,
            // -100.50 + -50 = -150.50, reported as 150.50. SB0 has no such rows and shows 0.
            Assert.Equal(new object[] { 0m, 150.50m }, new object[] { System.Convert.ToDecimal(permanent[0]["BAL"]), System.Convert.ToDecimal(permanent[1]["BAL"]) });

            // Only A2 qualifies, because its category '#CA' equals P4's ComAddressId. Add1K is
            // taken from A2's AddressAllK row.
            DataRowCollection communication = party.getCommunicationAddress("AcSub.AcMastId = 'SB1'").Tables[0].Rows;
            Assert.Single(communication);
            Assert.Equal(new object[] { "Town Office", "Office K" }, new object[] { communication[0]["Add1"], communication[0]["Add1K"] });
        }

        [Fact]
        public void MemberNumbersAreCopiedIntoPartyRecords()
        {
            // The lowercase head id 'sh' still picks account SH1 under parent SH.
            Assert.True(party.updatePartyMemberNo("sh"));

            DataRow member = Query("SELECT MemId, MemHdId, MemHdPfix, MemNoPfix, MemNoVcno, MemberNo, MemShortAc FROM PartyMast WHERE PartyMastId = 'P1'");
            // MemHdPfix 'SHR' comes from head row SH. The other values come from SH1: its
            // AcMastId, AcParentId, Pfix, VcNo, Account and AccountK.
            Assert.Equal(new object[] { "SH1", "SH", "SHR", "S-", 1, "S-1", "S1" }, member.ItemArray);
            // P2's only account, LN1, sits under LN rather than SH, so its member fields stay
            // NULL.
            Assert.Equal(System.DBNull.Value, Query("SELECT MemId FROM PartyMast WHERE PartyMastId = 'P2'")["MemId"]);
        }

        [Fact]
        public void ShgPromotersAreListedByName()
        {
            TestDatabase.Run("INSERT INTO ShgPromoter VALUES ('SP1', 'Women Trust', 2, 0, 0)",
                "INSERT INTO ShgPromoter VALUES ('SP2', 'Bank Branch', 2, 0, 0)",
                "INSERT INTO ShgPromoter VALUES ('SP3', 'Closed NGO', 2, 1, 0)");

            DataRowCollection promoters = party.getSHGPromoters().Tables[0].Rows;
            // SP3, the only promoter with fourth value 1, is left out. Bank Branch (SP2) comes
            // ahead of Women Trust (SP1).
            Assert.Equal(new object[] { "SP2", "SP1" }, new object[] { promoters[0]["ShgPromoterID"], promoters[1]["ShgPromoterID"] });
            Assert.Equal(2, promoters.Count);
        }

        /// <summary>
        /// Returns the first row of the first table the SQL yields, and throws
        /// IndexOutOfRangeException when there is no row. The row lives in an in-memory DataSet, so
        /// it stays readable after the using block disposes the connection.
        /// </summary>
        internal static DataRow Query(string sql)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                return db.ExecuteDataset(conn, CommandType.Text, sql).Tables[0].Rows[0];
            }
        }
    }
}
