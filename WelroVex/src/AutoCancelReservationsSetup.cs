/*
 * A user control for editing a venue's auto-cancel settings: whether days count from a
 * reservation's creation or arrival date, and for a warning and a cancellation message each a
 * subject, body, number of days and email/SMS flags. initialize loads the stored record into
 * mAutoCancelDetails, fills the controls from it and sets the activate box from the venue cache.
 * Ticking that box enables or disables the panel's controls. Save copies the controls back into
 * the same record and returns the result of DBServer's save, so initialize must run first.
 */
using System;
using System.Windows.Forms;

using JalvaVel;
using static JalvaVel.SdlDB;
using BelraBex;

namespace WelroVex
{
    using AutoCancelReservationsClass = BaseClasses.AutoCancelReservationsClass;
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public partial class AutoCancelReservationsSetup : UserControl
    {
        /// <summary>
        /// Reflects the box as currently ticked on screen, which can differ from the stored venue
        /// setting until Save runs.
        /// </summary>
        public bool AutoCancelReservationsEnabled
        {
            get
            {
                return checkBoxActivateAutoCancel.Checked;
            }
        }

        /// <summary>
        /// Null until initialize loads it. setData reads it and Save writes into this same object
        /// in place before handing it to DBServer.
        /// </summary>
        private AutoCancelReservations mAutoCancelDetails;

        public AutoCancelReservationsSetup()
        {
            InitializeComponent();
        }

        public void initialize()
        {
            // Disable first, then set Checked: if the cached value is true, the change raises
            // CheckedChanged, which re-enables the panel. If it stays false, no event fires and
            // the panel remains disabled.
            enableControls(false);
            checkBoxActivateAutoCancel.Checked = SdlCache.ActiveVenueAutoCancelReservations;

            // Loaded and shown even when the feature is off, so ticking the box later shows the
            // stored settings and Save writes them back rather than blank ones.
            mAutoCancelDetails = DBServer.LoadAutoCancelReservationsData();
            doValidationBindings();
            setData();

            if (!SdlCache.ActiveVenueAutoCancelReservations)
            {
                return;
            }

            // Runs after the CheckedChanged handler has enabled the panel, so this overrides that
            // for the two SMS boxes, tying them to the venue's SMS permission.
            checkBoxWarningSMS.Enabled = checkBoxCancellationSMS.Enabled = SdlCache.ActiveVenueAllowSMSWebservice;
        }

        /// <summary>
        /// Only the panel's direct children are touched. The reserved-word labels follow their
        /// group box's Enabled state.
        /// </summary>
        private void enableControls(bool pEnable)
        {
            foreach (Control control in panelAutoCancel.Controls)
            {
                control.Enabled = pEnable;
            }
        }

        private void doValidationBindings()
        {
            // Both day boxes get the same validator setup. Their text is later parsed by
            // Convert.ToInt32 in Save.
            FennolioValidateText.initialise(textBoxWarningNoOfDays, 3, "0-9", true);
            FennolioValidateText.initialise(textBoxCancellationNoOfDays, 3, "0-9", true);
        }

        private void setData()
        {
            // The two radio buttons are always set as opposites, so exactly one is checked. Save
            // reads only the creation-date button.
            radioButtonFromCreationDate.Checked = ((AutoCancelReservationsClass)mAutoCancelDetails).ByCreatedDate;
            radioButtonFromArrivalDate.Checked = !((AutoCancelReservationsClass)mAutoCancelDetails).ByCreatedDate;
            textBoxWarningSubject.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).WarningSubject;
            richTextBoxWarningMessage.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).WarningMessage;
            // Stored integers are shown as text, e.g. 7 becomes "7". Save parses them back.
            textBoxWarningNoOfDays.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).WarningDays.ToString();
            checkBoxWarningEmail.Checked = ((AutoCancelReservationsClass)mAutoCancelDetails).WarningEmail;
            checkBoxWarningSMS.Checked = ((AutoCancelReservationsClass)mAutoCancelDetails).WarningSMS;
            textBoxCancellationSubject.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).CancelSubject;
            richTextBoxCancellationMessage.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).CancelMessage;
            textBoxCancellationNoOfDays.Text = ((AutoCancelReservationsClass)mAutoCancelDetails).CancelDays.ToString();
            checkBoxCancellationEmail.Checked = ((AutoCancelReservationsClass)mAutoCancelDetails).CancelEmail;
            checkBoxCancellationSMS.Checked = ((AutoCancelReservationsClass)mAutoCancelDetails).CancelSMS;
        }

        public bool Save()
        {
            ((AutoCancelReservationsClass)mAutoCancelDetails).ByCreatedDate = radioButtonFromCreationDate.Checked;
            ((AutoCancelReservationsClass)mAutoCancelDetails).WarningSubject = textBoxWarningSubject.Text;
            ((AutoCancelReservationsClass)mAutoCancelDetails).WarningMessage = richTextBoxWarningMessage.Text;
            // An empty box would make Convert.ToInt32 throw, so it becomes "0". The box is updated
            // too, so the screen matches the saved value.
            if (string.IsNullOrEmpty(textBoxWarningNoOfDays.Text))
            {
                textBoxWarningNoOfDays.Text = "0";
            }
            ((AutoCancelReservationsClass)mAutoCancelDetails).WarningDays = Convert.ToInt32(textBoxWarningNoOfDays.Text);
            ((AutoCancelReservationsClass)mAutoCancelDetails).WarningEmail = checkBoxWarningEmail.Checked;
            ((AutoCancelReservationsClass)mAutoCancelDetails).WarningSMS = checkBoxWarningSMS.Checked;
            ((AutoCancelReservationsClass)mAutoCancelDetails).CancelSubject = textBoxCancellationSubject.Text;
            ((AutoCancelReservationsClass)mAutoCancelDetails).CancelMessage = richTextBoxCancellationMessage.Text;
            if (string.IsNullOrEmpty(textBoxCancellationNoOfDays.Text))
            {
                textBoxCancellationNoOfDays.Text = "0";
            }
            ((AutoCancelReservationsClass)mAutoCancelDetails).CancelDays = Convert.ToInt32(textBoxCancellationNoOfDays.Text);
            ((AutoCancelReservationsClass)mAutoCancelDetails).CancelEmail = checkBoxCancellationEmail.Checked;
            ((AutoCancelReservationsClass)mAutoCancelDetails).CancelSMS = checkBoxCancellationSMS.Checked;

            // The record already holds the edited values even when this save returns false.
            if (DBServer.SaveAutoCancelReservationsData(mAutoCancelDetails))
            {
                return true;
            }

            return false;
        }

        private void checkBoxActivateAutoCancel_CheckedChanged(object sender, EventArgs e)
        {
            enableControls(checkBoxActivateAutoCancel.Checked);
        }
    }
}
