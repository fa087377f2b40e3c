/*
 * Reads and saves configuration data: ConfigMast entries, the UserConfig values under one entry,
 * ConfigSub rows, and an SMSMast update. Most ConfigMast reads add a SoftwareIdList test built
 * from Settings.softwareInfo.softwareId, so only entries listing that id, or listing none, are
 * loaded. The fill methods add rows to a named table in the caller's DataSet. post and
 * postConfigSub write a DataSet inside one ReadCommitted transaction.
 */
using System;
using System.Data;
using Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    public class UserConfigDB
    {
        /// <summary>
        /// Doubles single quotes so an id cannot close its literal early, and a null value leaves
        /// an empty literal.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region commands

        public bool post(DataSet userConfigDS, EntryEnum entry)
        {
            try
            {
                DataBase db = new DataBase();
                // Preparation uses the entry date from GetEntrydt and runs before the connection
                // opens.
                db.prepareDsForUpdation(userConfigDS, entry, db.GetEntrydt(), string.Empty);
                using (IDbConnection conn = db.GetConnection())
                {
                    IDbTransaction dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    // TrackUpdate receives the current user, location and ActivePHID from Settings
                    // along with the fixed code "#B39". It shares the transaction with
                    // UpdateDataset and UpdateDataForHO.
                    db.TrackUpdate(userConfigDS, entry, dbTran, "ConfigMast", Settings.userInfo.userId, "#B39", Settings.locationInfo.locationID, Settings.companyInfo.ActivePHID);
                    db.UpdateDataset(userConfigDS, entry, dbTran);
                    db.UpdateDataForHO(userConfigDS, entry, dbTran, "ConfigMast", "ConfigMastId");
                    dbTran.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Failures are rewrapped with a fixed message and the dataset, and the inner
                // exception keeps the original cause.
                throw new DALException("Updataion failure", ex, userConfigDS);
            }
        }

        #endregion

        #region query

        /// <summary>
        /// Filling ConfigMast dataset for tree
        /// </summary>
        /// <param name="ds"></param>
        public void fillConfigMast(DataSet ds, string parentID)
        {
            string strSQLQuery = string.Empty;
            DataBase db = new DataBase();
            string strSoftwareIDCondition = string.Empty;
            // Matches the id at the start of SoftwareIdList or between commas, or a NULL list.
            // With id 5, "5,7" and "3,5,7" match. "15,2" does not match, and neither does "3,5",
            // since no comma follows the 5.
            strSoftwareIDCondition = " AND (SoftwareIdList LIKE '" + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList LIKE '%," + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList IS NULL)";
            using (IDbConnection conn = db.GetConnection())
            {
                // Loads the children of parentID, ordered by ConfigNo.
                strSQLQuery = "Select * from ConfigMast where R=0 and T=0 and ParentId='" + SqlText(parentID) + "' "
                                + strSoftwareIDCondition + " Order By ConfigNo";
                db.FillDataset(conn, CommandType.Text, strSQLQuery, ds, "ConfigMast");
            }
        }

        /// <summary>
        /// Filling ConfigMast dataset for tree
        /// </summary>
        /// <param name="ds"></param>
        public void fillConfigMastALL(DataSet ds, string filterString)
        {
            DataBase db = new DataBase();
            string strSoftwareIDCondition = " (SoftwareIdList LIKE '" + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList LIKE '%," + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList IS NULL)";
            string strSQLQuery=string.Empty;

            using (IDbConnection conn = db.GetConnection())
            {

                // filterString sits between two ANDs, so it must be a complete predicate.
                strSQLQuery = "Select * from ConfigMast where configmast.R=0 and configmast.T=0 and "
                                + filterString + " AND " + strSoftwareIDCondition + " Order By ConfigNo";

                db.FillDataset(conn, CommandType.Text, strSQLQuery, ds, "ConfigMast");
            }
        }

        /// <summary>
        /// Filling UserConfig for a particular ConfigMast
        /// </summary>
        /// <param name="ds"></param>
        public void fillUserConfigByID(DataSet ds, string configMastID)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                // Loads the UserConfig rows of one ConfigMast entry, ordered by edt ascending.
                string strSQLQuery = "Select * from UserConfig where R=0 and T=0 and ConfigMastID='" + SqlText(configMastID) + "' Order By edt ";
                db.FillDataset(conn, CommandType.Text, strSQLQuery, ds, "UserConfig");
            }
        }

        public void fillConfigMast(DataSet ds)
        {
            DataBase db = new DataBase();
            string strSoftwareIDCondition = string.Empty;
            strSoftwareIDCondition = " AND (SoftwareIdList LIKE '" + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList LIKE '%," + Settings.softwareInfo.softwareId + ",%' OR SoftwareIdList IS NULL)";
            using (IDbConnection conn = db.GetConnection())
            {
                // Loads the Type 2 entries for this software, with the latest CDT first.
                db.FillDataset(conn, CommandType.Text, "Select * from ConfigMast where R=0 and T=0 AND TYPE = 2 "
                                + strSoftwareIDCondition + " Order By CDT DESC", ds, "ConfigMast");
            }
        }

        /// <summary>
        /// Get User Configuration for given configmast ID.
        /// </summary>
        /// <param name="configMastID"></param>
        /// <returns></returns>
        public DataSet getUserConfigByConfigMastID(string configMastID)
        {
            // Returns only the value columns of UserConfig for one ConfigMast entry, as a new
            // DataSet.
            string strSQLQuery = "SELECT UserConfigId, AcMastID, NumValue,  CharValue, DtValue, AcActID, AcSuperID, ConfigKindFieldName, ConfigKindFieldValue, CharSubValue "
                                + " FROM UserConfig  "
                                + " WHERE R = 0 AND T = 0 AND ConfigMastId =" + "'" + SqlText(configMastID) + "'";

            DataSet configSettings;
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                configSettings = db.ExecuteDataset(conn, CommandType.Text, strSQLQuery);
            }
            return configSettings;
        }

        public void fillConfigSub(DataSet ds, string configMastID)
        {
            // Loads the ConfigSub rows of one entry, ordered by PRINTORDER.
            string strSQLQuery = "SELECT * FROM ConfigSub "
                               + "WHERE R = 0 AND T = 0 AND ConfigmastID = '" + SqlText(configMastID) + "' "
                               + "ORDER BY PRINTORDER";
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                db.FillDataset(conn, CommandType.Text, strSQLQuery, ds, "ConfigSub");
            }
        }

        public bool postConfigSub(DataSet ds, EntryEnum entry)
        {
            DataBase db = new DataBase();
            IDbTransaction dbTran = null;
            try
            {
                // The flag is added only when absent, because ExtendedProperties throws on a
                // duplicate key. Unlike post, no prepare or tracking call runs here.
                if (!ds.ExtendedProperties.Contains("PrepareDSForUpdation"))
                {
                    ds.ExtendedProperties.Add("PrepareDSForUpdation", true);
                }
                using (IDbConnection conn = db.GetConnection())
                {
                    dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.UpdateDataset(ds, entry, dbTran, "ConfigSub", "ConfigSubId");
                    dbTran.Commit();
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions reach the caller without DALException wrapping, and finally disposes
                // the transaction.
                throw ex;
            }
            finally
            {
                if (dbTran != null) dbTran.Dispose();
            }
        }

        public void setSMSMailLastEdtTNo(string strNewTNo, string strCondi)
        {
            try
            {
                DataBase db = new DataBase();
                // Sets InnerLEDt to the server's current time with getdate() and InnerLTNo to the
                // new number. This applies to every SMSMast row with R = 0 that meets strCondi,
                // which must be a complete predicate.
                string strSQLQuery = "Update SMSMast Set InnerLEDt=getdate(), InnerLTNo='" + SqlText(strNewTNo) + "' where SMSMast.R=0 and " + strCondi;
                using (IDbConnection conn = db.GetConnection())
                {
                    IDbTransaction dbTran = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    db.ExecuteNonQuery(dbTran, CommandType.Text, strSQLQuery);
                    dbTran.Commit();
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped with no dataset attached.
                throw new DALException("Updataion failure", ex, null);
            }
        }

        #endregion
    }
}
