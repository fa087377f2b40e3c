/*
 * Reads one user's numeric configuration value from UserConfig, counting only rows with R and T at
 * 0.
 */
using System;
using System.Data;

namespace DataAccess
{
    public class ConfigMastDB
    {
        /// <summary>
        /// The numeric value of a configuration for a user; 0 where the user has none.
        /// </summary>
        public decimal getConfigNByID(string configMastId, string userId)
        {
            DataBase db = new DataBase();
            string query = "SELECT NumValue FROM UserConfig WHERE R = 0 AND T = 0 AND ConfigMastId = @p0 "
                         + "AND ConfigKindFieldName = 'UserId' AND ConfigKindFieldValue = @p1";
            object result;

            using (IDbConnection conn = db.GetConnection())
            {
                result = db.ExecuteScalar(conn, CommandType.Text, query, configMastId, userId);
            }
            // No row gives null and a NULL NumValue gives DBNull; both read as 0, so an unset
            // value and a missing row look the same.
            if (result == null || result == DBNull.Value)
                return 0;
            return Convert.ToDecimal(result);
        }
    }
}
