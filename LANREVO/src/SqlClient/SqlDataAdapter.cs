/*
 * Fills DataSet and DataTable objects from a SqlCommand. Each Fill asks the configured provider
 * factory for a new data adapter, gives it a provider command built from SelectCommand, runs the
 * fill and disposes the adapter. SelectCommand and its Connection must therefore be set first.
 */
using System;
using System.Data;
using System.Data.Common;

namespace LANREVO
{
    /// <summary>
    /// Fills tables from a LANREVO SqlCommand (see SqlConnection) through the provider's data adapter.
    /// </summary>
    public sealed class SqlDataAdapter : IDisposable
    {
        public SqlDataAdapter()
        {
        }

        public SqlDataAdapter(SqlCommand pSelectCommand)
        {
            SelectCommand = pSelectCommand;
        }

        public SqlDataAdapter(string pSelectCommandText, SqlConnection pConnection)
        {
            SelectCommand = new SqlCommand(pSelectCommandText, pConnection);
        }

        public SqlCommand SelectCommand { get; set; }

        private DbDataAdapter build()
        {
            DbDataAdapter lAdapter = DatabaseHandlers.DatabaseHandler.GetProviderFactory().CreateDataAdapter();
            lAdapter.SelectCommand = SelectCommand.Build();
            return lAdapter;
        }

        /// <summary>
        /// Returns the provider adapter's count of rows added or refreshed; DbDataAdapter.Fill
        /// opens a closed connection for the call and closes it again afterwards.
        /// </summary>
        public int Fill(DataSet pDataSet)
        {
            using (DbDataAdapter lAdapter = build())
            {
                return lAdapter.Fill(pDataSet);
            }
        }

        public int Fill(DataSet pDataSet, string pSrcTable)
        {
            using (DbDataAdapter lAdapter = build())
            {
                return lAdapter.Fill(pDataSet, pSrcTable);
            }
        }

        public int Fill(DataTable pDataTable)
        {
            using (DbDataAdapter lAdapter = build())
            {
                return lAdapter.Fill(pDataTable);
            }
        }

        public void Dispose()
        {
        }
    }
}
