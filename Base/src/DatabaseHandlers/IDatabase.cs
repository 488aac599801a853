/*
 * Sets the call order for database work: open a handler, call CreateCommand, add parameters, then
 * run one Execute method, all inside a using block so the connection is disposed. The null-safe
 * getters then read the current reader row by column ordinal.
 */
using System;
using System.Data;
using System.Data.Common;

namespace DatabaseHandlers.DatabaseInterface
{
    /// <summary>
    /// One database connection with one current command. Handed out by DatabaseHandler.GetDatabaseHandler
    /// and used in a using block; the null-safe getters read a column of a reader by ordinal.
    /// </summary>
    public interface IDatabase : IDisposable
    {
        void CreateCommand(string sql);
        void CreateCommand(string sql, DbTransaction transaction);
        void AddParameter(string name, DbType dbType, object value);
        void AddParameter(string name, DbType dbType, object value, ParameterDirection direction);
        void SetCommandTimeout(int timeout = 0);
        void SetCommandType(CommandType commandType);
        DbDataReader ExecuteReader();
        /// <summary>
        /// Returns the affected row count; Save and Delete treat zero rows as failure.
        /// </summary>
        int ExecuteNonQuery();
        object ExecuteScalar();
        DbTransaction BeginTransaction();
        DbDataAdapter CreateAdapter();
        string Database();
        string DataSource();
        void OpenConnection();
        void CloseConnection();

        /// <summary>
        /// Ordinals follow the column order of the SELECT, so 0 is the first column.
        /// </summary>
        int SQLGetId(IDataReader reader, int ordinal = 0);
        long SQLGetLongId(IDataReader reader, int ordinal);
        int SQLGetZeroId(IDataReader reader, int ordinal);
        string SQLGetString(IDataReader reader, int ordinal, string defaultValue = "");
        string SQLGetStringMax(IDataReader reader, int ordinal, int maxLength);
        decimal SQLGetDecimal(IDataReader reader, int ordinal);
        DateTime SQLGetDateTime(IDataReader reader, int ordinal);
        bool SQLGetBoolean(IDataReader reader, int ordinal);
        Guid SQLGetGuid(IDataReader reader, int ordinal);
    }
}
