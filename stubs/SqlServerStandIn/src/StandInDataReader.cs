// Stand-in for Microsoft SQL Server (SqlDataReader): passes PostgreSQL's rows through as SQL Server would give them:
// column names as the query or schema spells them, bit columns (stored as smallint) as bool, tinyint columns and the
// MAX/MIN of one (marked standin_tinyint by the translator) as byte, and the typed getters
// converting between number types (COUNT/SUM give bigint/numeric in PostgreSQL, int/decimal in SQL Server).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace SqlServerStandIn
{
    public sealed class StandInDataReader : DbDataReader
    {
        readonly DbDataReader inner;
        readonly Dictionary<string, string> names;
        readonly StandInCatalog catalog;
        readonly StandInConnection closeWith;
        readonly int recordsAffected;
        bool[] bits, tiny;
        string[] colNames;

        internal StandInDataReader(DbDataReader inner, Dictionary<string, string> names, StandInCatalog catalog, StandInConnection closeWith, int recordsAffected)
        {
            this.inner = inner; this.names = names; this.catalog = catalog; this.closeWith = closeWith; this.recordsAffected = recordsAffected;
            Describe();
        }

        void Describe()
        {
            int n = inner.IsClosed ? 0 : inner.FieldCount;
            bits = new bool[n];
            tiny = new bool[n];
            colNames = new string[n];
            for (int i = 0; i < n; i++)
            {
                string raw = inner.GetName(i);
                string name;
                if (raw == "?column?" || raw.StartsWith("standin_")) colNames[i] = "";   // SQL Server gives an unnamed expression no name
                else if (names != null && names.TryGetValue(raw, out name) && string.Equals(name, raw, StringComparison.OrdinalIgnoreCase)) colNames[i] = name;
                else if (catalog != null && catalog.Names.TryGetValue(raw, out name)) colNames[i] = name;
                else colNames[i] = raw;
                Type t = inner.GetFieldType(i);
                bits[i] = catalog != null && (t == typeof(short) || t == typeof(int)) && catalog.BitColumns.Contains(raw);
                tiny[i] = catalog != null && t == typeof(short) && (catalog.TinyIntColumns.Contains(raw) || raw == "standin_tinyint");
            }
        }

        object Raw(int i) { return inner.GetValue(i); }

        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.IsClosed ? 0 : inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return recordsAffected >= 0 ? recordsAffected : inner.RecordsAffected; } }
        public override int VisibleFieldCount { get { return FieldCount; } }

        public override bool Read() { return inner.Read(); }
        public override bool NextResult() { bool r = inner.NextResult(); Describe(); return r; }
        public override void Close()
        {
            inner.Close();
            if (closeWith != null) closeWith.Close();
        }
        protected override void Dispose(bool disposing) { if (disposing) Close(); base.Dispose(disposing); }

        public override string GetName(int ordinal) { return colNames[ordinal]; }
        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < colNames.Length; i++) if (colNames[i] == name) return i;
            for (int i = 0; i < colNames.Length; i++) if (string.Equals(colNames[i], name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }
        public override string GetDataTypeName(int ordinal) { return bits[ordinal] ? "bit" : tiny[ordinal] ? "tinyint" : inner.GetDataTypeName(ordinal); }
        public override Type GetFieldType(int ordinal) { return bits[ordinal] ? typeof(bool) : tiny[ordinal] ? typeof(byte) : inner.GetFieldType(ordinal); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }

        public override object GetValue(int ordinal)
        {
            object v = Raw(ordinal);
            if (bits[ordinal] && !(v is DBNull)) return Convert.ToInt64(v) != 0;
            if (tiny[ordinal] && !(v is DBNull)) return Convert.ToByte(v);
            return v;
        }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        static InvalidCastException NullCast(int i) { return new InvalidCastException("Data is Null. This method or property cannot be called on Null values. (column " + i + ")"); }
        object NotNull(int i) { object v = Raw(i); if (v is DBNull) throw NullCast(i); return v; }

        /// <summary>
        /// Any non-null value is turned into a bool, whereas SqlDataReader.GetBoolean throws
        /// InvalidCastException on a column that is not bit.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return StandInParameter.ToBool(NotNull(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(NotNull(ordinal)); }
        /// <summary>
        /// A bool value also reads as 1 or 0 in these integer getters, where SqlDataReader would
        /// throw InvalidCastException.
        /// </summary>
        public override short GetInt16(int ordinal) { object v = NotNull(ordinal); return v is bool ? (short)((bool)v ? 1 : 0) : Convert.ToInt16(v); }
        public override int GetInt32(int ordinal) { object v = NotNull(ordinal); return v is bool ? ((bool)v ? 1 : 0) : Convert.ToInt32(v); }
        public override long GetInt64(int ordinal) { object v = NotNull(ordinal); return v is bool ? ((bool)v ? 1 : 0) : Convert.ToInt64(v); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(NotNull(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(NotNull(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(NotNull(ordinal)); }
        public override DateTime GetDateTime(int ordinal)
        {
            object v = NotNull(ordinal);
            if (v is DateTime) return (DateTime)v;
            if (v is DateTimeOffset) return ((DateTimeOffset)v).LocalDateTime;
            // Text is parsed as a date here, which SqlDataReader.GetDateTime would refuse with
            // InvalidCastException.
            if (v is string) return DateTime.Parse((string)v, CultureInfo.InvariantCulture);
            return Convert.ToDateTime(v);
        }
        public override Guid GetGuid(int ordinal)
        {
            object v = NotNull(ordinal);
            if (v is Guid) return (Guid)v;
            if (v is byte[]) return new Guid((byte[])v);
            return new Guid(Convert.ToString(v));
        }
        public override string GetString(int ordinal)
        {
            object v = NotNull(ordinal);
            // A non-string value is converted to text, with Guids in upper case.
            // SqlDataReader.GetString throws InvalidCastException on columns that are not strings.
            if (v is string) return (string)v;
            if (v is Guid) return ((Guid)v).ToString().ToUpperInvariant();
            return Convert.ToString(GetValue(ordinal), CultureInfo.CurrentCulture);
        }
        /// <summary>
        /// Gives the first character of a string, whereas SqlDataReader.GetChar throws
        /// NotSupportedException.
        /// </summary>
        public override char GetChar(int ordinal) { object v = NotNull(ordinal); return v is string ? ((string)v)[0] : Convert.ToChar(v); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var b = (byte[])NotNull(ordinal);
            if (buffer == null) return b.Length;
            int n = (int)Math.Max(0, Math.Min(length, b.Length - dataOffset));
            Array.Copy(b, dataOffset, buffer, bufferOffset, n);
            return n;
        }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            var s = GetString(ordinal);
            if (buffer == null) return s.Length;
            int n = (int)Math.Max(0, Math.Min(length, s.Length - dataOffset));
            s.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
        public override DataTable GetSchemaTable()
        {
            var t = inner.GetSchemaTable();
            if (t == null) return null;
            for (int i = 0; i < t.Rows.Count && i < colNames.Length; i++)
            {
                t.Rows[i]["ColumnName"] = colNames[i];
                if (bits[i] && t.Columns.Contains("DataType")) t.Rows[i]["DataType"] = typeof(bool);
                if (tiny[i] && t.Columns.Contains("DataType")) t.Rows[i]["DataType"] = typeof(byte);
            }
            return t;
        }
    }
}
