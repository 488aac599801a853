using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// The support SQL viewer's result: the select statement is run on the server and its rows shown read-only.
    /// (FennolioSemperSupport lets only select statements through, after the support password.)
    /// </summary>
    public class SuhTableForm : FormTemplate
    {
        private DataGridView dataGridViewResult;

        public SuhTableForm(string pSql)
        {
            dataGridViewResult = new DataGridView { Name = "dataGridViewResult", Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false };
            Button lCloseButton = new Button { Name = "CloseButton", Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.Cancel };
            Controls.Add(dataGridViewResult);
            Controls.Add(lCloseButton);
            CancelButton = lCloseButton;
            ClientSize = new Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;
            Name = "SuhTableForm";
            Text = "Table";
            try
            {
                DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(pSql));
                dataGridViewResult.DataSource = lTable;
                Text = "Table - " + (lTable == null ? 0 : lTable.Rows.Count) + " row(s)";
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
