#pragma warning disable 0109
namespace ZenviDex
{
    using System;
    using System.Windows.Forms;
	
    public partial class SuhRates: JalvaVel.FormTemplate
    {
		private System.ComponentModel.Container components = null;

        private System.Windows.Forms.Button GenerateButton;
        private System.Windows.Forms.Button CloseButton;
        private System.Windows.Forms.GroupBox ReportNameGroupBox;
        private System.Windows.Forms.Label ReportNameLabl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
		
        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SuhRates));
            this.GenerateButton = new System.Windows.Forms.Button();
            this.CloseButton = new System.Windows.Forms.Button();
            this.ReportNameGroupBox = new System.Windows.Forms.GroupBox();
            this.ReportNameLabl = new System.Windows.Forms.Label();
            this.ReportNameGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // GenerateButton
            // 
            resources.ApplyResources(this.GenerateButton, "GenerateButton");
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Click += new System.EventHandler(this.GenerateButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // ReportNameGroupBox
            // 
            resources.ApplyResources(this.ReportNameGroupBox, "ReportNameGroupBox");
            this.ReportNameGroupBox.Controls.Add(this.ReportNameLabl);
            this.ReportNameGroupBox.Name = "ReportNameGroupBox";
            this.ReportNameGroupBox.TabStop = false;
            // 
            // ReportNameLabl
            // 
            resources.ApplyResources(this.ReportNameLabl, "ReportNameLabl");
            this.ReportNameLabl.Name = "ReportNameLabl";
            // 
            // SuhRates
            // 
            this.AcceptButton = this.GenerateButton;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.ReportNameGroupBox);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.GenerateButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SuhRates";
            this.Load += new System.EventHandler(this.SuhRates_Load);
            this.ReportNameGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private void GenerateButton_Click(object sender, EventArgs e)
        {
            int rwNo = 1, colNo = 1;
            if (!JalvaVel.SdlDB.Active) return;

            GenerateButton.Enabled = false;
            Cursor holdCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            DorraVan.ClosedXML ExcelReport = new DorraVan.ClosedXML(mRepName);

            rwNo = ExcelReport.setHeader("");

            if (mRepType == repType.agentRates)
            {
                ExcelReport.setCellValue(rwNo, colNo, "This report generates a list of all rates linked to the existing company/travel agent/tour operator accounts, ");
                rwNo++;
                ExcelReport.setCellValue(rwNo++, colNo, "as well as the commission basis associated with each rate per account that was set up until the: " + DateTime.Now.ToString("dd/MM/yyyy  HH:mm:ss"));
                rwNo++;
            }

            if (mRepType == repType.agentRates)
            {
                ExcelReport.setRowFontBold(rwNo);
                ExcelReport.setColFontSize(1, 8);
                ExcelReport.setCellValue(rwNo, 1, "Account");
                ExcelReport.setColFontSize(2, 8);
                ExcelReport.setCellValue(rwNo, 2, "Ratename");
                ExcelReport.setColAlignment(3, HorizontalAlignment.Right);
                ExcelReport.setColFontSize(3, 8);
                ExcelReport.setCellValue(rwNo, 3, "Commission");
                ExcelReport.setColWidth(1, 40);
                ExcelReport.setColWidth(2, 20);
                ExcelReport.setColWidth(3, 12);
                rwNo++;
            
                if (JalvaVel.SdlCache.Accounts != null)
                {
                    foreach (BelraBex.Structs.AccountsStruct oAccount in JalvaVel.SdlCache.Accounts)
                    {
                        if (!(oAccount.mIsActive && oAccount.mAccountTypeID >= 2)) continue;
                        mAccountRates = JalvaVel.SdlDB.DBServer.LoadAllAccountRates(oAccount.mAccountID);
                        if (mAccountRates != null && mAccountRates.AgentRates != null)
                        {
                            foreach (BelraBex.Structs.AccountRatesInfo oRate in mAccountRates.AgentRates)
                            {
                                if (JalvaVel.SdlCache.RateNames == null) continue;
                                foreach (BelraBex.SdhRateName oName in JalvaVel.SdlCache.RateNames)
                                {
                                    if (oRate.mRateNameID != oName.RateNameID) continue;
                                    ExcelReport.setCellValue(rwNo, 1, oAccount.mName);
                                    ExcelReport.setCellValue(rwNo, 2, oName.Name);
                                    ExcelReport.setCellValue(rwNo, 3, oRate.mCommission);
                                    rwNo++;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            ExcelReport.showExcel();
            Cursor.Current = holdCursor;
            this.Close();
        }
        private void CloseButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        private void SuhRates_Load(object sender, EventArgs e)
        {
            if (mRepType == repType.agentRates)
            {
                GenerateButton_Click(GenerateButton, EventArgs.Empty);
                this.Close();
                return;
            }
        }
    }
}
