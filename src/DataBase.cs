using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace DataAccess
{
    /// <summary>
    /// Runs the data-access classes' SQL on the database that the "DataAccess" entry
    /// of the application's connectionStrings names.
    /// </summary>
    public class DataBase
    {
        private const string connectionName = "DataAccess";
        private const string preparedFlag = "PrepareDSForUpdation";

        private readonly Database database = DatabaseFactory.CreateDatabase(connectionName);

        /// <summary>
        /// The rows that the last UpdateDataset wrote, for UpdateDataForHO to queue.
        /// </summary>
        private DataSet savedChanges;

        #region query

        /// <summary>
        /// An open connection to the configured database.
        /// </summary>
        public IDbConnection GetConnection()
        {
            IDbConnection conn = database.CreateConnection();
            conn.Open();
            return conn;
        }

        public DataSet ExecuteDataset(IDbConnection conn, CommandType commandType, string commandText)
        {
            DataSet ds = new DataSet();
            fill(createCommand(conn, commandType, commandText), ds, "Table");
            return ds;
        }

        public void FillDataset(IDbConnection conn, CommandType commandType, string commandText, DataSet ds, string tableName)
        {
            fill(createCommand(conn, commandType, commandText), ds, tableName);
        }

        /// <summary>
        /// Fills each table of ds that has the column idField with its rows whose idField is id.
        /// </summary>
        public void FillDatasetByID(DataSet ds, IDbConnection conn, string idField, string id)
        {
            foreach (DataTable table in ds.Tables)
            {
                if (table.Columns.Contains(idField))
                {
                    string query = "SELECT * FROM " + table.TableName + " WHERE " + idField + " = @p0";
                    fill(createCommand(conn, CommandType.Text, query, id), ds, table.TableName);
                }
            }
        }

        /// <summary>
        /// The first column of the first row; null when there is no row.
        /// </summary>
        public object ExecuteScalar(IDbConnection conn, CommandType commandType, string commandText, params object[] parameterValues)
        {
            using (DbCommand command = createCommand(conn, commandType, commandText, parameterValues))
            {
                return command.ExecuteScalar();
            }
        }

        public int ExecuteNonQuery(IDbConnection conn, CommandType commandType, string commandText)
        {
            using (DbCommand command = createCommand(conn, commandType, commandText))
            {
                return command.ExecuteNonQuery();
            }
        }

        public int ExecuteNonQuery(IDbTransaction tran, CommandType commandType, string commandText, params object[] parameterValues)
        {
            using (DbCommand command = createCommand(tran.Connection, commandType, commandText, parameterValues))
            {
                command.Transaction = (DbTransaction)tran;
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The database server's current date and time.
        /// </summary>
        public DateTime GetEntrydt()
        {
            using (IDbConnection conn = GetConnection())
            {
                return Convert.ToDateTime(ExecuteScalar(conn, CommandType.Text, "SELECT getdate()"));
            }
        }

        #endregion

        #region commands

        public void prepareDsForUpdation(DataSet ds, string tableName, EntryEnum entry)
        {
            prepareDsForUpdation(ds, entry, GetEntrydt(), tableName);
        }

        /// <summary>
        /// Stamps the changed rows of tableName (of every table where it is empty) with a new
        /// transaction number and the entry date; with EntryEnum.Delete every row is marked R = 1.
        /// </summary>
        public void prepareDsForUpdation(DataSet ds, EntryEnum entry, DateTime entryDt, string tableName)
        {
            foreach (DataTable table in ds.Tables)
            {
                if (tableName != string.Empty && string.Compare(table.TableName, tableName, true) != 0)
                    continue;
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted || (row.RowState == DataRowState.Unchanged && entry != EntryEnum.Delete))
                        continue;
                    setValue(row, "TNo", TranDB.getTranNo());
                    setValue(row, "EDT", entryDt);
                    if (row.RowState == DataRowState.Added)
                    {
                        setValue(row, "CDT", entryDt);
                        setValue(row, "R", 0);
                    }
                    if (entry == EntryEnum.Delete)
                        setValue(row, "R", 1);
                }
            }
            ds.ExtendedProperties[preparedFlag] = true;
        }

        public void TrackUpdate(DataSet ds, EntryEnum entry, IDbTransaction tran, string tableName, string idField)
        {
            trackUpdate(ds, entry, tableName, idField, Settings.userInfo.userId, string.Empty,
                Settings.locationInfo.locationID, Settings.companyInfo.ActivePHID);
        }

        public void TrackUpdate(DataSet ds, EntryEnum entry, IDbTransaction tran, string tableName, string userId, string entityId, string locationId, string phId)
        {
            trackUpdate(ds, entry, tableName, tableName + "Id", userId, entityId, locationId, phId);
        }

        /// <summary>
        /// Writes every changed row of every table of a prepared ds, keyed on idField for
        /// tableName and on the table's name + "Id" for the others.
        /// </summary>
        public void UpdateDataset(DataSet ds, EntryEnum entry, IDbTransaction tran, string tableName, string idField)
        {
            if (!true.Equals(ds.ExtendedProperties[preparedFlag]))
                throw new InvalidOperationException("The DataSet was not prepared for updation.");

            foreach (DataTable table in ds.Tables)
            {
                string key = string.Compare(table.TableName, tableName, true) == 0 ? idField : table.TableName + "Id";
                foreach (DataRow row in table.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        ExecuteNonQuery(tran, CommandType.Text, "DELETE FROM " + table.TableName + " WHERE " + key + " = @p0", recordId(row, key));
                    }
                    else if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                    {
                        List<object> values = new List<object>(row.ItemArray);
                        string[] columns = new string[values.Count];
                        string[] parameters = new string[values.Count];
                        for (int i = 0; i < columns.Length; i++)
                        {
                            columns[i] = table.Columns[i].ColumnName;
                            parameters[i] = "@p" + i;
                        }
                        string query;
                        if (row.RowState == DataRowState.Added)
                        {
                            query = "INSERT INTO " + table.TableName + " (" + string.Join(",", columns) + ") VALUES (" + string.Join(",", parameters) + ")";
                        }
                        else
                        {
                            for (int i = 0; i < columns.Length; i++)
                                columns[i] = columns[i] + " = " + parameters[i];
                            values.Add(row[key, DataRowVersion.Original]);
                            query = "UPDATE " + table.TableName + " SET " + string.Join(",", columns) + " WHERE " + key + " = @p" + columns.Length;
                        }
                        ExecuteNonQuery(tran, CommandType.Text, query, values.ToArray());
                    }
                }
            }
            savedChanges = ds.GetChanges();
            ds.AcceptChanges();
        }

        public void UpdateDataset(DataSet ds, EntryEnum entry, IDbTransaction tran)
        {
            UpdateDataset(ds, entry, tran, string.Empty, string.Empty);
        }

        /// <summary>
        /// Queues in DataForHo, for head office to collect, the rows of tableName that the last
        /// UpdateDataset wrote, or each of its rows where it wrote none of them.
        /// </summary>
        public void UpdateDataForHO(DataSet ds, EntryEnum entry, IDbTransaction tran, string tableName, string idField)
        {
            foreach (DataRow row in postedRows(ds, savedChanges, tableName))
            {
                ExecuteNonQuery(tran, CommandType.Text,
                    "INSERT INTO DataForHo (DataForHoId, TblName, RecId, Entry, IsSync, CDT, R, T) VALUES (@p0, @p1, @p2, @p3, 0, @p4, 0, 0)",
                    Guid.NewGuid().ToString("N"), tableName, recordId(row, idField), (int)entry, DateTime.Now);
            }
        }

        #endregion

        /// <summary>
        /// Puts in ds a LogMast table holding an audit row for each row of tableName that this change
        /// adds, edits or deletes, or for each of its rows where it changes none of them.
        /// </summary>
        private void trackUpdate(DataSet ds, EntryEnum entry, string tableName, string idField, string userId, string entityId, string locationId, string phId)
        {
            DataTable log = ds.Tables["LogMast"];
            if (log == null)
            {
                log = ds.Tables.Add("LogMast");
                log.Columns.Add("LogMastId", typeof(string));
                log.Columns.Add("TblName", typeof(string));
                log.Columns.Add("RecId", typeof(string));
                log.Columns.Add("Entry", typeof(int));
                log.Columns.Add("UserId", typeof(string));
                log.Columns.Add("EntityId", typeof(string));
                log.Columns.Add("LocId", typeof(string));
                log.Columns.Add("PHId", typeof(string));
                log.Columns.Add("Dt", typeof(DateTime));
                log.Columns.Add("LogDesc", typeof(string));
            }
            log.Clear();

            foreach (DataRow row in postedRows(ds, ds.GetChanges(), tableName))
                log.Rows.Add(Guid.NewGuid().ToString("N"), tableName, recordId(row, idField), (int)entry, userId, entityId, locationId, phId, DateTime.Now);
        }

        /// <summary>
        /// The rows of tableName in changes, or all its rows in ds where changes holds none; none where ds lacks it.
        /// </summary>
        private static IEnumerable postedRows(DataSet ds, DataSet changes, string tableName)
        {
            DataTable changed = changes == null ? null : changes.Tables[tableName];
            DataTable table = changed != null && changed.Rows.Count > 0 ? changed : ds.Tables[tableName];
            return table == null ? new DataRow[0] : (IEnumerable)table.Rows;
        }

        private static object recordId(DataRow row, string idField)
        {
            return row.RowState == DataRowState.Deleted ? row[idField, DataRowVersion.Original] : row[idField];
        }

        private static void setValue(DataRow row, string column, object value)
        {
            if (row.Table.Columns.Contains(column))
                row[column] = value;
        }

        private DbCommand createCommand(IDbConnection conn, CommandType commandType, string commandText, params object[] parameterValues)
        {
            DbCommand command = database.GetSqlStringCommand(commandText);
            command.CommandType = commandType;
            command.Connection = (DbConnection)conn;
            for (int i = 0; i < parameterValues.Length; i++)
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = parameterValues[i] ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private void fill(DbCommand command, DataSet ds, string tableName)
        {
            using (command)
            {
                DbDataAdapter adapter = database.DbProviderFactory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(ds, tableName);
            }
        }
    }
}
