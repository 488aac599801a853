/*
 * Handles part of the venue settings form: it moves values between the form's grids, combo boxes
 * and text boxes and the active venue object, and switches related controls on or off. The
 * replication grid is turned into three option bitmasks, and the report-server grid is joined into
 * a comma list or filled from one. Each document-format combo reloads its template list, and the
 * ESD device index decides which device fields can be edited. Review retrieval and the ESD status
 * check call OK_Clicked before they query the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using JalvaVel;


namespace WelroVex
{
	public partial class SuhVenueForm : FormTemplate
	{
        #region --------------- DataGridReplication ---------------
        private void DataGridReplication_MouseLeave(object sender, EventArgs e)
		{
			// Ends any pending edit in every column of the current row, with abort false so the
			// typed value is kept, so the backing table holds what the user entered.
			foreach (DataGridColumnStyle cs in DataGridReplication.TableStyles[0].GridColumnStyles) {
				DataGridReplication.EndEdit(cs, DataGridReplication.CurrentRowIndex, false);
			}
		}

		private void DataGridReplication_Leave(object sender, EventArgs e)
		{
			// The three masks are reset first so that options unticked in the grid are cleared
			// rather than kept from before.
			mActiveVenue.ReplicateOptionsMaster = 0;
			mActiveVenue.ReplicateOptionsSlave1 = 0;
			mActiveVenue.ReplicateOptionsSlave2 = 0;

			foreach (DataRow dr in mReplicationDataTable.Rows) {
				// Column 0 holds the option's bit value and columns 2, 3 and 4 the master, slave 1
				// and slave 2 ticks. The else-if chain gives each row to only its first ticked
				// column; for example, option 4 with columns 3 and 4 ticked sets bit 4 in Slave1
				// only.
				int lOption = Convert.ToInt32(dr.ItemArray[0].ToString());
				if ((bool)dr.ItemArray[2]) {
					mActiveVenue.ReplicateOptionsMaster |= lOption;
				} else if ((bool)dr.ItemArray[3]) {
					mActiveVenue.ReplicateOptionsSlave1 |= lOption;
				} else if ((bool)dr.ItemArray[4]) {
					mActiveVenue.ReplicateOptionsSlave2 |= lOption;
				}
			}
		}
		#endregion

		#region --------------- DataGridViewReportServers ---------------
		string getReportServers()
		{
			string lServer = "";
			if (DataGridViewReportServers.RowCount >= 0)
			{
				foreach (DataGridViewRow dr in DataGridViewReportServers.Rows)
				{
					// The cell value is cast with "as string", so empty cells and cells that are
					// not strings are skipped; rows "a", "" and "b" give "a,b".
					if (!String.IsNullOrEmpty(dr.Cells[0].Value as string))
					{
						// A comma is added only once something has been written, so the result
						// never starts with a separator.
						if (!String.IsNullOrEmpty(lServer)) { lServer += ","; }
						lServer += dr.Cells[0].Value.ToString();
					}
				}
			}
			return lServer;
		}

		private void loadReportServersTable()
		{
			if (String.IsNullOrEmpty(mActiveVenue.ReportServers))
			{
				return;
			}
			// Each piece is trimmed, but empty pieces are kept, so "a,,b" adds a blank row. Rows
			// are added to whatever the grid already holds.
			var rows = mActiveVenue.ReportServers.Split(',').Select(sValue => sValue.Trim()).ToArray();
			foreach (string sRow in rows)
			{
				DataGridViewReportServers.Rows.Add(sRow);
			}
		}
		#endregion

		#region --------------- Invoice formats ---------------
		private void comboBoxProformaFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The combo index is shifted by one so that entry 0 lines up with enum value 1. The
			// template combo can be edited for both the Doc and Word formats.
			loadTemplates(comboBoxProformaFormat.SelectedIndex + 1 == ((int)TFormat.Word), WordProformaTemplateComboBox);
			WordProformaTemplateComboBox.Enabled = (comboBoxProformaFormat.SelectedIndex + 1 == ((int)TFormat.Doc)
													 || comboBoxProformaFormat.SelectedIndex + 1 == ((int)TFormat.Word));
			if (comboBoxProformaFormat.SelectedIndex + 1 == (int)TFormat.Pdf)
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
				ConvertCustDocPDF.Enabled = true;
				comboBoxProformaFormat.Enabled = true;
				textBoxLevyHeading.Enabled = true;
				groupBoxPDFSettings.Enabled = true;
			}
            else
            {
                foreach (Control c in TabInvoices.Controls)
                {
                    c.Enabled = true;
                }
            }
		}

		private void comboBoxInvoiceFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Follows the same steps as the proforma handler, here for the invoice format and its
			// template combo.
			loadTemplates(comboBoxInvoiceFormat.SelectedIndex + 1 == ((int)TFormat.Word), WordInvoiceTemplateComboBox);
			WordInvoiceTemplateComboBox.Enabled = (comboBoxInvoiceFormat.SelectedIndex + 1 == ((int)TFormat.Doc)
													 || comboBoxInvoiceFormat.SelectedIndex + 1 == ((int)TFormat.Word));
			if (comboBoxInvoiceFormat.SelectedIndex + 1 == (int)TFormat.Pdf)
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
				ConvertCustDocPDF.Enabled = true;
				comboBoxInvoiceFormat.Enabled = true;
				textBoxLevyHeading.Enabled = true;
				groupBoxPDFSettings.Enabled = true;
			}
			else
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
			}
		}

		private void comboBoxDepositFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Follows the same steps as the proforma handler, here for the deposit format and its
			// template combo.
			loadTemplates(comboBoxDepositFormat.SelectedIndex + 1 == ((int)TFormat.Word), WordDepositTemplateComboBox);
			WordDepositTemplateComboBox.Enabled = (comboBoxDepositFormat.SelectedIndex + 1 == ((int)TFormat.Doc)
													 || comboBoxDepositFormat.SelectedIndex + 1 == ((int)TFormat.Word));
			if (comboBoxDepositFormat.SelectedIndex + 1 == (int)TFormat.Pdf)
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
				ConvertCustDocPDF.Enabled = true;
				comboBoxDepositFormat.Enabled = true;
				textBoxLevyHeading.Enabled = true;
				groupBoxPDFSettings.Enabled = true;
			}
			else
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
			}
		}

		private void comboBoxQuotationFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Follows the same steps as the proforma handler, here for the quotation format and
			// its template combo.
			loadTemplates(comboBoxQuotationFormat.SelectedIndex + 1 == ((int)TFormat.Word), WordQuotationTemplateComboBox);
			WordQuotationTemplateComboBox.Enabled = (comboBoxQuotationFormat.SelectedIndex + 1 == ((int)TFormat.Doc)
													 || comboBoxQuotationFormat.SelectedIndex + 1 == ((int)TFormat.Word));
			if (comboBoxQuotationFormat.SelectedIndex + 1 == (int)TFormat.Pdf)
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
				ConvertCustDocPDF.Enabled = true;
				comboBoxQuotationFormat.Enabled = true;
				textBoxLevyHeading.Enabled = true;
				groupBoxPDFSettings.Enabled = true;
			}
			else
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
			}
		}

		private void comboBoxWaitlistFormat_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Follows the same steps as the proforma handler, here for the waitlist format and its
			// template combo.
			loadTemplates(comboBoxWaitlistFormat.SelectedIndex + 1 == ((int)TFormat.Word), WordWaitlistTemplateComboBox);
			WordWaitlistTemplateComboBox.Enabled = (comboBoxWaitlistFormat.SelectedIndex + 1 == ((int)TFormat.Doc)
													 || comboBoxWaitlistFormat.SelectedIndex + 1 == ((int)TFormat.Word));
			if (comboBoxWaitlistFormat.SelectedIndex + 1 == (int)TFormat.Pdf)
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
				ConvertCustDocPDF.Enabled = true;
				comboBoxWaitlistFormat.Enabled = true;
				textBoxLevyHeading.Enabled = true;
				groupBoxPDFSettings.Enabled = true;
			}
			else
			{
				foreach (Control c in TabInvoices.Controls)
				{
					c.Enabled = true;
				}
			}
		}
		#endregion

		private void loadTemplates(bool pIsPDF, ComboBox pCombo)
		{
			// Keeps the current choice so it can be restored after the list is refilled; no
			// selection counts as index 0.
			int lSelectInx = pCombo.SelectedIndex;
			if (lSelectInx < 0) {
				lSelectInx = 0;
			}

			// BeginUpdate and EndUpdate stop the combo from redrawing while its items are
			// replaced.
			pCombo.BeginUpdate();
			pCombo.Items.Clear();
			// A true flag gives three entries and false gives six.
			if (pIsPDF) {
				pCombo.Items.AddRange(new object[] { "Template1", "Template2", "Template3" });
			} else {
				pCombo.Items.AddRange(new object[] { "Template1", "Template2", "Template3", "Template4", "Template5", "Template6" });
			}
            // An index that no longer fits falls back to 0; for example, index 4 chosen in the
            // six-item list becomes 0 after switching to the three-item list.
            if (pCombo.Items.Count > lSelectInx) {
				pCombo.SelectedIndex = lSelectInx;
			} else {
				pCombo.SelectedIndex = 0;
			}
			pCombo.EndUpdate();
		}

		private void buttonCheckBDCReviews_Click(object sender, EventArgs e)
		{
			FennolioWaitDiag dlg = null;
			try
			{
				// -1 stands for no reviewer selected.
				int locGetReviewUserID = -1;
				if (comboBoxBDCReviewuser.SelectedItem != null)
				{
					UserStruct locUser;
						locUser = (UserStruct)comboBoxBDCReviewuser.SelectedItem;
					locGetReviewUserID = locUser.mID;
				}
				// OK_Clicked runs only when the selected reviewer differs from the cached
				// interface setting, so the retrieval below runs after that step.
				if (SdlCache.Interfaces.BDCReviewUserID != locGetReviewUserID) { OK_Clicked(); }

				dlg = new FennolioWaitDiag("Retrieving Booking.com Reviews...", "Reviews");
				string locMsg;
				if (!SdlDB.DBServer.RetrieveBDCGuestReviews(out locMsg))
				{
					// The wait dialog is closed before any message box is shown, so it does not
					// stay on screen behind it.
					dlg.kill();
					MessageBox.Show("Error retrieving reviews !\n" + locMsg + " !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					dlg.kill();
					// A success with a non-empty message shows that message in place of the
					// default text.
					if (String.IsNullOrEmpty(locMsg))
					{
						MessageBox.Show("Reviews successfully retrieved.", "Semper", MessageBoxButtons.OK);
					}
					else { MessageBox.Show(locMsg, "Semper", MessageBoxButtons.OK); }
				}
			}
			catch (Exception ex) { SdlDB.WriteLog(ex, SdlDB.LogType.Error); }
			finally { if ((dlg != null) && (!dlg.IsDisposed)) { dlg.kill(); } }
		}

		#region --------------- ESD ---------------
		private void ProtectedPosBtn_Click(object sender, System.EventArgs e)
		{
			// Unlocking the group needs the super-password dialog to accept the password, while
			// locking it again needs no check.
			if (!ProtectedPosGroupBox.Enabled)
			{
				FennolioSuperPassword spform = new FennolioSuperPassword();
				spform.ShowDialog(this);
				if (spform.passwordAccepted)
				{
					this.ProtectedPosBtn.Text = "Lock Protected Values";
					ProtectedPosGroupBox.Enabled = true;
				}
			}
			else
			{
                    this.ProtectedPosBtn.Text = "Edit Protected Values";
                    ProtectedPosGroupBox.Enabled = false;
			}
		}

		private void FiscalComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			doESDEnable(this.FiscalComboBox.SelectedIndex);
		}

		private void doESDEnable(int pESDDeviceID)
		{
			TextBox lsnTB = this.textBoxESDPosSerialNumber;
			TextBox lvsnTB = this.textBoxESDPosVendor;
			bool lvSnEnable, lPortEnable;
			// Index 0 turns off the IP and port, and so do the vendor and serial boxes below.
			// Index 3 turns on only the device combo. Index 2 turns on IP, port, vendor, serial
			// and the status button, and any other positive index turns on the same boxes without
			// the button.
			this.textBoxESDIP.Enabled = this.textBoxESDPort.Enabled = lPortEnable = pESDDeviceID > 0 && pESDDeviceID != 3;
			lvsnTB.Enabled = lvSnEnable = lPortEnable;
			lsnTB.Enabled = lvSnEnable;
			this.comboBoxESDDevice.Enabled = (pESDDeviceID == 3);
			this.buttonCheckESDStatus.Enabled = pESDDeviceID == 2;

		}

		private void buttonCheckESDStatus_Click(object sender, EventArgs e)
		{
			// OK_Clicked(false) runs before the device is queried.
			OK_Clicked(false);
			string lErr = null;
			if (!SdlDB.DBServer.CheckESDStatus(out lErr))
			{
				// The server may fail without giving text, so a default message is used then.
				if (String.IsNullOrEmpty(lErr)) { lErr = "Could not retrieve the status from the device"; }
				MessageBox.Show(lErr, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				MessageBox.Show("Device ready for use", "", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		private void ESDStartDatePicker_CloseUp(object sender, EventArgs e)
		{
			// Only the date part is compared, so any time today is allowed; a future date is reset
			// to today and focus goes back to the picker.
			if (ESDStartDatePicker.Value.Date > DateTime.Now.Date)
			{
				MessageBox.Show("Start date cannot be in the future", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.ESDStartDatePicker.Value = DateTime.Now.Date;
				this.ESDStartDatePicker.Focus();
			}
		}
		#endregion

		private void POSRemoteResPostCasualSalesCbx_CheckedChanged(object sender, EventArgs e)
		{
			if (POSRemoteResPostCasualSalesCbx.Checked)
			{
				// Posting casual sales forces RES gratuity handling on and POS off, and locks the
				// gratuity box. Unticking only unlocks the box and leaves both flags as they are.
				this.mActiveVenue.ManageRESGratuities = true;
				this.mActiveVenue.ManagePOSGratuities = false;
				this.manageGratuityBox.Enabled = false;
			}
			else { this.manageGratuityBox.Enabled = true; }
		}

		private void NightsBridgeBBIDTxb_TextChanged(object sender, EventArgs e)
		{
			// The NightsBridge ID and the remote IP settings exclude each other: a non-blank ID
			// clears the address and sets the port to "0".
			if (!String.IsNullOrEmpty(NightsBridgeBBIDTxb.Text.Trim()))
			{
				POSRemoteResIPAddrTextBox.Text = String.Empty;
				POSRemoteResIPPortTextBox.Text = "0";
			}
		}

		private void POSRemoteResIPAddrTextBox_TextChanged(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(POSRemoteResIPAddrTextBox.Text.Trim()))
			{
				// Clearing the ID raises its TextChanged handler, but the text is then empty, so
				// the two handlers do not keep calling each other.
				NightsBridgeBBIDTxb.Text = String.Empty;
			}
		}

		/// <summary>
		/// Populates a comboBox with all available/installed COM ports on the local PC.
		/// We put this in a function as we will re-use it when required to (re)populate
		/// the combo box so that it can reflect the current state of available ports!
		/// </summary>
		/// <param name="pComboBox">Combo-box to populate with a list of available COM ports</param>
		/// <param name="pSelectedPort">e.g. "COM1". If empty string then the first available port will be selected automatically</param>
		private void getPortNames(ComboBox pComboBox, string pSelectedPort)
		{
			try
			{
				List<string> serialPortList = SdlDB.DBServer.GetSerialPortNames();
				pComboBox.BeginUpdate();
				pComboBox.Items.Clear();
				// "< None >" is always the first item and is selected unless a listed port matches
				// pSelectedPort.
				pComboBox.Items.Add("< None >");
				pComboBox.SelectedItem = pComboBox.Items[pComboBox.Items.Count - 1];
				if (!SdlCache.ListIsNullOrEmpty(serialPortList))
				{
					for (int i = 0; i < serialPortList.Count; i++)
					{
						pComboBox.Items.Add(serialPortList[i]);
						// If the same name appears more than once, the last match stays selected.
						if (serialPortList[i] == pSelectedPort)
						{
							pComboBox.SelectedItem = pComboBox.Items[pComboBox.Items.Count - 1];
						}
					}
				}
				pComboBox.EndUpdate();
			}
			catch
			{
			}
		}

		/// <summary>
		/// Filled into the reviewer combo; the review button reads mID back from the selected item.
		/// </summary>
		private struct UserStruct
		{
			public int mID;
			public string mName;

			public override string ToString()
			{
				// The combo shows an item's ToString text, so the user name is what appears in the
				// list.
				return (mName);
			}

		}

		public delegate void SuhCalndrRefreshFunc();

		private enum imageType
		{
			logo = 0,
			map = 1,
			brochure = 2,
			watermark = 3
		}

		bool ds(BelraBex.Structs.ComboStruct C)
		{
			// Returns true when the struct's Text matches the currency combo's selected item text,
			// which suits it for use as a match predicate.
			return C.Text == this.comboBoxZapperCurrencY.SelectedItem.ToString();
		}
	}
}
