using System;
using System.Drawing;
using System.Windows.Forms;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;

    /// <summary>
    /// Re-instates a cancelled or no-show reservation as provisional or confirmed, through the reservation status
    /// change (FennolioReservationStatus.ChangeReservationStatus) with its checks and messages.
    /// </summary>
    public class SuhRestoreReservation : FormTemplate
    {
        private readonly int mReservationID;
        private RadioButton radioButtonProvisional;
        private RadioButton radioButtonConfirmed;
        private Button buttonRestore;
        private Button buttonCancel;

        public SuhRestoreReservation(int pReservationID)
        {
            mReservationID = pReservationID;
            Label lLabel = new Label { Name = "labelRestore", Text = "Restore reservation " + pReservationID + " as:", Location = new Point(12, 12), Size = new Size(260, 18) };
            radioButtonProvisional = new RadioButton { Name = "radioButtonProvisional", Text = "Provisional", Location = new Point(24, 36), Size = new Size(120, 20), Checked = true };
            radioButtonConfirmed = new RadioButton { Name = "radioButtonConfirmed", Text = "Confirmed", Location = new Point(24, 58), Size = new Size(120, 20) };
            buttonRestore = new Button { Name = "buttonRestore", Text = "Restore", Location = new Point(116, 90), Size = new Size(75, 23) };
            buttonRestore.Click += buttonRestore_Click;
            buttonCancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 90), Size = new Size(75, 23) };
            Controls.AddRange(new Control[] { lLabel, radioButtonProvisional, radioButtonConfirmed, buttonRestore, buttonCancel });
            AcceptButton = buttonRestore;
            CancelButton = buttonCancel;
            ClientSize = new Size(284, 122);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "SuhRestoreReservation";
            Text = "Restore Reservation";
        }

        private void buttonRestore_Click(object sender, EventArgs e)
        {
            int lStatus = radioButtonConfirmed.Checked ? (int)ReservationStatusConsts.Confirmed : (int)ReservationStatusConsts.Provisional;
            // undoes what the no-show (NoShow) and the cancel (IsActive) set; the status change saves them
            SdhReservation lRes = SdlDB.DBServer.LoadReservation1(mReservationID);
            lRes.NoShow = false;
            lRes.IsActive = true;
            if (FennolioReservationStatus.ChangeReservationStatus(ref lRes, lStatus))
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
