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
                DataBase base2 = new DataBase();
                string cmdText = "Delete from DataForHo where IsSync=1 and CDT<getdate()-7 and R=0 and T=0 ";

                using (IDbConnection dbConnection = base2.GetConnection())
                {
                    int num = base2.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        public string getLastPendingDataForHO()
        {
            DataBase base2 = new DataBase();
            object obj2 = null;
            try
            {
                string cmdText = "select top 1 CDT from DataForHo where IsSync=0 and R=0 and T=0 order by CDT ";
                using (IDbConnection dbConnection = base2.GetConnection())
                {
                    obj2 = base2.ExecuteScalar(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw new Exception(exception.ToString());
            }
            if ((obj2 != null) && (obj2 != DBNull.Value))
            {
                return obj2.ToString();
            }
            return string.Empty;
        }

        public  void deleteSyncDataForBR()
        {

            try
            {
                DataBase base2 = new DataBase();
                string cmdText = "Delete from DataForBrDet where IsSync=1 and EDt<getdate()-7 and R=0 and T=0 ";

                using (IDbConnection dbConnection = base2.GetConnection())
                {
                    int num = base2.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }

                cmdText = "Delete from DataForBr where DataForBrId not in " +
                " (select DataForBrId from DataForBRDet where IsSync=0) and DataForBr.CDT<getdate()-7 and " +
                " DataForBr.R=0 and DataForBr.T=0";

                using (IDbConnection dbConnection = base2.GetConnection())
                {
                    int num = base2.ExecuteNonQuery(dbConnection, CommandType.Text, cmdText);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }


    }
}
