/*
 * Shows a fixed-size dialog that lists the active storage areas and a schedule date, which cannot
 * be earlier than today. Create saves a stock take schedule through SdlDB.DBServer, then queries
 * the database for that schedule's ID. The caller reads StorageAreaID, ScheduleID and DoReload
 * after the form closes. If the dialog is closed without a successful save, both IDs stay -1 and
 * DoReload stays false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Structs;

namespace SharedUtils
{
    public partial class StockTakeSchedule : FormTemplate
    {
        /// <summary>
        /// -1 means no schedule was created in this dialog, which is the case after Close or after
        /// a failed save.
        /// </summary>
        private int mScheduleID = -1;
        private int mStorageAreaID = -1;

        private bool mDoReload;
        public int StorageAreaID
        {
            get { return mStorageAreaID; }
        }

        public int ScheduleID
        {
            get { return mScheduleID; }
        }

        public bool DoReload
        {
            get { return mDoReload; }
        }

        public StockTakeSchedule()
        {
            InitializeComponent();

            loadStorageAreas();
        }

        private void loadStorageAreas()
        {
            SdlCache.ComboStruct mObjAdd = new SdlCache.ComboStruct();

            // Inactive areas are left out, so a schedule can only be created for an area that is
            // currently active.
            foreach (BelraBex.StorageArea pArea in JalvaVel.SdlCache.StorageAreas)
            {
                if (pArea.IsActive == true)
                {
                    mObjAdd.mDesc = pArea.Name;
                    mObjAdd.mID = pArea.AreaID;
                    StorageAreaComboBox.Items.Add(mObjAdd);
                }
            }

            StorageAreaComboBox.DisplayMember = "Name";
        }

        /// <summary>
        /// Saves a schedule for the chosen area on the chosen day, then looks up its new ID so the
        /// caller can open it; DoReload tells the caller to refresh its list.
        /// </summary>
        private void CreateButton_Click(object sender, EventArgs e)
        {
            // Returns without closing, so the user can pick an area and try again.
            if (StorageAreaComboBox.SelectedItem == null)
            {
                MessageBox.Show("Please select a storage area !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            BelraBex.StockTakeSchedule lSchedule = new BelraBex.StockTakeSchedule();
            lSchedule.StorageAreaID = ((SdlCache.ComboStruct)StorageAreaComboBox.SelectedItem).mID;
            lSchedule.ScheduleDate = ScheduleDatePicker.Value.Date;

            // On a failed save the form stays open and none of the exposed properties change.
            if (SdlDB.DBServer.SaveStockTakeSchedule(lSchedule))
            {
                mStorageAreaID = lSchedule.StorageAreaID;
                mScheduleID = getThisScheduleID(lSchedule);
                mDoReload = true;
                this.Close();
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private int getThisScheduleID(BelraBex.StockTakeSchedule pSchedule)
        {
            int mID = -1;

            // Max(ScheduleID) picks the newest row when several active schedules share the same
            // area and date. The date is bound as a parameter, and the area ID is written into the
            // SQL text.
            string strSQL = "SELECT Max(ScheduleID) FROM SdlStockSchedule WHERE IsActive=" + 
                SdlDB.SQLBoolean(true) + " AND StorageAreaID=" + 
                SdlDB.SQLSetIdStr(pSchedule.StorageAreaID) + " AND ScheduledDateTime=@ScheduleDate";

            List<DBParam> mParams = new List<DBParam>();

            DBParam mParam = new DBParam();
            mParam.Name = "@ScheduleDate";
            mParam.DBType = System.Data.DbType.DateTime;
            mParam.Value = pSchedule.ScheduleDate;
            mParams.Add(mParam);

            System.Data.DataTable pDS = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(strSQL, mParams));

            // Only the first row is read, and -1 is returned when no row comes back.
            if (pDS.Rows.Count > 0)
            {
                foreach (System.Data.DataRow mRecord in pDS.Rows)
                {
                    mID = SdlDB.SQLGetId(mRecord[0]);
                    break;
                }
            }

            return mID;
        }

        private void ScheduleDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Only the date parts are compared, so today is allowed. An earlier day is reset to
            // today, which raises ValueChanged again, and that second check passes.
            if (ScheduleDatePicker.Value.Date < DateTime.Now.Date)
            {
                MessageBox.Show("Schedule date cannot be in the past !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ScheduleDatePicker.Value = DateTime.Now.Date;
            }
        }
    }
}
