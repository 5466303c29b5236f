// SQL Server stand-in: a data reader that types T-SQL BIT columns as booleans.
// The product runs on Microsoft SQL Server; these machines have SQLite instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace SqlServerStandIn
{
    /// <summary>
    /// Reads through a SQLite reader and returns the given columns as booleans, as SQL Server
    /// returns a BIT column.
    /// </summary>
    internal class TSqlDataReader : DbDataReader
    {
        private readonly DbDataReader reader;
        private readonly ISet<int> bitColumns;

        public TSqlDataReader(DbDataReader reader, ISet<int> bitColumns)
        {
            this.reader = reader;
            this.bitColumns = bitColumns;
        }

        public override object this[int ordinal] => GetValue(ordinal);

        public override object this[string name] => GetValue(GetOrdinal(name));

        public override int Depth => reader.Depth;

        public override int FieldCount => reader.FieldCount;

        public override bool HasRows => reader.HasRows;

        public override bool IsClosed => reader.IsClosed;

        public override int RecordsAffected => reader.RecordsAffected;

        public override bool GetBoolean(int ordinal) => bitColumns.Contains(ordinal) ? reader.GetInt64(ordinal) != 0 : reader.GetBoolean(ordinal);

        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

        public override char GetChar(int ordinal) => reader.GetChar(ordinal);

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

        public override string GetDataTypeName(int ordinal) => bitColumns.Contains(ordinal) ? "BIT" : reader.GetDataTypeName(ordinal);

        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);

        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);

        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);

        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        public override Type GetFieldType(int ordinal) => bitColumns.Contains(ordinal) ? typeof(bool) : reader.GetFieldType(ordinal);

        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);

        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);

        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);

        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);

        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);

        public override string GetName(int ordinal) => reader.GetName(ordinal);

        public override int GetOrdinal(string name) => reader.GetOrdinal(name);

        public override string GetString(int ordinal) => reader.GetString(ordinal);

        public override object GetValue(int ordinal)
        {
            // Only the positions that TSqlTranslator found in the select list become booleans. Any
            // other column comes back as SQLite stores it, as an integer, and that includes a BIT
            // table column read directly. SQL Server returns a bool for every BIT column.
            if (bitColumns.Contains(ordinal) && !reader.IsDBNull(ordinal))
            {
                return reader.GetInt64(ordinal) != 0;
            }

            return reader.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
            {
                values[i] = GetValue(i);
            }

            return count;
        }

        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);

        public override bool NextResult() => reader.NextResult();

        public override bool Read() => reader.Read();

        public override void Close() => reader.Close();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                reader.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
