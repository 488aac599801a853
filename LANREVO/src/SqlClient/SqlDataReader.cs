/*
 * Exposes a provider's DbDataReader under the LANREVO type that SqlCommand.ExecuteReader returns.
 * Each overridden member hands straight through to the wrapped reader. Positioning, type
 * conversion, exceptions on a wrong ordinal or a closed reader, and the effect of the
 * CommandBehavior passed to ExecuteReader are therefore all the provider's. Callers advance with
 * Read, move to later result sets with NextResult, and dispose the wrapper to dispose the provider
 * reader.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;

namespace LANREVO
{
    /// <summary>
    /// The rows a LANREVO SqlCommand reads (see SqlConnection): the provider's reader.
    /// </summary>
    public sealed class SqlDataReader : DbDataReader
    {
        private readonly DbDataReader mInner;

        /// <summary>
        /// Created by SqlCommand.ExecuteReader around the reader the provider command returned.
        /// </summary>
        internal SqlDataReader(DbDataReader pInner)
        {
            mInner = pInner;
        }

        public override object this[int ordinal] { get { return mInner[ordinal]; } }
        /// <summary>
        /// Name lookup, including whether it ignores case, follows the provider reader.
        /// </summary>
        public override object this[string name] { get { return mInner[name]; } }
        public override int Depth { get { return mInner.Depth; } }
        public override int FieldCount { get { return mInner.FieldCount; } }
        public override bool HasRows { get { return mInner.HasRows; } }
        public override bool IsClosed { get { return mInner.IsClosed; } }
        public override int RecordsAffected { get { return mInner.RecordsAffected; } }
        public override bool GetBoolean(int ordinal) { return mInner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return mInner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return mInner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return mInner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return mInner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return mInner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return mInner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return mInner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return mInner.GetDouble(ordinal); }
        /// <summary>
        /// Returns the wrapped reader's enumerator, so enumeration walks the provider's records.
        /// </summary>
        public override IEnumerator GetEnumerator() { return mInner.GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return mInner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return mInner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return mInner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return mInner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return mInner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return mInner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return mInner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return mInner.GetOrdinal(name); }
        public override DataTable GetSchemaTable() { return mInner.GetSchemaTable(); }
        public override string GetString(int ordinal) { return mInner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return mInner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return mInner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return mInner.IsDBNull(ordinal); }
        public override bool NextResult() { return mInner.NextResult(); }
        public override bool Read() { return mInner.Read(); }
        /// <summary>
        /// Closes the provider reader; with CommandBehavior.CloseConnection passed to
        /// ExecuteReader, the provider also closes the connection.
        /// </summary>
        public override void Close() { mInner.Close(); }

        /// <summary>
        /// With disposing true the wrapped reader is disposed. On the finalizer path (false) it is
        /// left alone, since managed objects must not be touched there. The base class gets its
        /// call in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mInner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
