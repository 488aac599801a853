/*
 * Sets up a parameter form for revenue-versus-budget reports, offering either a single date with a
 * revenue centre filter or a day-end pick. The constructor first fills the day-end combo and a
 * parallel list from the sales reconciliation table, then rearranges controls for the requested
 * report type, and finally fills the revenue centre combo. The day-end list and combo are built in
 * the same loop, so their indexes match.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using static JalvaVel.SdlDB;
using BelraBex;
using static JalvaVel.SdlCache;
using LanteLio;
using DorraVan;
using SharedUtils;
using static BelraBex.Enums;

namespace ZenviDex {
    using ClosedXML = DorraVan.ClosedXML;
    using JalvaVel.LordaliaWCF;
	public partial class SuhRevenueVSBudget : FormTemplate {
		#region Initialize
		/// <summary>
		/// Looked up once, when the form instance is created, before the constructor body runs.
		/// </summary>
		SdlVenueInfo mActiveVenue = DBServer.GetActiveVenue();
		ClosedXML mExcelView = null;
		DateTime mStart;
		int mCol = 1;
		int mRow = 1;
		private IContainer components;
		private Label StartDatelabl;
		private Label ReportNameLabl;
		private DateTimePicker StartDateTimePicker;
		private Button GenerateButton;
		private Button CloseButton;
		private Label label2;
		private ComboBox RevCentreComboBox;
		private Label label1;
		private GroupBox groupBoxDayEndRange;
		private Label label4;
		private ComboBox comboBoxFromDayEnd;
		CheckBox delegateperpackagecheckbox;
		/// <summary>
		/// Holds one entry per day-end combo item, in the same order, so a combo index can be used
		/// to find the close date and ID; it stays null when the query returns no rows.
		/// </summary>
		List<DayEndDetails> mDayEnds;
		#endregion

		#region Construction
		/// <summary>
		/// The day-end combo is loaded before the layout switch, so its selection is in place
		/// whichever controls end up visible.
		/// </summary>
		public SuhRevenueVSBudget(ReportName pReportName, int pActiveDayEndID = -1) {
			InitializeComponent();
			initialize(pActiveDayEndID);
			switch (pReportName) {
            case ReportName.ReportByPeriod:
                this.Size = new Size(264, 200);
                label2.Location = new System.Drawing.Point(4, 86);
                GenerateButton.Location = new System.Drawing.Point(91, 112);
                RevCentreComboBox.Location = new System.Drawing.Point(91, 83);
                CloseButton.Location = new System.Drawing.Point(172, 112);
                ReportNameLabl.Location = new System.Drawing.Point(43, 9);
                ReportNameLabl.Text = "Revenue Centre Income vs Budgets";
                delegateperpackagecheckbox.Location = new System.Drawing.Point(4, 140);
                groupBoxDayEndRange.Visible = false;
                StartDateTimePicker.Visible = true;
                StartDateTimePicker.Value = DateTime.Now;
                StartDateTimePicker.Format = DateTimePickerFormat.Custom;
                StartDateTimePicker.CustomFormat = "dd MMMM yyyy";
                break;
            case ReportName.ReportByDayEnd:
            // Any report name other than ReportByPeriod gets the day-end layout, which hides the
            // revenue centre combo and shows the day-end range group.
            default:
                this.Size = new Size(341, 207);
                ReportNameLabl.Text = "Daily Revenue vs Budget by Revenue Centre";
                label2.Visible = false;
                GenerateButton.Location = new System.Drawing.Point(155, 143);
                RevCentreComboBox.Visible = false;
                groupBoxDayEndRange.Location = new System.Drawing.Point(18, 48);
                CloseButton.Location = new System.Drawing.Point(236, 143);
                ReportNameLabl.Location = new System.Drawing.Point(27, 9);
                groupBoxDayEndRange.Size = new System.Drawing.Size(295, 68);
                StartDateTimePicker.Visible = false;
                groupBoxDayEndRange.Visible = true;
			    break;
			}
			loadRevenueCentres();
		}
        private void initialize(int pActiveDayEndID) {
			loadDayEnds(pActiveDayEndID);
        }
        #endregion

		#region Methods
        private void loadDayEnds(int pActiveDayEndID) {
			// Rows come newest first because of the descending order, and IDs of zero or below are
			// skipped.
			string lSQL = $@"SELECT SalesReconID,SalesReconDate,DayEndTotal,(SELECT SdUsers.Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID=SdSalesRecon.CreatedUserID),CreatedDate FROM SdSalesRecon (NOLOCK) WHERE SalesReconID > 0 ORDER BY SalesReconID DESC";
			DataTable lDayEnds = SdlDB.GetDataSetTable(DBServer.GetDataSet1(lSQL));
			if (lDayEnds.Rows.Count > 0) {
				mDayEnds = new List<DayEndDetails>();
				comboBoxFromDayEnd.BeginUpdate();
				comboBoxFromDayEnd.Items.Clear();
				ComboStruct lItem = new ComboStruct();
				int lIndex = 0;
				foreach (DataRow lDayEnd in lDayEnds.Rows) {
					int lReconID = SdlDB.SQLGetId(lDayEnd[0]);
					// Each entry shows the reconciliation ID, then " - ", then the close date and
					// time.
					string lDayEndDes = $@"{lReconID + " - "}{SdlDB.SQLGetDateTime(lDayEnd[1]).ToString(@"dd/MM/yyyy HH:mm:ss")}";
					lItem.mID = lReconID;
					lItem.mDesc = lDayEndDes;
					comboBoxFromDayEnd.Items.Add(lItem);
					mDayEnds.Add(new DayEndDetails() { CloseDate = SdlDB.SQLGetDateTime(lDayEnd[1]), ReconID = lReconID });
					// Selects the entry whose ID matches the requested day end; a value of zero or
					// below never matches.
					if (pActiveDayEndID > 0 && lReconID == pActiveDayEndID) { comboBoxFromDayEnd.SelectedIndex = lIndex; }
					lIndex++;
				}
				comboBoxFromDayEnd.EndUpdate();
				// When nothing matched, SelectedIndex is -1, so this falls back to index 0, the
				// newest day end.
				if (comboBoxFromDayEnd.Items.Count > 0 && comboBoxFromDayEnd.SelectedIndex <= 0) {
					comboBoxFromDayEnd.SelectedIndex = 0;
				}
			}
        }
        private void loadRevenueCentres() {
			List<SdlPosTerminals.POSItem> rc = SdlPosTerminals.LoadPOSRevenues();
			// The "< ALL >" entry is added first with ID 0, ahead of the real revenue centres, and
			// its text is shown as the starting choice.
			SdlPosTerminals.POSItem item = new SdlPosTerminals.POSItem {ID = 0, name = "< ALL >"};
			RevCentreComboBox.Items.Add(item);
			RevCentreComboBox.Text= "< ALL >";
			foreach (SdlPosTerminals.POSItem r in rc)
			{
				item.ID = r.ID;
				item.name = r.name;
				RevCentreComboBox.Items.Add(item);
			}
		}
        #endregion
    }
}
