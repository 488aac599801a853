/*
 * Runs one SQL statement or procedure through the provider connection held by a SqlConnection.
 * Each execution calls Build to make a fresh provider DbCommand from the current text, type,
 * timeout, transaction and parameters, then runs it. ExecuteNonQuery and ExecuteScalar also copy
 * output values back into the SqlParameter objects by position, then dispose the provider command.
 * Connection must be set before any execution, since Build reads Connection.Inner.
 */
using System;
using System.Data;
using System.Data.Common;

namespace LANREVO
{
    /// <summary>
    /// LANREVO's SQL command (see SqlConnection): each execution runs as a command of the connection's provider,
    /// with the parameters handed over by their DbType; output parameters get their values back.
    /// </summary>
    public sealed class SqlCommand : IDisposable
    {
        private readonly SqlParameterCollection mParameters = new SqlParameterCollection();

        public SqlCommand()
            : this("", null, null)
        {
        }

        public SqlCommand(string pCommandText)
            : this(pCommandText, null, null)
        {
        }

        public SqlCommand(string pCommandText, SqlConnection pConnection)
            : this(pCommandText, pConnection, null)
        {
        }

        public SqlCommand(string pCommandText, SqlConnection pConnection, SqlTransaction pTransaction)
        {
            CommandText = pCommandText;
            Connection = pConnection;
            Transaction = pTransaction;
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; } = CommandType.Text;

        /// <summary>
        /// Seconds, as DbCommand.CommandTimeout counts them; copied onto each provider command.
        /// </summary>
        public int CommandTimeout { get; set; } = 30;

        public SqlConnection Connection { get; set; }

        public SqlTransaction Transaction { get; set; }

        public SqlParameterCollection Parameters { get { return mParameters; } }

        /// <summary>
        /// Parameters are added to the provider command in collection order, which readOutput
        /// relies on to pair them by index.
        /// </summary>
        internal DbCommand Build()
        {
            DbCommand lCommand = Connection.Inner.CreateCommand();
            lCommand.CommandText = CommandText;
            lCommand.CommandType = CommandType;
            lCommand.CommandTimeout = CommandTimeout;
            if (Transaction != null)
            {
                lCommand.Transaction = Transaction.Inner;
            }
            foreach (SqlParameter lParameter in mParameters)
            {
                DbParameter lInner = lCommand.CreateParameter();
                lInner.ParameterName = lParameter.ParameterName;
                lInner.DbType = lParameter.DbType;
                lInner.Direction = lParameter.Direction;
                // Size 0 leaves the provider's own size in place, so only an explicit size is
                // passed on.
                if (lParameter.Size != 0)
                {
                    lInner.Size = lParameter.Size;
                }
                // A null Value is sent as DBNull.Value, so the parameter goes out as SQL NULL
                // rather than without a value.
                lInner.Value = lParameter.Value ?? DBNull.Value;
                lCommand.Parameters.Add(lInner);
            }
            return lCommand;
        }

        /// <summary>
        /// Runs after execution: every parameter whose direction is Output, InputOutput or
        /// ReturnValue takes the value now held by the provider parameter at the same index.
        /// </summary>
        private void readOutput(DbCommand pCommand)
        {
            for (int i = 0; i < mParameters.Count; i++)
            {
                if (mParameters[i].Direction != ParameterDirection.Input)
                {
                    mParameters[i].Value = pCommand.Parameters[i].Value;
                }
            }
        }

        public int ExecuteNonQuery()
        {
            using (DbCommand lCommand = Build())
            {
                int lResult = lCommand.ExecuteNonQuery();
                readOutput(lCommand);
                return lResult;
            }
        }

        public object ExecuteScalar()
        {
            using (DbCommand lCommand = Build())
            {
                object lResult = lCommand.ExecuteScalar();
                readOutput(lCommand);
                return lResult;
            }
        }

        public SqlDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public SqlDataReader ExecuteReader(CommandBehavior pBehavior)
        {
            // The returned reader wraps the provider reader; no output values are copied back on
            // this path.
            return new SqlDataReader(Build().ExecuteReader(pBehavior));
        }

        public void Dispose()
        {
        }
    }
}
