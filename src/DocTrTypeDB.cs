/*
 * Looks up DocTrType rows in three ways: a list of id, name and Pfix filtered by a caller's
 * predicate, one full record by id, and the NomastId of a record. Each call opens and disposes its
 * own connection.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    public class DocTrTypeDB
    {
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region query

        public DataSet getByDocEntityIDCondiString(string entityIDString)
        {
            DataBase db = new DataBase();
            string strSQLQuery;

            // entityIDString is appended after AND as written, so it must be a complete predicate.
            // An empty value leaves the statement ending in AND.
            strSQLQuery = "SELECT DocTrTypeID, Name, Pfix "
                        + "FROM DocTrType "
                        + "WHERE R = 0 AND T = 0 AND Type = 2 " +
                        " AND " + entityIDString;
            DataSet dsTran;

            using (IDbConnection conn = db.GetConnection())
            {
                dsTran = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsTran;
        }

        public DataSet getByCondi(string StrCondi)
        {
            DataBase db = new DataBase();
            string strSQLQuery;

            // Same as getByDocEntityIDCondiString, but without the Type = 2 filter.
            strSQLQuery = "SELECT DocTrTypeID, Name, Pfix "
                        + "FROM DocTrType "
                        + "WHERE R = 0 AND T = 0 " +
                        "AND " + StrCondi;
            DataSet dsTran;

            using (IDbConnection conn = db.GetConnection())
            {
                dsTran = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return dsTran;
        }

        public string getNoID(string docTrTypeId)
        {
            DataBase db = new DataBase();
            // Only R = 0 is tested, so rows with any T value are found.
            string query = "SELECT NomastId FROM DocTrType "
                            + "WHERE DocTrType.R = 0 AND DocTrType.DocTrTypeId='"
                            + SqlText(docTrTypeId) + "'";
            object result;

            using (IDbConnection conn = db.GetConnection())
            {
                result = db.ExecuteScalar(conn, CommandType.Text, query);
            }
            // No row gives string.Empty. A NULL NomastId also gives string.Empty, because
            // DBNull.ToString returns an empty string.
            if (result != null)
                return result.ToString();
            else
                return string.Empty;
        }

        public DataSet getByID(string docTrTypeId)
        {
            DataBase db = new DataBase();
            string query;
            DataSet dsDocTrType;

            // Returns every column with no R or T filter, so rows with any R or T value can be
            // returned.
            query = "SELECT DocTrType.* from DocTrType where DocTrtype.DocTrTypeId ='" + SqlText(docTrTypeId) + "'";
            using (IDbConnection conn = db.GetConnection())
            {
                dsDocTrType = db.ExecuteDataset(conn, CommandType.Text, query);
            }
            return dsDocTrType;
        }

        #endregion
    }
}
