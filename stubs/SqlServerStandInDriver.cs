// SQL Server stand-in: the NHibernate driver over SQLite (Microsoft.Data.Sqlite).
// The product runs on Microsoft SQL Server; these machines have SQLite instead. Use it with
// NHibernate's SQLiteDialect and hbm2ddl.keywords = none.
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;
using NHibernate.Driver;

namespace SqlServerStandIn
{
    /// <summary>
    /// NHibernate driver over SQLite that runs the T-SQL the component sends (see
    /// <see cref="TSqlCommand"/>). Foreign keys are enforced, as on SQL Server.
    /// </summary>
    public class SqlServerStandInDriver : DriverBase
    {
        public override bool UseNamedPrefixInSql => true;

        public override bool UseNamedPrefixInParameter => true;

        public override string NamedPrefix => "@";

        public override bool SupportsMultipleOpenReaders => false;

        public override bool SupportsMultipleQueries => true;

        public override bool SupportsNullEnlistment => false;

        public override DbConnection CreateConnection()
        {
            SqliteConnection connection = new SqliteConnection();
            connection.StateChange += EnforceForeignKeys;
            return connection;
        }

        public override DbCommand CreateCommand()
        {
            return new TSqlCommand();
        }

        private static void EnforceForeignKeys(object sender, StateChangeEventArgs e)
        {
            if (e.OriginalState == ConnectionState.Closed && e.CurrentState == ConnectionState.Open)
            {
                using (SqliteCommand command = ((SqliteConnection)sender).CreateCommand())
                {
                    command.CommandText = "PRAGMA foreign_keys = ON";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
