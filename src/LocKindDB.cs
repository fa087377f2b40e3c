/*
 * Reads and saves LocKind records. post prepares the KindDS, then tracks, logs and writes it in
 * one ReadCommitted transaction, wrapping any failure in DALException. The queries open and
 * dispose a connection per call.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    public class LocKindDB
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region query
        /// <summary>
        /// Fills ds by matching KindId against the locKindId column.
        /// </summary>
        public void fillByID(KindDS ds, string KindId)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDatasetByID(ds, conn, "locKindId", KindId);
            }
        }

        /// <summary>
        /// Writes a fresh number from TranDB.getTranNo into TNo of the first LocKind row, and
        /// throws when that table has no rows.
        /// </summary>
        void replanceTranNo(KindDS ds)
        {
            string newTNo = TranDB.getTranNo();
            DataRow dr = ds.Tables["LocKind"].Rows[0];
            dr["TNo"] = newTNo;
        }
        #endregion

        #region commands
        public bool post(KindDS ds, EntryEnum entry)
        {
            try
            {
                DataBase db = new DataBase();
                // Preparation runs before the connection opens and before the transaction starts.
                db.prepareDsForUpdation(ds, "LocKind", entry);

                using (IDbConnection conn = db.GetConnection())
                {
                    IDbTransaction dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.TrackUpdate(ds, entry, dbTran, "LocKind", "locKindId");
                    // LogMast and locKind each need a first row. The kind's Name is copied into
                    // LogDesc after TrackUpdate and before UpdateDataset runs. Table lookup by
                    // name ignores case when only one table matches, so locKind and LocKind reach
                    // the same table.
                    ds.Tables["LogMast"].Rows[0]["LogDesc"] = ds.Tables["locKind"].Rows[0]["Name"];
                    db.UpdateDataset(ds, entry, dbTran, "locKind", "locKindId");
                    db.UpdateDataForHO(ds, entry, dbTran, "locKind", "locKindId");
                    dbTran.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new DALException(ex.Message + " [Updatefailure]", ex, ds);
            }
        }

        public DataSet getentityproperty(string kindId)
        {
            DataBase db = new DataBase();
            string query;
            DataSet dsresult;
            // Returns the id and MId only when the kind has T = 0 and R = 0.
            // Settings.dbNoLockString is placed right after the table name.
            query = "SELECT locKind.locKindId,locKind.MId FROM locKind  "
                   + Settings.dbNoLockString
                   + " WHERE (locKind.T = 0) AND (locKind.R = 0) AND locKind.locKindId='"
                   + SqlText(kindId)
                   + "'";

            IDbConnection conn = db.GetConnection();
            try
            {
                dsresult = db.ExecuteDataset(conn, CommandType.Text, query);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return dsresult;
        }
        #endregion

        # region Query
        public DataSet getKindListByCondi(string condiString)
        {
            DataBase db = new DataBase();
            string query;
            DataSet dsresult;
            // Only R = 0 is fixed, so T is returned for the caller to read. condiString follows
            // AND and must be a complete predicate.
            query = "SELECT locKindId,Name,T FROM locKind  "
                    + Settings.dbNoLockString
                    + "  WHERE  (R = 0)  AND " + condiString + " ORDER BY Name";
            IDbConnection conn = db.GetConnection();
            try
            {
                dsresult = db.ExecuteDataset(conn, CommandType.Text, query);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return dsresult;
        }

        #endregion
    }
}
