/*
 * Holds one command parameter as a name, value, direction, size and SQL Server type. The type is
 * either set explicitly or, with the name and value constructor, inferred by typeOf from the
 * value's runtime type. SqlCommand.Build later reads DbType, which maps that type onto the
 * provider-neutral DbType handed to the provider. Changing Value afterwards never changes the
 * type.
 */
using System;
using System.Data;

namespace LANREVO
{
    /// <summary>
    /// A parameter of LANREVO's SqlCommand (see SqlConnection), typed by SqlDbType; handed to the chosen
    /// provider with the matching DbType when the command runs.
    /// </summary>
    public sealed class SqlParameter
    {
        /// <summary>
        /// Default type, which DbType maps to DbType.String.
        /// </summary>
        private SqlDbType mSqlDbType = SqlDbType.NVarChar;

        public SqlParameter()
        {
        }

        public SqlParameter(string pParameterName, SqlDbType pDbType)
        {
            ParameterName = pParameterName;
            SqlDbType = pDbType;
        }

        public SqlParameter(string pParameterName, SqlDbType pDbType, int pSize)
            : this(pParameterName, pDbType)
        {
            Size = pSize;
        }

        public SqlParameter(string pParameterName, object pValue)
        {
            ParameterName = pParameterName;
            Value = pValue;
            // Null and DBNull carry no type to infer, so the default NVarChar stays.
            if (pValue != null && pValue != DBNull.Value)
            {
                mSqlDbType = typeOf(pValue);
            }
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }

        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;

        /// <summary>
        /// 0 means unset: Build then leaves the provider parameter's size alone.
        /// </summary>
        public int Size { get; set; }

        public bool IsNullable { get; set; }

        public SqlDbType SqlDbType
        {
            get { return mSqlDbType; }
            set { mSqlDbType = value; }
        }

        /// <summary>
        /// Types not listed, such as NVarChar, VarChar, Char, Text or Xml, fall to DbType.String.
        /// Several SQL types share one DbType, so Money and Decimal both become DbType.Decimal.
        /// </summary>
        public DbType DbType
        {
            get
            {
                switch (mSqlDbType)
                {
                    case SqlDbType.BigInt: return DbType.Int64;
                    case SqlDbType.Int: return DbType.Int32;
                    case SqlDbType.SmallInt: return DbType.Int16;
                    case SqlDbType.TinyInt: return DbType.Byte;
                    case SqlDbType.Bit: return DbType.Boolean;
                    case SqlDbType.Decimal: case SqlDbType.Money: case SqlDbType.SmallMoney: return DbType.Decimal;
                    case SqlDbType.Float: return DbType.Double;
                    case SqlDbType.Real: return DbType.Single;
                    case SqlDbType.Date: return DbType.Date;
                    case SqlDbType.Time: return DbType.Time;
                    case SqlDbType.DateTime: case SqlDbType.SmallDateTime: case SqlDbType.DateTime2: return DbType.DateTime;
                    case SqlDbType.DateTimeOffset: return DbType.DateTimeOffset;
                    case SqlDbType.UniqueIdentifier: return DbType.Guid;
                    case SqlDbType.Binary: case SqlDbType.VarBinary: case SqlDbType.Image: case SqlDbType.Timestamp: return DbType.Binary;
                    default: return DbType.String;
                }
            }
        }

        /// <summary>
        /// Matches on TypeCode first; byte[] and Guid have TypeCode.Object, so they are caught in
        /// the default branch. Example: 5 (Int32) gives Int and then DbType.Int32, and a Guid gives
        /// UniqueIdentifier. A DateTimeOffset or a char gives NVarChar and so DbType.String.
        /// </summary>
        private static SqlDbType typeOf(object pValue)
        {
            switch (Type.GetTypeCode(pValue.GetType()))
            {
                case TypeCode.Int64: return SqlDbType.BigInt;
                case TypeCode.Int32: return SqlDbType.Int;
                case TypeCode.Int16: return SqlDbType.SmallInt;
                case TypeCode.Byte: return SqlDbType.TinyInt;
                case TypeCode.Boolean: return SqlDbType.Bit;
                case TypeCode.Decimal: return SqlDbType.Decimal;
                case TypeCode.Double: return SqlDbType.Float;
                case TypeCode.Single: return SqlDbType.Real;
                case TypeCode.DateTime: return SqlDbType.DateTime;
                default:
                    if (pValue is byte[]) return SqlDbType.VarBinary;
                    if (pValue is Guid) return SqlDbType.UniqueIdentifier;
                    return SqlDbType.NVarChar;
            }
        }
    }
}
