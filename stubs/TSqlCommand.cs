// SQL Server stand-in: a SQLite command that takes T-SQL.
// The product runs on Microsoft SQL Server; these machines have SQLite instead.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    /// <summary>
    /// A SQLite command whose text is translated from T-SQL when it is set, whose GUID parameters
    /// are stored as lower-case text (so that GUID columns compare and read back as on SQL Server),
    /// and whose readers report the BIT columns of the T-SQL as booleans.
    /// </summary>
    internal class TSqlCommand : SqliteCommand
    {
        private ISet<int> bitColumns = new HashSet<int>();

        public override string CommandText
        {
            get { return base.CommandText; }
            set { base.CommandText = TSqlTranslator.Translate(value, out bitColumns); }
        }

        public override int ExecuteNonQuery()
        {
            StoreGuidsAsText();
            return base.ExecuteNonQuery();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            StoreGuidsAsText();
            DbDataReader reader = base.ExecuteDbDataReader(behavior);
            return bitColumns.Count == 0 ? reader : new TSqlDataReader(reader, bitColumns);
        }

        private void StoreGuidsAsText()
        {
            foreach (SqliteParameter parameter in Parameters)
            {
                if (parameter.Value is Guid guid)
                {
                    parameter.SqliteType = SqliteType.Text;
                    parameter.Value = guid.ToString();
                }
            }
        }
    }
}
