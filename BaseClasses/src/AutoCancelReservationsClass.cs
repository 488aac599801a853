/*
 * Holds one auto-cancel configuration in mutable properties over private fields with defaults,
 * plus a nested struct carrying per-reservation data; the shown code has no logic beyond plain get
 * and set.
 */
using System;

namespace BaseClasses
{
    public class AutoCancelReservationsClass
    {
        /// <summary>
        /// Starts at -1 until a value is assigned, and the setter accepts any int.
        /// </summary>
        private int mAutoCancelID = -1;
        private bool mByCreatedDate = true;
        private string mWarningSubject = String.Empty;
        private string mWarningMessage = String.Empty;
        /// <summary>
        /// Defaults to 0, and the setter has no range check, so negative values are kept as given.
        /// </summary>
        private int mWarningDays = 0;
        /// <summary>
        /// Email starts on and SMS off; the two flags are independent, so both or neither may be
        /// set.
        /// </summary>
        private bool mWarningEmail = true;
        private bool mWarningSMS = false;
        private string mCancelSubject = String.Empty;
        private string mCancelMessage = String.Empty;
        /// <summary>
        /// Like the warning settings, this starts at 0 and any int is accepted unchecked.
        /// </summary>
        private int mCancelDays = 0;
        private bool mCancelEmail = true;
        private bool mCancelSMS = false;

        /// <summary>
        /// As a struct it is copied on assignment; its string fields default to null rather than
        /// String.Empty, and its DateTime fields default to DateTime.MinValue.
        /// </summary>
        public struct AutoCancelReservationStruct
        {
            public int ReservationID;
            public int GroupReservationID;
            public bool HasPayments;
            public bool IsInvoiced;
            public bool HasActivities;
            public string GuestFirstName;
            public string GuestLastName;
            public DateTime DateArrival;
            public DateTime DateDeparture;
            public decimal DepositAmount;
            public DateTime AutoCancelDate;
            public DateTime DateCreated;
            public bool ChargeMaster;
        }

        /// <summary>
        /// Every property passes the value straight through, so assigning null to a string property
        /// replaces its String.Empty default.
        /// </summary>
        public int AutoCancelID
        {
            get { return mAutoCancelID; }
            set { mAutoCancelID = value; }
        }
        public bool ByCreatedDate
        {
            get { return mByCreatedDate; }
            set { mByCreatedDate = value; }
        }
        public string WarningSubject
        {
            get { return mWarningSubject; }
            set { mWarningSubject = value; }
        }
        public string WarningMessage
        {
            get { return mWarningMessage; }
            set { mWarningMessage = value; }
        }
        public int WarningDays
        {
            get { return mWarningDays; }
            set { mWarningDays = value; }
        }
        public bool WarningEmail
        {
            get { return mWarningEmail; }
            set { mWarningEmail = value; }
        }
        public bool WarningSMS
        {
            get { return mWarningSMS; }
            set { mWarningSMS = value; }
        }
        public string CancelSubject
        {
            get { return mCancelSubject; }
            set { mCancelSubject = value; }
        }
        public string CancelMessage
        {
            get { return mCancelMessage; }
            set { mCancelMessage = value; }
        }
        public int CancelDays
        {
            get { return mCancelDays; }
            set { mCancelDays = value; }
        }
        public bool CancelEmail
        {
            get { return mCancelEmail; }
            set { mCancelEmail = value; }
        }
        public bool CancelSMS
        {
            get { return mCancelSMS; }
            set { mCancelSMS = value; }
        }
    }
}
