using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;

    /// <summary>
    /// The plain period report of the report menu's simple lists (gratuities, POS postings, POS returns,
    /// debtors by transactions, SMSs): a start and end date, Generate and Close. Generate runs the report's
    /// query with @StartDate/@EndDate (the end date's whole day) and writes the rows to a spreadsheet
    /// under the report's headings, with a total of the amount column, per group of the first column
    /// when the report groups.
    /// </summary>
    public abstract class FennolioPeriodReport : FormTemplate
    {
        private Label ReportNameLabel;
        private Label StartLabel;
        private Label EndLabel;
        protected DateTimePicker StartDateTimePicker;
        protected DateTimePicker EndDateTimePicker;
        private Button GenerateButton;
        private Button CloseButton;

        /// <summary>The report's title, its query (or its own getData), its column headings, and the index of the amount column (-1: none).</summary>
        protected abstract string ReportTitle { get; }
        protected virtual string ReportSQL { get { return null; } }
        protected abstract string[] Headings { get; }
        protected virtual int AmountColumn { get { return -1; } }
        protected virtual bool GroupByFirstColumn { get { return false; } }
        /// <summary>Parameters besides @StartDate and @EndDate.</summary>
        protected virtual void AddParameters(List<DBParam> pParams) { }

        protected FennolioPeriodReport()
        {
            InitializeComponent();
            ReportNameLabel.Text = ReportTitle;
            Text = ReportTitle;
            StartDateTimePicker.Value = DateTime.Today.AddDays(1 - DateTime.Today.Day);
            EndDateTimePicker.Value = DateTime.Today;
        }

        private void InitializeComponent()
        {
            this.ReportNameLabel = new Label();
            this.StartLabel = new Label();
            this.EndLabel = new Label();
            this.StartDateTimePicker = new DateTimePicker();
            this.EndDateTimePicker = new DateTimePicker();
            this.GenerateButton = new Button();
            this.CloseButton = new Button();
            this.SuspendLayout();
            this.ReportNameLabel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.ReportNameLabel.Location = new Point(12, 9);
            this.ReportNameLabel.Size = new Size(280, 20);
            this.StartLabel.Location = new Point(12, 40);
            this.StartLabel.Size = new Size(67, 20);
            this.StartLabel.Text = "Start Date :";
            this.StartLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.StartDateTimePicker.Format = DateTimePickerFormat.Custom;
            this.StartDateTimePicker.Location = new Point(85, 40);
            this.StartDateTimePicker.Size = new Size(207, 20);
            this.EndLabel.Location = new Point(12, 66);
            this.EndLabel.Size = new Size(67, 20);
            this.EndLabel.Text = "End Date :";
            this.EndLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.EndDateTimePicker.CustomFormat = "dd MMMM yyyy";
            this.EndDateTimePicker.Format = DateTimePickerFormat.Custom;
            this.EndDateTimePicker.Location = new Point(85, 66);
            this.EndDateTimePicker.Size = new Size(207, 20);
            this.GenerateButton.Location = new Point(136, 100);
            this.GenerateButton.Size = new Size(75, 23);
            this.GenerateButton.Text = "Generate";
            this.GenerateButton.Click += new EventHandler(this.GenerateButton_Click);
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(217, 100);
            this.CloseButton.Size = new Size(75, 23);
            this.CloseButton.Text = "Close";
            this.AcceptButton = this.GenerateButton;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(304, 135);
            this.Controls.Add(this.ReportNameLabel);
            this.Controls.Add(this.StartLabel);
            this.Controls.Add(this.StartDateTimePicker);
            this.Controls.Add(this.EndLabel);
            this.Controls.Add(this.EndDateTimePicker);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }

        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (EndDateTimePicker.Value.Date < StartDateTimePicker.Value.Date)
            {
                MessageBox.Show("The end date must not be before the start date.", ReportTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Cursor lCursor = Cursor;
            Cursor = Cursors.WaitCursor;
            try
            {
                printReport(getData());
            }
            finally
            {
                Cursor = lCursor;
            }
        }

        /// <summary>The report's rows for the chosen period.</summary>
        protected virtual DataTable getData()
        {
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam() { Name = "@StartDate", DBType = DbType.DateTime, Value = StartDateTimePicker.Value.Date });
            lParams.Add(new DBParam() { Name = "@EndDate", DBType = DbType.DateTime, Value = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1) });
            AddParameters(lParams);
            return SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(ReportSQL, lParams));
        }

        private void printReport(DataTable pData)
        {
            ClosedXML lExcel = new ClosedXML(ReportTitle);
            int lRow = lExcel.setHeader(ReportTitle);
            lExcel.setRowFontBold(lRow);
            lExcel.setCellValue(lRow++, 1, "Generated for: " + StartDateTimePicker.Value.ToString("dd/MM/yyyy") + " to " + EndDateTimePicker.Value.ToString("dd/MM/yyyy"));
            lRow++;
            lExcel.setRowFontBold(lRow);
            for (int i = 0; i < Headings.Length; i++)
            {
                lExcel.setColWidth(i + 1, 18);
                lExcel.setCellValue(lRow, i + 1, Headings[i]);
            }
            if (AmountColumn >= 0)
            {
                lExcel.setColFormat(AmountColumn + 1, lExcel.getCurrencyFormat());
            }
            decimal lTotal = 0, lGroupTotal = 0;
            string lGroup = null;
            foreach (DataRow lDR in pData.Rows)
            {
                string lThisGroup = Convert.ToString(lDR[0]);
                if (GroupByFirstColumn && lGroup != null && lThisGroup != lGroup)
                {
                    writeTotal(lExcel, ref lRow, lGroup + " Total", lGroupTotal);
                    lGroupTotal = 0;
                }
                lGroup = lThisGroup;
                lRow++;
                for (int i = 0; i < Headings.Length; i++)
                {
                    object lValue = lDR[i];
                    if (lValue is DateTime)
                        lValue = ((DateTime)lValue).ToString("dd/MM/yyyy HH:mm");
                    else if (lValue is bool)
                        lValue = ((bool)lValue ? "Yes" : "No");
                    lExcel.setCellValue(lRow, i + 1, (lValue == DBNull.Value ? "" : lValue));
                }
                if (AmountColumn >= 0)
                {
                    lTotal += SdlDB.SQLGetDecimal(lDR[AmountColumn]);
                    lGroupTotal += SdlDB.SQLGetDecimal(lDR[AmountColumn]);
                }
            }
            if (GroupByFirstColumn && lGroup != null)
            {
                writeTotal(lExcel, ref lRow, lGroup + " Total", lGroupTotal);
            }
            lRow++;
            writeTotal(lExcel, ref lRow, "Total", lTotal);
            lExcel.showExcel();
        }

        private void writeTotal(ClosedXML pExcel, ref int pRow, string pLabel, decimal pTotal)
        {
            if (AmountColumn < 0)
                return;
            pRow++;
            pExcel.setRowFontBold(pRow);
            pExcel.setCellValue(pRow, Math.Max(1, AmountColumn), pLabel);
            pExcel.setCellValue(pRow, AmountColumn + 1, pTotal);
        }
    }
}
