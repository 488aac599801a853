/*
 * Wraps the provider transaction that LANREVO's SqlConnection begins. Commit, rollback, isolation
 * level and dispose go straight to that transaction, while Connection reports the wrapping
 * SqlConnection instead of the provider's connection.
 */
using System;
using System.Data;
using System.Data.Common;

namespace LANREVO
{
    /// <summary>
    /// A transaction on LANREVO's SqlConnection (see SqlConnection): the chosen provider's transaction.
    /// </summary>
    public sealed class SqlTransaction : IDisposable
    {
        /// <summary>
        /// The wrapper the transaction was begun on, returned by Connection in place of the
        /// provider's DbConnection.
        /// </summary>
        private readonly SqlConnection mConnection;

        internal DbTransaction Inner { get; private set; }

        internal SqlTransaction(SqlConnection pConnection, DbTransaction pInner)
        {
            mConnection = pConnection;
            Inner = pInner;
        }

        /// <summary>Null once committed or rolled back, as SqlClient's.</summary>
        public SqlConnection Connection { get { return Inner.Connection == null ? null : mConnection; } }

        public IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public void Commit()
        {
            Inner.Commit();
        }

        public void Rollback()
        {
            Inner.Rollback();
        }

        public void Rollback(string pTransactionName)
        {
            // The name is not passed on; the whole provider transaction rolls back.
            Inner.Rollback();
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }
}
