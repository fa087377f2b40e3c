/*
 * Sets the session's user and location, builds and seeds the SQLite database on first run, then
 * prints a month's day book and a party search. Schema setup runs only when example.sqlite is
 * absent from the working directory, so the seed rows are inserted once and later runs read the
 * existing data. Both reads open their own connections through the data-access classes, after the
 * settings are in place.
 */
using System;
using System.Data;
using System.IO;
using Common;
using DataAccess;

namespace Example
{
    /// <summary>
    /// A short program that uses the data-access layer against the SQL Server stand-in (a SQLite file).
    /// </summary>
    class Program
    {
        static void Main()
        {
            // Settings is static and read by the data-access layer, so these must be set before
            // any query runs.
            Settings.userInfo.userId = "ADMIN";
            Settings.locationInfo.locationID = "L1";

            DataBase db = new DataBase();
            if (!File.Exists("example.sqlite"))
            {
                string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema.sql"));
                using (IDbConnection conn = db.GetConnection())
                {
                    // Every ';' ends a statement here, so Schema.sql must not hold one inside a
                    // statement; the blank piece after the last ';' is skipped below.
                    foreach (string statement in schema.Split(';'))
                    {
                        if (statement.Trim().Length > 0)
                            db.ExecuteNonQuery(conn, CommandType.Text, statement);
                    }
                    db.ExecuteNonQuery(conn, CommandType.Text, "INSERT INTO DayBookView (Dt, LocId, SecId, AcMastId, AcHeadId, AcSubId, AcShrinkType, VouchShrinkType, BillShrinkType, DescAcActId, Dr, Cr, VoucherId, Account, PrintOrder, Pname, Name, Narration) VALUES ('2026-04-02', 'L1', 'S1', 'AC1', 'H1', 'SUB1', 0, 0, 0, '#ACACTCASH', 500, 0, 'V1', 'Share capital', 1, 'Share capital', 'Ravi Kumar', 'Share paid')");
                    db.ExecuteNonQuery(conn, CommandType.Text, "INSERT INTO DayBookView (Dt, LocId, SecId, AcMastId, AcHeadId, AcSubId, AcShrinkType, VouchShrinkType, BillShrinkType, DescAcActId, Dr, Cr, VoucherId, Account, PrintOrder, Pname, Name, Narration) VALUES ('2026-04-03', 'L1', 'S1', 'AC2', 'H2', 'SUB2', 0, 0, 0, '#ACACTCASH', 0, 1200, 'V2', 'Deposits', 2, 'Deposits', 'Rani Devi', 'Deposit made')");
                    db.ExecuteNonQuery(conn, CommandType.Text, "INSERT INTO PartyList (PartyMastId, PartyNo, Pfix, VcNo, Sfix, MemberNo, Name, Add1, AskMem, T) VALUES ('P1', 'M-101', 'M-', 101, '', 'S-1', 'Ravi Kumar', 'Main Road', 1, 0)");
                    db.ExecuteNonQuery(conn, CommandType.Text, "INSERT INTO PartyList (PartyMastId, PartyNo, Pfix, VcNo, Sfix, MemberNo, Name, Add1, AskMem, T) VALUES ('P2', 'M-102', 'M-', 102, '', 'S-2', 'Rani Devi', 'Temple Street', 1, 0)");
                }
            }

            Console.WriteLine("Day book, April 2026:");
            // '#ALL' takes every section at location L1; the tests show the same value widens the
            // location too.
            DataSet dayBook = new AccountDB().getDayBook("2026-04-01", "2026-04-30", "L1", "#ALL", string.Empty);
            foreach (DataRow row in dayBook.Tables[0].Rows)
                Console.WriteLine("  {0:yyyy-MM-dd}  {1,-14} {2,-12} Dr {3,8:0.00}  Cr {4,8:0.00}", row["DT"], row["ACCOUNT"], row["NAME"], row["DR"], row["CR"]);

            string foundBy;
            // foundBy comes back from the search and is printed to show which way the text
            // matched.
            DataSet parties = new PartyDB().getListByPartyNoOrName("Ra", "PartyList.T = 0", out foundBy);
            Console.WriteLine("Parties found by {0} for \"Ra\":", foundBy);
            foreach (DataRow row in parties.Tables[0].Rows)
                Console.WriteLine("  {0,-6} {1,-12} {2}", row["PartyNo"], row["Name"], row["Add1"]);
        }
    }
}
