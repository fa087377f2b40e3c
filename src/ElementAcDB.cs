/*
 * Saves and reads ElementAc rows. post writes a caller's DataSet through DataBase inside one
 * transaction. The two queries return element rows whose R and T are 0.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Windows.Forms;

namespace DataAccess
{
    public class ElementAcDB
    {
        #region commands

        public bool post(DataSet ds, EntryEnum entry)
        {
            DataBase db = new DataBase();
            IDbTransaction dbTran = null;
            try
            {
                // The flag is added only when absent, because ExtendedProperties throws on a
                // duplicate key.
                if (!ds.ExtendedProperties.Contains("PrepareDSForUpdation"))
                {
                    ds.ExtendedProperties.Add("PrepareDSForUpdation", true);
                }
                using (IDbConnection conn = db.GetConnection())
                {
                    // TrackUpdate, UpdateDataset and UpdateDataForHO share one transaction, so
                    // Commit is reached only when all three succeed.
                    dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.TrackUpdate(ds, entry, dbTran, "ElementAc", "ElementAcId");
                    db.UpdateDataset(ds, entry, dbTran, "elementac", "ElementACId");
                    db.UpdateDataForHO(ds, entry, dbTran, "elementac", "ElementACId");
                    dbTran.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped with the dataset attached, so callers receive a
                // DALException whose message ends in [Updatefailure].
                throw new DALException(ex.Message + " [Updatefailure]", ex, ds);
            }
            finally
            {
                if (dbTran != null) dbTran.Dispose();
            }
        }



        #endregion

        #region query

        public void fillByAcSuperIDList(DataSet ds, string acSuperIDInList)
        {
            // acSuperIDInList goes inside IN( ) as written, so it must be a comma-separated list
            // of SQL literals such as 'A1','A2'. Matching rows are added to the ElementAc table of
            // ds.
            string strSQLQuery = "SELECT * FROM ElementAc WHERE R = 0 AND T = 0 "
                                + " AND AcSuperID IN(" + acSuperIDInList + ")";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDataset(conn, CommandType.Text, strSQLQuery, ds, "ElementAc");
            }
        }

        public DataSet getElementList()
        {
            // The WHERE tests on element columns drop ElementAc rows that have no matching
            // element, so the left join returns only matched rows.
            string strSQLQuery = " SELECT elementAcId, ELEMENT.ELEMENTNAME" +
                                 ",elementAc.ElementID, ElementAC.AcSuperId" +
                                 ",ElementAc.VoAcMAstID,elementAc.T" +
                                 " from ElementAc left join element on ElementAc.ElementId = element.ElementId " +
                                 " where element.r =0 and element.t = 0 and elementac.r = 0 and elementac.t = 0 ";
            DataSet dsElement;
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                dsElement = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsElement;
        }

        #endregion
        
    }
}
