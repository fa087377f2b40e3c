/*
 * Checks QueryDB's reads of stored report queries in GQMast, both the list for a report and single
 * texts fetched by id.
 */
using Xunit;

namespace DataAccess.Tests
{
    public class QueryDBTests : IClassFixture<TestDatabase>
    {
        [Fact]
        public void StoredReportQueriesAreReadByReportAndId()
        {
            TestDatabase.Run("INSERT INTO GQMast VALUES ('Q1', 'RPT', 'q1.rpt', 'select 1', 'cr select', 'order 1', 'cr order', 0, 0)",
                "INSERT INTO GQMast VALUES ('Q2', 'RPT', 'q2.rpt', NULL, NULL, NULL, NULL, 1, 0)");
            QueryDB query = new QueryDB();

            // Q2, whose eighth value is 1, is left out of the list. Its NULL query text is read
            // back below as an empty string.
            Assert.Equal("Q1", query.getQryMastList("RPT").Tables[0].Rows[0]["GQMastID"]);
            Assert.Single(query.getQryMastList("RPT").Tables[0].Rows);
            Assert.Equal("select 1", query.getQryStrByID("Q1"));
            Assert.Equal("cr select", query.getCryQryStrByID("Q1"));
            Assert.Equal("order 1", query.getOrderStrByID("Q1"));
            Assert.Equal("cr order", query.getCryOrderStrByID("Q1"));
            Assert.Equal(string.Empty, query.getQryStrByID("Q2"));
        }
    }
}
