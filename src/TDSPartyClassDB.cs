/*
 * Lists TDSPartyClass rows with Type 2, R 0 and T 0 that also meet a caller's predicate, sorted by
 * ClassName. The connection is disposed in a finally block.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace DataAccess
{
    public class TDSPartyClassDB
    {
        #region query

        /// <summary>
        /// Get TDSPartyClass List based one Filter String
        /// </summary>
        /// <param name="filterCondiString"></param>
        /// <returns></returns>
        public DataSet getTDSPartyClassList(string filterCondiString)
        {
            string query;
            DataSet dsTDSPartyClass;

            // filterCondiString follows AND as written, so it must be a complete, non-empty
            // predicate. Settings.dbNoLockString sits right after the table name.
            query = "SELECT TDSPartyClassID, ClassName, TDSPartyTypeCode "
                    + " FROM  TDSPartyClass  " + Settings.dbNoLockString
                    + "  WHERE R = 0 AND T = 0 AND TYPE = 2 "
                    + " AND  " + filterCondiString + " ORDER BY ClassName";
            DataBase db = new DataBase();
            IDbConnection conn = db.GetConnection();
            try
            {
                dsTDSPartyClass = db.ExecuteDataset(conn, CommandType.Text, query);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return dsTDSPartyClass;
        }

        #endregion
    }
}
