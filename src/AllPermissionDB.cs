/*
 * Reads permission lookups: a list of entities or masters filtered by a caller's condition, and
 * single names by id. Each method builds SQL text, opens a connection from DataBase, runs one
 * command and disposes the connection in a finally block, so no state is kept between calls.
 * Values placed inside quotes pass through SqlText first. The condition and table text are spliced
 * in as given.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.OleDb;
using System.Text.RegularExpressions;
using System.Windows.Forms;



namespace DataAccess
{
    public class AllPermissionDB
    {
        public AllPermissionDB()
        {
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null, and concatenating it leaves nothing between
        /// the quotes.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Qualifies the column where the condition names it alone, outside quoted values.
        /// </summary>
        private static string qualifyColumn(string condi, string column, string qualified)
        {
            // The alternation matches a whole quoted literal first and hands it back unchanged, so
            // only bare names are replaced. The lookbehind skips names that follow a dot or word
            // character. Example: "name = 'name' and entity.name <> ''" becomes "Entity.Name =
            // 'name' and entity.name <> ''".
            return Regex.Replace(condi, "'[^']*'|(?<![.\\w])" + column + "\\b", m => m.Value.StartsWith("'") ? m.Value : qualified, RegexOptions.IgnoreCase);
        }

        #region query

        public DataSet getAllPermissionAct(string fromTable, string selectCondi, string recorSourceFor)
        {
            DataBase db = new DataBase();
            DataSet dsAllPermission;
            string selectQry = string.Empty;

            if (selectCondi == null || selectCondi == string.Empty)
            {
                // An empty condition becomes 1=1 so the fixed filters that follow it still make a
                // valid WHERE clause.
                selectCondi = "1=1";
            }
            else
            {
                // The whole condition is lowercased first, quoted values included. The three
                // columns are then qualified so they are not ambiguous when both AllMast and
                // Entity are in the query.
                selectCondi = qualifyColumn(selectCondi.ToLower(), "entityid", "AllMast.EntityId");
                selectCondi = qualifyColumn(selectCondi, "name", "Entity.Name");
                selectCondi = qualifyColumn(selectCondi, "softwareidlist", "Entity.SoftwareIdList");
            }

            // Only "allact" and "allmast", in any case, build a query. Grouping by id and name
            // returns each entity once, however many AllMast rows it has.
            if (recorSourceFor.ToLower() == "allact")
            {
                selectQry = "Select AllMast.EntityId,Entity.Name From AllMast ";
                selectQry += " Inner Join Entity  on AllMast.EntityID=Entity.EntityID ";
                selectQry += "  where " + selectCondi + " And AllMast.T=0 and AllMast.R=0 group BY AllMast.EntityId,Entity.Name Order By Entity.Name"; 
            }
            else if (recorSourceFor.ToLower() == "allmast")
            {
                // fromTable is used as the whole FROM source and must expose AllMast, since the
                // select list and ORDER BY name AllMast columns.
                selectQry = "select AllMast.AllMastId,AllMast.Name from "
                            + fromTable
                            + " where R=0 and T=0 and type=2 and " + selectCondi 
                            + "  order by  AllMast.Name";
            }
            IDbConnection conn = db.GetConnection();
            try
            {
                dsAllPermission = db.ExecuteDataset(conn, CommandType.Text, selectQry);
                return dsAllPermission;
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }
        }

        public string getNameByAllActId(string allActId)
        {
            DataBase db = new DataBase();
            string acDispName;
            // Name is first in the select list, and the scalar result is cast straight to string,
            // so a null result gives a null name.
            string query = "SELECT Name,AllActId FROM AllAct  " + Settings.dbNoLockString + "   WHERE R=0 AND T=0 AND AllActId='" + SqlText(allActId) + "' ";

            IDbConnection conn = db.GetConnection();
            try
            {
                acDispName = (string)db.ExecuteScalar(conn, CommandType.Text, query);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return acDispName;
        }

        public string getNameByAllMastId(string allMastId)
        {
            DataBase db = new DataBase();
            string acDispName;
            // Same lookup as getNameByAllActId, run against AllMast and its AllMastId.
            string query = "SELECT Name,AllMastId FROM AllMast  " + Settings.dbNoLockString + "  WHERE R=0 AND T=0 AND AllMastId='" + SqlText(allMastId) + "' ";

            IDbConnection conn = db.GetConnection();
            try
            {
                acDispName = (string)db.ExecuteScalar(conn, CommandType.Text, query);
            }
            finally
            {
                if (conn != null) conn.Dispose();
            }

            return acDispName;
        }

        #endregion
    }
}
