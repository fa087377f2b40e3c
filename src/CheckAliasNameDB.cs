/*
 * Reads and writes the frnkeyref and fieldlist tables. frnkeyref rows are keyed by a ForeignKey
 * name and hold TblName, OriginalTbl and originalfield. Lookups build SQL from quoted values
 * escaped with SqlText and return a DataSet or a single string. insert and update each run one
 * statement in a ReadCommitted transaction and return true, and any exception reaches the caller.
 * Each call opens its own connection and disposes it through using or finally.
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
    public class CheckAliasNameDB
    {
        /// <summary>
        /// Doubles single quotes so a value cannot end its quoted literal early. A null value
        /// leaves an empty literal '' in the query.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        public DataSet getByFieldName(string strFieldName)
        {
            DataSet dsCheckAlias;

            DataBase db = new DataBase();
            // Returns every fieldlist row with exactly this Name, with no R or tbltype filter.
            string strSQLQuery = "SELECT * from fieldlist where Name ='" + SqlText(strFieldName) + "'";

            using (IDbConnection conn = db.GetConnection())
            {
                dsCheckAlias = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsCheckAlias;
        }

        public DataSet getFromFrnKeyRef(string strFieldName, string strOrgnlField)
        {
            DataSet dsCheckAlias;

            DataBase db = new DataBase();
            // Returns rows for this foreign key whose originalfield differs from strOrgnlField.
            // There is no r filter, so rows of any r value are included.
            string strSQLQuery = "SELECT * from frnkeyref where frnkeyref.foreignkey = '" + SqlText(strFieldName) + "' and (originalfield <> '" + SqlText(strOrgnlField) + "')";

            IDbConnection conn = db.GetConnection();
            try
            {
                dsCheckAlias = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
            return dsCheckAlias;
        }

        public bool insert(string tblId, string TblName, string ForeignKey, string OriginalTbl, string originalfield)
        {
            IDbTransaction dbTran = null;

            DataBase db = new DataBase();
            // tblId becomes the new frnkeyRefId, and locid is always Settings.companyInfo.hoLocID
            // rather than a caller value.
            string strSQLQuery = "INSERT INTO frnkeyref (" +
                                "frnkeyRefId,"+
                                "TblName,"+
                                "ForeignKey," +
                                "OriginalTbl," +
                                "originalfield,"+
                                "locid) " +
                                "VALUES" + 
                                " ('" +
                                SqlText(tblId) + "','" +
                                SqlText(TblName) + "','" +
                                SqlText(ForeignKey) + "','" +
                                SqlText(OriginalTbl) + "','" +
                                SqlText(originalfield) + "','" +
                                Settings.companyInfo.hoLocID + "'" +
                                ")";
            IDbConnection conn = db.GetConnection();
            try
            {
                // The insert runs in a ReadCommitted transaction that is committed before the
                // connection is disposed. An exception skips Commit, so true is returned only
                // after a successful commit.
                dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                db.ExecuteNonQuery(dbTran, CommandType.Text, strSQLQuery);
                dbTran.Commit();
                return true;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public bool update(string tblId, string stroriginalfield)
        {
            IDbTransaction dbTran = null;

            DataBase db = new DataBase();
            // Rewrites originalfield for the one frnkeyref row with this id. If no row matches,
            // nothing changes and true is still returned.
            string strSQLQuery = "update frnkeyref  set originalfield =  '" + SqlText(stroriginalfield) + "' where frnkeyrefid = '" + SqlText(tblId) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                db.ExecuteNonQuery(dbTran, CommandType.Text, strSQLQuery);
                dbTran.Commit();
                return true;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public DataSet getAliasNameDepencency(string strFieldName)
        {
            DataSet dsAliasName;

            DataBase db = new DataBase();
            // Only r = 0 rows are returned, sorted by TblName so the rows of one table sit
            // together.
            string strSQLQuery = "select TblName,ForeignKey,OriginalTbl,originalfield from frnkeyref where r = 0 and ForeignKey = '" + SqlText(strFieldName) + "' order by TblName";

            using (IDbConnection conn = db.GetConnection())
            {
                dsAliasName = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsAliasName;
        }

        public string getOriginalFieldName(string strFieldName)
        {
            DataBase db = new DataBase();
            // When no row matches, a single space is returned, not an empty string, so callers
            // must trim it or compare against " ". A NULL originalfield gives an empty string,
            // because DBNull.ToString returns one.
            string strSQLQuery = "select Originalfield from frnkeyref where r = 0 and ForeignKey = '" + SqlText(strFieldName) + "' ";
            object objResult;
            using (IDbConnection conn = db.GetConnection())
            {
                objResult = db.ExecuteScalar(conn, CommandType.Text, strSQLQuery);
            }
            if (objResult != null)
                return objResult.ToString();
            else
                return " ";
        }

        public DataSet getSelfNameDep(string strFieldName)
        {
            DataSet dsAliasName;
            DataBase db = new DataBase();
            // Returns fieldlist rows for this name in every table type except S.
            string strSQLQuery = "select tblname ,name ,tbltype from fieldlist where tbltype<>'S' and name = '" + SqlText(strFieldName) + "' order by name";
            using (IDbConnection conn = db.GetConnection())
            {
                dsAliasName = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsAliasName;
        }

        public DataSet getGrpByAliasNameDep(string strFieldName)
        {
            DataSet dsGroupBySelf;

            DataBase db = new DataBase();
            // Returns one row per distinct OriginalTbl among the r = 0 references to this name.
            string strSQLQuery = "select distinct(OriginalTbl)  from frnkeyref where r = 0 and ForeignKey = '" + SqlText(strFieldName) + "' ";
            using (IDbConnection conn = db.GetConnection())
            {
                dsGroupBySelf = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsGroupBySelf;
        }

        public string CheckAliasField(string strFieldName)
        {
            //CHECK WHETHER THE FIELD IS AN ALIAS FIELD.IF IT IS AN ALIAS GET THE ORIGINAL FIELD
            DataBase db = new DataBase();
            // A field counts as an alias when an r = 0 row maps it to a different originalfield.
            // For example, ForeignKey PartyId with originalfield AcMastId returns AcMastId. A row
            // mapping AcMastId to itself is excluded, so string.Empty comes back.
            string strSQLQuery = "select originalfield from  frnkeyref where r = 0 and foreignkey = '" + SqlText(strFieldName) + "' and originalfield <>'" + SqlText(strFieldName) + "' ";
            object objResult;
            IDbConnection conn = db.GetConnection();
            try
            {
                objResult = db.ExecuteScalar(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
            if (objResult != null)
                return objResult.ToString();
            else
                return string.Empty;
        }

        public DataSet GetForignKeyTbl(string strTblName, string strFieldName, string strOriginalField)
        {
            string strSQLQuery;
            DataSet dsForignKey;

            DataBase db = new DataBase();
            // All three values must match exactly, and no r filter applies here.
            strSQLQuery = "SELECT * FROM FRNKEYREF WHERE TBLNAME = '" + SqlText(strTblName) + "' AND FOREIGNKEY = '" + SqlText(strFieldName) + "' AND ORIGINALFIELD = '" + SqlText(strOriginalField) + "'";

            IDbConnection conn = db.GetConnection();
            try
            {
                dsForignKey = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
            return dsForignKey;

        }

        public DataSet GetForignKey(string strTblName, string strFieldName)
        {
            string strSQLQuery;
            DataSet dsForignKey;
            DataBase db = new DataBase();
            // Same as GetForignKeyTbl, but without the originalfield test.
            strSQLQuery = "SELECT * FROM FRNKEYREF WHERE TBLNAME = '" + SqlText(strTblName) + "' AND FOREIGNKEY = '" + SqlText(strFieldName) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                dsForignKey = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
            return dsForignKey;
        }

        public DataSet GetFieldExist(string strTblName, string strFieldName)
        {
            string strSQLQuery;
            DataSet dsField;
            DataBase db = new DataBase();
            // Only tables with tbltype U are searched, so a field in any other table type is not
            // found.
            strSQLQuery = "select * from fieldlist where tbltype ='U' and  tblname= '" + SqlText(strTblName) + "' and  name  = '" + SqlText(strFieldName) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                dsField = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return dsField;
        }

        public DataSet isforprimaryid(string strTblName, string strFieldName)
        {
            string strSQLQuery;
            DataSet dsPrimaryId;
            DataBase db = new DataBase();
            // The quoted test compares two literals, so its result is the same for every row. Rows
            // come back only when the field name equals the table name plus "id", e.g. table Item
            // and field ItemId, and the comparison follows the database collation's case rules.
            // When it holds, all U rows with that name are returned.
            strSQLQuery = "Select * from fieldlist where tbltype='U' and name = '" + SqlText(strFieldName) + "' and '" + SqlText(strTblName) + "id'= '" + SqlText(strFieldName) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                dsPrimaryId = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
            return dsPrimaryId;
        }
    }
}
