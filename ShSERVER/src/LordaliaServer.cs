using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
using BelraBex;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;
using static BelraBex.Enums;

namespace ShSERVER
{
    /// <summary>
    /// The server side of ILordaliaServer, the service the client reaches through SdlDB.DBServer. Each operation runs
    /// the BelraBex code of the same job: operations with a server method of the same name call it (an instance
    /// method on the object the client sends, which goes back to the client when the parameter is ref); Load*/Save*
    /// wrap the BelraBex classes; the generic data operations run the client's SQL through DatabaseHandlers.
    /// One instance per call; calls run side by side.
    /// </summary>
    [ServiceBehavior(Name = "LordaliaServer", Namespace = "http://tempuri.org/", InstanceContextMode = InstanceContextMode.PerCall, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class LordaliaServer : ILordaliaServer
    {
        /// <summary>The fault of an operation whose server side is not written yet.</summary>
        private static FaultException NotOnServer(string pOperation)
        {
            return new FaultException("The operation " + pOperation + " is not available on this server.");
        }

        /// <summary>Adds the client's parameters (DBParam: name, DbType, value) to the current command.</summary>
        private static void AddParameters(IDatabase pDB, List<DBParam> pParams)
        {
            if (pParams == null)
            {
                return;
            }
            foreach (DBParam lParam in pParams)
            {
                pDB.AddParameter(lParam.Name, lParam.DBType, lParam.Value ?? DBNull.Value, ParameterDirection.Input);
            }
        }

        private static DataSet FillDataSet(string pSQL, List<DBParam> pParams, CommandType pCommandType)
        {
            DataSet lDataSet = new DataSet();
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(pSQL, null);
                lDB.SetCommandType(pCommandType);
                lDB.SetCommandTimeout(0);
                AddParameters(lDB, pParams);
                DbDataAdapter lAdapter = lDB.CreateAdapter();
                lAdapter.Fill(lDataSet);
            }
            return lDataSet;
        }

        private static int Execute(string pSQL, List<DBParam> pParams, CommandType pCommandType)
        {
            using (IDatabase lDB = DatabaseHandler.GetDatabaseHandler())
            {
                lDB.CreateCommand(pSQL, null);
                lDB.SetCommandType(pCommandType);
                lDB.SetCommandTimeout(0);
                AddParameters(lDB, pParams);
                return lDB.ExecuteNonQuery();
            }
        }

        #region Generic data operations: the client's SQL through DatabaseHandlers

        public DataSet GetDataSet1(string p1)
        {
            return FillDataSet(p1, null, CommandType.Text);
        }

        public DataSet GetDataSet2(string p1, List<DBParam> p2)
        {
            return FillDataSet(p1, p2, CommandType.Text);
        }

        public DataSet GetDataSetStoredProcedure2(string p1, List<DBParam> p2)
        {
            return FillDataSet(p1, p2, CommandType.StoredProcedure);
        }

        public int SetDataSet1(string p1)
        {
            return Execute(p1, null, CommandType.Text);
        }

        public void SetDataSet2(string p1, List<DBParam> p2)
        {
            Execute(p1, p2, CommandType.Text);
        }

        public void SetDataSetStoredProcedure1(string p1)
        {
            Execute(p1, null, CommandType.StoredProcedure);
        }

        public int CountRows(string p1, string p2)
        {
            return SBase.Utils.CountRows(p1, p2);
        }

        public int CountRows1(string p1, DateTime p2, string p3, string p4)
        {
            return SBase.Utils.CountRows(p1, p2, p3, p4);
        }

        public int CountRows2(string p1, DateTime p2, DateTime p3, string p4, string p5, string p6)
        {
            return SBase.Utils.CountRows(p1, p2, p3, p4, p5, p6);
        }

        #endregion
    }
}
