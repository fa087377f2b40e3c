/*
 * Purges old synced rows from the DataForHo and DataForBr tables and reports the oldest pending
 * DataForHo time. Each method makes its own DataBase, opens a fresh connection for each statement,
 * and disposes it through using. Every query counts only rows whose R and T are both 0.
 */
using System;
using System.Data;

namespace DataAccess
{
    public class DataForHoDB
    {

        public  void deleteSyncDataForHO()
        {

            try
            {
                DataBase db = new DataBase();
                // getdate()-7 is SQL Server's current time minus seven days, so synced rows stay
                // for a week before deletion.
                string cmdText = "Delete from DataForHo where IsSync=1 and CDT<getdate()-7 and R=0 and T=0 ";

                using (IDbConnection dbConnection = db.GetConnection())
                {
                    db.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public string getLastPendingDataForHO()
        {
            DataBase db = new DataBase();
            object obj = null;
            try
            {
                // Ascending order on CDT with top 1 picks the earliest unsynced row.
                string cmdText = "select top 1 CDT from DataForHo where IsSync=0 and R=0 and T=0 order by CDT ";
                using (IDbConnection dbConnection = db.GetConnection())
                {
                    obj = db.ExecuteScalar(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.ToString());
            }
            // ExecuteScalar gives null when no row matches and DBNull when CDT is NULL, and both
            // become an empty string.
            if ((obj != null) && (obj != DBNull.Value))
            {
                return obj.ToString();
            }
            return string.Empty;
        }

        public  void deleteSyncDataForBR()
        {

            try
            {
                DataBase db = new DataBase();
                string cmdText = "Delete from DataForBrDet where IsSync=1 and EDt<getdate()-7 and R=0 and T=0 ";

                using (IDbConnection dbConnection = db.GetConnection())
                {
                    db.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }

                // A parent row is kept while any of its detail rows is still unsynced (IsSync=0),
                // even after the seven days have passed.
                cmdText = "Delete from DataForBr where DataForBrId not in " +
                " (select DataForBrId from DataForBRDet where IsSync=0) and DataForBr.CDT<getdate()-7 and " +
                " DataForBr.R=0 and DataForBr.T=0";

                using (IDbConnection dbConnection = db.GetConnection())
                {
                    db.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }


    }
}
