/*
 * Reads stored query definitions from GQMast. getQryMastList lists the entries for a report type.
 * Four getters each return one text column of an entry by id: QQueryString, CrQueryString,
 * QOrderString or CrOrderString. Every lookup sees only rows with R = 0 and T = 0, and each call
 * opens and disposes its own connection.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;


namespace DataAccess
{
    public class QueryDB
    {
        public QueryDB()
        {
        }

        /// <summary>
        /// Doubles single quotes so an id cannot close its literal early. A null id leaves an empty
        /// literal, which matches no id.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region query

        public DataSet getQryMastList(string reportType)
        {
            DataBase db = new DataBase();
            DataSet dsGQMast;
            // Matches on GQRptMastID, the report type passed in.
            string query = "SELECT GQMastID,GQRptMastID,QueryFilename FROM GQMast where GQMast.R=0 and GQMast.T=0 and GQMast.GQRptMastID='" + SqlText(reportType) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                // The DataSet is returned from inside try, and finally still disposes the
                // connection afterwards.
                dsGQMast = db.ExecuteDataset(conn, CommandType.Text, query);
                return dsGQMast;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }


        }

        public string getQryStrByID(string mastID)
        {

            DataBase db = new DataBase();
            string strQuery;
            // Only the scalar value is read, and QQueryString comes first in the select list.
            string query = "SELECT QQueryString,GQMastID FROM GQMast where GQMast.R=0 and GQMast.T=0 and GQMast.GQMastID='" + SqlText(mastID) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                // No row and a NULL column both become string.Empty, so callers never get null. A
                // non-null value is cast directly, so the column must hold text.
                object obj = db.ExecuteScalar(conn, CommandType.Text, query);
                if (obj == null || obj == DBNull.Value)
                    strQuery = string.Empty;
                else
                    strQuery = (string)obj;
                return strQuery;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public string getCryQryStrByID(string mastID)
        {

            DataBase db = new DataBase();
            string strQuery;
            string query = "SELECT CrQueryString,GQMastID FROM GQMast where GQMast.R=0 and GQMast.T=0 and GQMast.GQMastID='" + SqlText(mastID) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                // Same null and DBNull handling as getQryStrByID, but reads CrQueryString.
                object obj = db.ExecuteScalar(conn, CommandType.Text, query);
                if (obj == null || obj == DBNull.Value)
                    strQuery = string.Empty;
                else
                    strQuery = (string)obj;
                return strQuery;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public string getOrderStrByID(string mastID)
        {

            DataBase db = new DataBase();
            string strQuery;
            string query = "SELECT QOrderString,GQMastID FROM GQMast where GQMast.R=0 and GQMast.T=0 and GQMast.GQMastID='" + SqlText(mastID) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                // Same null and DBNull handling, but reads QOrderString.
                object obj = db.ExecuteScalar(conn, CommandType.Text, query);
                if (obj == null || obj == DBNull.Value)
                    strQuery = string.Empty;
                else
                    strQuery = (string)obj;
                return strQuery;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public string getCryOrderStrByID(string mastID)
        {

            DataBase db = new DataBase();
            string strQuery;
            string query = "SELECT CrOrderString,GQMastID FROM GQMast where GQMast.R=0 and GQMast.T=0 and GQMast.GQMastID='" + SqlText(mastID) + "'";
            IDbConnection conn = db.GetConnection();
            try
            {
                // Same null and DBNull handling, but reads CrOrderString.
                object obj = db.ExecuteScalar(conn, CommandType.Text, query);
                if (obj == null || obj == DBNull.Value)
                    strQuery = string.Empty;
                else
                    strQuery = (string)obj;
                return strQuery;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        #endregion
    }
}
