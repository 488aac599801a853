/*
 * Loads one stored opening balance by ID from either the month-end or the day-end table and shows
 * it for editing. The constructor does the read and fills the text boxes, so the fields hold the
 * stored amounts even when the user cancels. Only OKButton_Click changes the fields afterwards.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    /// <summary>
    /// Changes the opening balance of a day-end (SdSalesRecon) or a month-end (SdlMonthEnds). It shows the
    /// stored opening balance (and, for a day-end, the debtors ledger opening) and returns OK with the
    /// amounts entered in value and DebtorLedgerOpening; the caller then stores and carries them forward.
    /// </summary>
    public class SuhOpeningBalance : FormTemplate
    {
        public decimal value;
        public decimal DebtorLedgerOpening;
        private Label OpeningLabel;
        private TextBox OpeningTextBox;
        private Label DebtorLabel;
        private TextBox DebtorTextBox;
        private Button OKButton;
        private Button CancelBtn;

        public SuhOpeningBalance(int pID, bool pIsMonthEnd)
        {
            InitializeComponent();
            Text = (pIsMonthEnd ? "Month End " : "Day End ") + pID.ToString() + " Opening Balance";
            DebtorLabel.Visible = DebtorTextBox.Visible = !pIsMonthEnd;
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam() { Name = "@ID", DBType = DbType.Int32, Value = pID });
            // The month-end query selects a constant 0 as its second column, so both queries
            // return two columns and the same row reads below serve both.
            string lSQL = pIsMonthEnd ? "SELECT OpenBalance, 0 FROM SdlMonthEnds WHERE MonthEndID=@ID"
                                      : "SELECT OpeningBalance, DebtorLedger_Opening FROM SdSalesRecon WHERE SalesReconID=@ID";
            DataTable lTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lParams));
            // With no matching row both fields keep their default of zero and the boxes show 0.00.
            if (lTable.Rows.Count > 0)
            {
                value = SdlDB.SQLGetDecimal(lTable.Rows[0][0]);
                DebtorLedgerOpening = SdlDB.SQLGetDecimal(lTable.Rows[0][1]);
            }
            OpeningTextBox.Text = value.ToString("0.00");
            DebtorTextBox.Text = DebtorLedgerOpening.ToString("0.00");
        }

        private void InitializeComponent()
        {
            this.OpeningLabel = new Label();
            this.OpeningTextBox = new TextBox();
            this.DebtorLabel = new Label();
            this.DebtorTextBox = new TextBox();
            this.OKButton = new Button();
            this.CancelBtn = new Button();
            this.SuspendLayout();
            this.OpeningLabel.Location = new Point(12, 15);
            this.OpeningLabel.Size = new Size(140, 20);
            this.OpeningLabel.Text = "Opening Balance :";
            this.OpeningLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.OpeningTextBox.Location = new Point(155, 15);
            this.OpeningTextBox.Size = new Size(120, 20);
            this.OpeningTextBox.TextAlign = HorizontalAlignment.Right;
            this.DebtorLabel.Location = new Point(12, 41);
            this.DebtorLabel.Size = new Size(140, 20);
            this.DebtorLabel.Text = "Debtors Ledger Opening :";
            this.DebtorLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.DebtorTextBox.Location = new Point(155, 41);
            this.DebtorTextBox.Size = new Size(120, 20);
            this.DebtorTextBox.TextAlign = HorizontalAlignment.Right;
            this.OKButton.Location = new Point(119, 75);
            this.OKButton.Size = new Size(75, 23);
            this.OKButton.Text = "OK";
            this.OKButton.Click += new EventHandler(this.OKButton_Click);
            this.CancelBtn.DialogResult = DialogResult.Cancel;
            this.CancelBtn.Location = new Point(200, 75);
            this.CancelBtn.Size = new Size(75, 23);
            this.CancelBtn.Text = "Cancel";
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new Size(287, 110);
            this.Controls.Add(this.OpeningLabel);
            this.Controls.Add(this.OpeningTextBox);
            this.Controls.Add(this.DebtorLabel);
            this.Controls.Add(this.DebtorTextBox);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void OKButton_Click(object sender, EventArgs e)
        {
            // lDebtor starts at the loaded amount, so when the debtor box is hidden for a
            // month-end the field is written back unchanged.
            decimal lValue, lDebtor = DebtorLedgerOpening;
            // The debtor text is parsed only when its box is visible. On invalid input the dialog
            // stays open and the fields keep their values.
            if (!decimal.TryParse(OpeningTextBox.Text, out lValue) || (DebtorTextBox.Visible && !decimal.TryParse(DebtorTextBox.Text, out lDebtor)))
            {
                MessageBox.Show(this, "Please enter a valid amount.", "Opening Balance", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            value = lValue;
            DebtorLedgerOpening = lDebtor;
            DialogResult = DialogResult.OK;
        }
    }
}
