/*
 * Wraps the provider objects that DatabaseHandler's factory yields in classes carrying OLE DB's
 * member names, so callers written for OLE DB run unchanged. A connection creates commands on its
 * provider connection, and a command's parameters are added straight to the provider command. Each
 * Execute call first rebuilds the provider's CommandText from the text given at construction.
 * Parameters therefore have to be added before the command is executed, in the order their '?'
 * markers appear.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Text;
using DatabaseHandlers;
using OleDbType = System.Data.OleDb.OleDbType;

namespace LanteLio
{
    // LanteLio's connection, transaction, command, parameter and reader, by the OLE DB names its files use: declared in
    // this namespace, they are found before System.Data.OleDb's. Each holds the object of the provider that Lordalia.config
    // names, as Base's DatabaseHandlers chooses it (DatabaseHandler.GetProviderFactory: the SQL Server stand-in, SqlClient,
    // or OLE DB itself where it exists). The SQL keeps its positional '?' parameters; for a provider that takes named
    // ones each '?' becomes @p1, @p2 ... in the order the parameters were added.

    public class OleDbConnection : IDisposable
    {
        /// <summary>
        /// Internal so OleDbCommand can create its provider command on this same connection.
        /// </summary>
        internal readonly DbConnection mConnection;

        public OleDbConnection(string pConnectionString)
        {
            mConnection = DatabaseHandler.GetProviderFactory().CreateConnection();
            // The string goes to the chosen provider unchanged, so it must be written in that
            // provider's connection-string format.
            mConnection.ConnectionString = pConnectionString;
        }

        public ConnectionState State
        {
            get { return mConnection.State; }
        }

        public void Open()
        {
            mConnection.Open();
        }

        public OleDbTransaction BeginTransaction()
        {
            // A command joins this transaction only when the transaction is passed to
            // OleDbCommand's three-argument constructor.
            return new OleDbTransaction(mConnection.BeginTransaction());
        }

        public void Close()
        {
            mConnection.Close();
        }

        public void Dispose()
        {
            mConnection.Dispose();
        }
    }

    public class OleDbCommand : IDisposable
    {
        private readonly DbCommand mCommand;
        /// <summary>
        /// Kept as written because setCommandText rebuilds the provider's CommandText from it on
        /// every execute, so repeated executions number the parameters the same way.
        /// </summary>
        private readonly string mCommandText;
        private readonly OleDbParameterCollection mParameters;

        public OleDbCommand(string pCommandText, OleDbConnection pConnection)
        {
            mCommand = pConnection.mConnection.CreateCommand();
            mCommandText = pCommandText;
            // The collection adds straight to mCommand, so the parameters' order is the order of
            // the Add calls.
            mParameters = new OleDbParameterCollection(mCommand);
        }

        public OleDbCommand(string pCommandText, OleDbConnection pConnection, OleDbTransaction pTransaction) : this(pCommandText, pConnection)
        {
            mCommand.Transaction = pTransaction.mTransaction;
        }

        public CommandType CommandType
        {
            get { return mCommand.CommandType; }
            set { mCommand.CommandType = value; }
        }

        public OleDbParameterCollection Parameters
        {
            get { return mParameters; }
        }

        public OleDbDataReader ExecuteReader()
        {
            // Rewritten here rather than in the constructor so that parameters added after
            // construction are there to be renamed.
            setCommandText();
            return new OleDbDataReader(mCommand.ExecuteReader());
        }

        public int ExecuteNonQuery()
        {
            setCommandText();
            return mCommand.ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            setCommandText();
            return mCommand.ExecuteScalar();
        }

        public void Dispose()
        {
            mCommand.Dispose();
        }

        // OLE DB takes the text as written; another provider gets @pN for the Nth '?' outside quotes and brackets.
        private void setCommandText()
        {
            // Stored-procedure and table commands, and the OLE DB provider itself (recognised by
            // its type name), keep the text and the parameter names as they are.
            if (mCommand.CommandType != CommandType.Text || mCommand.GetType().FullName == "System.Data.OleDb.OleDbCommand")
            {
                mCommand.CommandText = mCommandText;
                return;
            }
            StringBuilder lText = new StringBuilder();
            // lQuote is the character that ends the current quoted string or bracketed name, or
            // '\0' outside one; a doubled quote such as 'O''Brien' closes and reopens, so its
            // contents stay skipped.
            char lQuote = '\0';
            int lCount = 0;
            foreach (char c in mCommandText)
            {
                if (lQuote != '\0')
                {
                    if (c == lQuote)
                    {
                        lQuote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    lQuote = c;
                }
                else if (c == '[')
                {
                    lQuote = ']';
                }
                else if (c == '?')
                {
                    // The Nth '?' renames parameter N-1 to @pN, replacing the name given at Add:
                    // WHERE A = ? AND B = '?' AND [C?] = ? becomes WHERE A = @p1 AND B = '?' AND
                    // [C?] = @p2. Each '?' needs a parameter at its index.
                    mCommand.Parameters[lCount].ParameterName = "@p" + (++lCount);
                    lText.Append("@p" + lCount);
                    continue;
                }
                lText.Append(c);
            }
            mCommand.CommandText = lText.ToString();
        }
    }

    public class OleDbTransaction
    {
        /// <summary>
        /// Internal so OleDbCommand's constructor can attach it to the provider command.
        /// </summary>
        internal readonly DbTransaction mTransaction;

        internal OleDbTransaction(DbTransaction pTransaction)
        {
            mTransaction = pTransaction;
        }

        public void Commit()
        {
            mTransaction.Commit();
        }
    }

    public class OleDbParameter
    {
        /// <summary>
        /// Internal; the caller sets Value through this wrapper, which writes straight to the
        /// parameter already added to the command.
        /// </summary>
        internal readonly DbParameter mParameter;

        internal OleDbParameter(DbParameter pParameter)
        {
            mParameter = pParameter;
        }

        public object Value
        {
            get { return mParameter.Value; }
            set { mParameter.Value = value; }
        }
    }

    public class OleDbParameterCollection
    {
        private readonly DbCommand mCommand;

        internal OleDbParameterCollection(DbCommand pCommand)
        {
            mCommand = pCommand;
        }

        public OleDbParameter Add(string pName, OleDbType pType)
        {
            DbParameter lParameter = mCommand.CreateParameter();
            lParameter.ParameterName = pName;
            // OLE DB types not listed here leave DbType at the provider's default.
            switch (pType)
            {
                case OleDbType.Date: lParameter.DbType = DbType.DateTime; break;
                case OleDbType.Currency: lParameter.DbType = DbType.Currency; break;
                case OleDbType.VarChar: lParameter.DbType = DbType.AnsiString; break;
                case OleDbType.VarWChar: lParameter.DbType = DbType.String; break;
                case OleDbType.Integer: lParameter.DbType = DbType.Int32; break;
                case OleDbType.Boolean: lParameter.DbType = DbType.Boolean; break;
                case OleDbType.Double: lParameter.DbType = DbType.Double; break;
                case OleDbType.VarBinary: lParameter.DbType = DbType.Binary; break;
                case OleDbType.Guid: lParameter.DbType = DbType.Guid; break;
            }
            mCommand.Parameters.Add(lParameter);
            return new OleDbParameter(lParameter);
        }

        public OleDbParameter AddWithValue(string pName, object pValue)
        {
            // No DbType is set here; the type comes from the provider's handling of pValue.
            DbParameter lParameter = mCommand.CreateParameter();
            lParameter.ParameterName = pName;
            lParameter.Value = pValue;
            mCommand.Parameters.Add(lParameter);
            return new OleDbParameter(lParameter);
        }
    }

    public class OleDbDataReader : IDisposable
    {
        /// <summary>
        /// Every method forwards to the provider reader with the same column ordinal, so its
        /// conversions and exceptions are the provider's.
        /// </summary>
        private readonly DbDataReader mReader;

        internal OleDbDataReader(DbDataReader pReader)
        {
            mReader = pReader;
        }

        public bool Read() { return mReader.Read(); }
        public void Close() { mReader.Close(); }
        public void Dispose() { mReader.Dispose(); }
        public bool IsDBNull(int i) { return mReader.IsDBNull(i); }
        public object GetValue(int i) { return mReader.GetValue(i); }
        public string GetString(int i) { return mReader.GetString(i); }
        public int GetInt32(int i) { return mReader.GetInt32(i); }
        public short GetInt16(int i) { return mReader.GetInt16(i); }
        public bool GetBoolean(int i) { return mReader.GetBoolean(i); }
        public DateTime GetDateTime(int i) { return mReader.GetDateTime(i); }
        public decimal GetDecimal(int i) { return mReader.GetDecimal(i); }
        public double GetDouble(int i) { return mReader.GetDouble(i); }
        public float GetFloat(int i) { return mReader.GetFloat(i); }
        public Guid GetGuid(int i) { return mReader.GetGuid(i); }
    }
}
