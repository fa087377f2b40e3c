using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.IO;
using DataAccess;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataAccess.Tests
{
    /// <summary>
    /// The test database: the SQLite file that App.config names, made anew from src/Schema.sql for each test class.
    /// </summary>
    public class TestDatabase
    {
        public TestDatabase()
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = ConfigurationManager.ConnectionStrings["DataAccess"].ConnectionString;
            File.Delete((string)builder["Data Source"]);
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
            Run(schema.Split(';'));
        }

        /// <summary>
        /// Runs plain SQL statements, such as the INSERTs that give a test its rows.
        /// </summary>
        public static void Run(params string[] statements)
        {
            DataBase db = new DataBase();
            using (IDbConnection conn = db.GetConnection())
            {
                foreach (string statement in statements)
                {
                    if (statement.Trim().Length > 0)
                        db.ExecuteNonQuery(conn, CommandType.Text, statement);
                }
            }
        }
    }
}
