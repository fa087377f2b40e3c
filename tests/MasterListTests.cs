/*
 * Checks read-only look-ups over the master lists of document transaction types, element accounts,
 * location kinds and TDS party classes. Each test inserts its own rows through TestDatabase.Run
 * and then asserts which rows a DB class returns and in what order. The class fixture builds the
 * database once for the class, and nothing here deletes rows, so the four tests share one database
 * and each writes to its own tables.
 */
using System.Data;
using Xunit;

namespace DataAccess.Tests
{
    public class MasterListTests : IClassFixture<TestDatabase>
    {
        [Fact]
        public void DocumentTransactionTypes()
        {
            TestDatabase.Run("INSERT INTO DocTrType VALUES ('D1', 'E1', 'Receipt', 'RC', 'N1', 2, 0, 0)",
                "INSERT INTO DocTrType VALUES ('D2', 'E1', 'Payment', 'PY', 'N2', 1, 0, 0)",
                "INSERT INTO DocTrType VALUES ('D3', 'E1', 'Journal', 'JV', 'N3', 2, 1, 0)",
                "INSERT INTO DocTrType VALUES ('D4', 'E2', 'Transfer', 'TR', 'N4', 2, 0, 0)");
            DocTrTypeDB docTrType = new DocTrTypeDB();

            // Lowercase 'e1' still finds entity E1, yet only D1 comes back: D2 and D3 differ from
            // D1 only in their sixth and seventh values, and the filter rejects them.
            DataRowCollection ofEntity = docTrType.getByDocEntityIDCondiString("DocEntityId = 'e1'").Tables[0].Rows;
            Assert.Equal("D1", ofEntity[0]["DocTrTypeID"]);
            Assert.Single(ofEntity);
            Assert.Equal("PY", docTrType.getByCondi("Name = 'payment'").Tables[0].Rows[0]["Pfix"]);
            Assert.Equal("N1", docTrType.getNoID("D1"));
            // D3 stores 'N3' where D1 stores 'N1', but the expected result for D3 is an empty
            // string.
            Assert.Equal(string.Empty, docTrType.getNoID("D3"));
            Assert.Equal("Journal", docTrType.getByID("D3").Tables[0].Rows[0]["Name"]);
        }

        [Fact]
        public void ElementAccountLists()
        {
            TestDatabase.Run("INSERT INTO Element VALUES ('EL1', 'Interest', 0, 0)",
                "INSERT INTO Element VALUES ('EL2', 'Penalty', 1, 0)",
                "INSERT INTO ElementAc VALUES ('EA1', 'EL1', 'AS1', 'VA1', 0, 0)",
                "INSERT INTO ElementAc VALUES ('EA2', 'EL2', 'AS2', 'VA2', 0, 0)",
                "INSERT INTO ElementAc VALUES ('EA3', 'EL1', 'AS3', 'VA3', 0, 0)");
            ElementAcDB elementAc = new ElementAcDB();
            DataSet ds = new DataSet();

            // The ids arrive as one quoted, comma-separated list. AS1 and AS2 match EA1 and EA2,
            // and those rows land in a new ElementAc table in the empty DataSet.
            elementAc.fillByAcSuperIDList(ds, "'AS1', 'AS2'");

            Assert.Equal(2, ds.Tables["ElementAc"].Rows.Count);
            // EA2 is absent because its element EL2 has third value 1. ELEMENTNAME comes from the
            // joined Element row.
            DataRowCollection elements = elementAc.getElementList().Tables[0].Rows;
            Assert.Equal(new object[] { "EA1", "Interest", "EA3" }, new object[] { elements[0]["elementAcId"], elements[0]["ELEMENTNAME"], elements[1]["elementAcId"] });
            Assert.Equal(2, elements.Count);
        }

        [Fact]
        public void LocationKinds()
        {
            TestDatabase.Run("INSERT INTO LocKind VALUES ('LK1', 'Branch', 'M1', 'T1', 0, 0)",
                "INSERT INTO LocKind VALUES ('LK2', 'Agency', 'M2', 'T2', 0, 1)",
                "INSERT INTO LocKind VALUES ('LK3', 'Closed', 'M3', 'T3', 1, 0)");
            LocKindDB locKind = new LocKindDB();
            KindDS ds = new KindDS();

            locKind.fillByID(ds, "LK2");

            Assert.Equal(new object[] { "LK2", "Agency", "M2", "T2", 0, 1 }, ds.Tables["LocKind"].Rows[0].ItemArray);
            Assert.Equal("M1", locKind.getentityproperty("LK1").Tables[0].Rows[0]["MId"]);
            // LK2 has no entity-property row, although it is listed below. Its sixth value is 1,
            // where LK1's is 0.
            Assert.Empty(locKind.getentityproperty("LK2").Tables[0].Rows);
            // The always-true condition still drops LK3, the only kind with fifth value 1, and LK2
            // comes back ahead of LK1.
            DataRowCollection kinds = locKind.getKindListByCondi("1=1").Tables[0].Rows;
            Assert.Equal(new object[] { "LK2", "LK1" }, new object[] { kinds[0]["locKindId"], kinds[1]["locKindId"] });
            Assert.Equal(2, kinds.Count);
        }

        [Fact]
        public void TdsPartyClasses()
        {
            TestDatabase.Run("INSERT INTO TDSPartyClass VALUES ('TC1', 'Individual', 'I', 2, 0, 0)",
                "INSERT INTO TDSPartyClass VALUES ('TC2', 'Company', 'C', 2, 0, 0)",
                "INSERT INTO TDSPartyClass VALUES ('TC3', 'Firm', 'F', 1, 0, 0)");

            DataRowCollection classes = new TDSPartyClassDB().getTDSPartyClassList("1=1").Tables[0].Rows;

            // TC3, the only class with fourth value 1, is dropped. Company (TC2) comes back ahead
            // of Individual (TC1).
            Assert.Equal(new object[] { "TC2", "TC1" }, new object[] { classes[0]["TDSPartyClassID"], classes[1]["TDSPartyClassID"] });
            Assert.Equal(2, classes.Count);
        }
    }
}
