using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using System.Diagnostics;
using System.Resources;
using System.Drawing;
using System.Data.SqlTypes;

namespace WelroVex
{
    public class FennolioSurveys : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.ListView SurveysListView;
        private System.Windows.Forms.ColumnHeader FolioColumnHeader;
        private System.Windows.Forms.ColumnHeader SatisfactionColumnHeader;
        private System.Windows.Forms.ColumnHeader ValueMoneyColumnHeader;
        private System.Windows.Forms.ColumnHeader RecommendColumnHeader;
        private System.Windows.Forms.ColumnHeader LinkColumnHeader;
        private System.Windows.Forms.ColumnHeader GuestColumnHeader;
        private System.Windows.Forms.ColumnHeader DateColumnHeader;
        private System.Windows.Forms.ColumnHeader SourceColumnHeader;

        private DateTime mStartDate;
        private DateTime mEndDate;
        private int mContactID;

        private System.ComponentModel.Container components = null;

        public FennolioSurveys()
        {
            mStartDate = SqlDateTime.MinValue.Value;
            mEndDate = SqlDateTime.MinValue.Value;

            InitializeComponent();

            ToolTip toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 0;
            toolTip.ReshowDelay = 0;
            toolTip.ShowAlways = true;
            toolTip.SetToolTip(SurveysListView, "Double click to download survey !");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SurveysListView = new System.Windows.Forms.ListView();
            this.GuestColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.DateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.FolioColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SatisfactionColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.ValueMoneyColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.RecommendColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.LinkColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SourceColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // SurveysListView
            // 
            this.SurveysListView.AllowColumnReorder = true;
            this.SurveysListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.GuestColumnHeader,
            this.DateColumnHeader,
            this.FolioColumnHeader,
            this.SatisfactionColumnHeader,
            this.ValueMoneyColumnHeader,
            this.RecommendColumnHeader,
            this.LinkColumnHeader,
            this.SourceColumnHeader});
            this.SurveysListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SurveysListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.SurveysListView.FullRowSelect = true;
            this.SurveysListView.GridLines = true;
            this.SurveysListView.Location = new System.Drawing.Point(0, 0);
            this.SurveysListView.MultiSelect = false;
            this.SurveysListView.Name = "SurveysListView";
            this.SurveysListView.Size = new System.Drawing.Size(780, 400);
            this.SurveysListView.TabIndex = 2;
            this.SurveysListView.UseCompatibleStateImageBehavior = false;
            this.SurveysListView.View = System.Windows.Forms.View.Details;
            this.SurveysListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.SurveysListView_ColumnClick);
            this.SurveysListView.DoubleClick += new System.EventHandler(this.SurveysListView_DoubleClick);
            // 
            // GuestColumnHeader
            // 
            this.GuestColumnHeader.Text = "Guest";
            this.GuestColumnHeader.Width = 140;
            // 
            // DateColumnHeader
            // 
            this.DateColumnHeader.Text = "Date";
            this.DateColumnHeader.Width = 80;
            // 
            // FolioColumnHeader
            // 
            this.FolioColumnHeader.Text = "Folio";
            this.FolioColumnHeader.Width = 50;
            // 
            // SatisfactionColumnHeader
            // 
            this.SatisfactionColumnHeader.Text = "Rating/Satisfaction";
            this.SatisfactionColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.SatisfactionColumnHeader.Width = 110;
            // 
            // ValueMoneyColumnHeader
            // 
            this.ValueMoneyColumnHeader.Text = "Value for Money";
            this.ValueMoneyColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.ValueMoneyColumnHeader.Width = 90;
            // 
            // RecommendColumnHeader
            // 
            this.RecommendColumnHeader.Text = "Would Recommend";
            this.RecommendColumnHeader.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.RecommendColumnHeader.Width = 110;
            // 
            // LinkColumnHeader
            // 
            this.LinkColumnHeader.Text = "Link";
            this.LinkColumnHeader.Width = 126;
            // 
            // SourceColumnHeader
            // 
            this.SourceColumnHeader.Text = "Source";
            this.SourceColumnHeader.Width = 70;
            // 
            // FennolioSurveys
            // 
            this.Controls.Add(this.SurveysListView);
            this.Name = "FennolioSurveys";
            this.Size = new System.Drawing.Size(780, 400);
            this.ResumeLayout(false);

        }

        public void refreshList(int pContactID)
        {
            refreshList(pContactID, SqlDateTime.MinValue.Value, SqlDateTime.MinValue.Value);
        }

        public void refreshList(int pContactID, DateTime pFrom, DateTime pTo)
        {
            mStartDate = pFrom;
            mEndDate = pTo;
            mContactID = pContactID;

            string mCommand;
            bool mSharedDB = !string.IsNullOrEmpty(SdlCache.ActiveVenueContactDatabaseName);

            if (!SdlDB.Active)
                return;

            mCommand = "SELECT (CASE WHEN (SdSurveys.ContactID IS NULL) THEN Reviewer ELSE (SELECT ISNULL(Firstname,'') + ' ' + Lastname FROM " + SdlCache.GetSharedTableName("SdContacts") + " WHERE ContactID=SdSurveys.ContactID) END),CompletedDate,ReservationID,(SELECT SdVenues.Name FROM SdVenues WHERE SdVenues.VenueID=(SELECT SdReservations.VenueID FROM SdReservations WHERE SdReservations.ReservationID=SdSurveys.ReservationID)),Result1,Result2,Result3,Link,BDCReviewID,Source,Reply,Positive,Negative FROM SdSurveys";
            bool mFirst = false;

            List<BelraBex.Structs.DBParam> mParams = new List<BelraBex.Structs.DBParam>();
            if (pContactID > 0)
            {
                mCommand = mCommand + " WHERE ContactID=@ContactID";
                mFirst = true;

                mParams.Add(new BelraBex.Structs.DBParam() { DBType = DbType.Int32, Name = "@ContactID", Value = pContactID });
            }

            if (pFrom > SqlDateTime.MinValue.Value)
            {
                mCommand += mFirst ? " AND" : " WHERE";
                mCommand += " CompletedDate >= @StartDate";
                mFirst = true;

                mParams.Add(new BelraBex.Structs.DBParam() { DBType = DbType.DateTime, Name = "@StartDate", Value = pFrom.Date });
            }

            if (pTo > SqlDateTime.MinValue.Value)
            {
                mCommand += mFirst ? " AND" : " WHERE";
                mCommand += " CompletedDate < @EndDate";
                mFirst = true;

                mParams.Add(new BelraBex.Structs.DBParam() { DBType = DbType.DateTime, Name = "@EndDate", Value = pTo.Date.AddDays(1) });
            }

            mCommand += " ORDER BY CompletedDate";

            try
            {
                DataTable mTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(mCommand, mParams));

                SurveysListView.BeginUpdate();
                SurveysListView.Items.Clear();

                foreach (DataRow mRow in mTable.Rows)
                {
                    string mContactName = SdlDB.SQLGetString(mRow[0]);
                    if (!string.IsNullOrEmpty(mContactName))
                        mContactName = mContactName.Trim();

                    ListViewItem mItem = new ListViewItem(mContactName);

                    mItem.SubItems.Add(SdlDB.SQLGetDateTime(mRow[1]).ToShortDateString());

                    string mFolio = mRow[2] == DBNull.Value || Convert.ToInt32(mRow[2]) <= 0 ? "" : Convert.ToInt32(mRow[2]).ToString();
                    if (mSharedDB)
                        mFolio += " (" + SdlDB.SQLGetString(mRow[3]) + ")";
                    mItem.SubItems.Add(mFolio);

                    int mScoreSatisfaction = mRow[4] == DBNull.Value ? 0 : Convert.ToInt32(mRow[4]);
                    int mScoreMoney = mRow[5] == DBNull.Value ? 0 : Convert.ToInt32(mRow[5]);
                    int mScoreRecommend = mRow[6] == DBNull.Value ? 0 : Convert.ToInt32(mRow[6]);

                    mItem.SubItems.Add(mScoreSatisfaction <= 0 ? "" : mScoreSatisfaction.ToString());
                    mItem.SubItems.Add(mScoreMoney <= 0 ? "" : mScoreMoney.ToString());
                    mItem.SubItems.Add(mScoreRecommend <= 0 ? "" : mScoreRecommend.ToString());

                    string mLink = SdlDB.SQLGetString(mRow[7]);
                    mItem.SubItems.Add(mLink);
                    mItem.SubItems.Add(SdlDB.SQLGetString(mRow[9]));

                    mItem.Tag = mLink;
                    if (!string.IsNullOrEmpty(SdlDB.SQLGetString(mRow[8])) && !string.IsNullOrEmpty(SdlDB.SQLGetString(mRow[9])))
                    {
                        // Booking.com
                        mItem.Tag = SdlDB.SQLGetString(mRow[8]);
                        if (string.IsNullOrEmpty(SdlDB.SQLGetString(mRow[10])) && !string.IsNullOrEmpty(SdlDB.SQLGetString(mRow[11])) && !string.IsNullOrEmpty(SdlDB.SQLGetString(mRow[12])))
                        {
                            // Negative comments, show red color
                            mItem.ForeColor = Color.Red;
                        }
                    }
                    else if (mScoreSatisfaction == 0 || mScoreMoney == 0 || mScoreRecommend == 0)
                    {
                        mItem.ForeColor = Color.Black;
                    }
                    else if (mScoreSatisfaction < 3 || mScoreMoney < 3 || mScoreRecommend < 3)
                    {
                        // Marked as below average, show red color
                        mItem.ForeColor = Color.Red;
                    }
                    else if (mScoreSatisfaction == 3 || mScoreMoney == 3 || mScoreRecommend == 3)
                    {
                        // Marked as average, show orange color
                        mItem.ForeColor = Color.Orange;
                    }
                    else
                    {
                        // Marked as above average, show green color
                        mItem.ForeColor = Color.Green;
                    }

                    SurveysListView.Items.Add(mItem);
                }
                SurveysListView.EndUpdate();

                if (pContactID > 0)
                {
                    if (mSharedDB)
                        FolioColumnHeader.Width += GuestColumnHeader.Width;

                    GuestColumnHeader.Width = 0;

                }
                else if (mSharedDB)
                {
                    // Add link width to folio
                    FolioColumnHeader.Width += LinkColumnHeader.Width;
                }
            }
            catch (Exception xe)
            {
                throw new Exception("Could not get information", xe);
            }
        }

        private void SurveysListView_DoubleClick(object sender, EventArgs e)
        {
            if (SurveysListView.SelectedItems.Count == 1 && SurveysListView.SelectedItems[0] != null)
            {
                string mSource = SurveysListView.SelectedItems[0].SubItems[this.SourceColumnHeader.Index].Text;
                string mLink = SurveysListView.SelectedItems[0].SubItems[this.LinkColumnHeader.Index].Text;

                if (SurveysListView.SelectedItems[0].Tag != null && !string.IsNullOrEmpty(SurveysListView.SelectedItems[0].Tag.ToString()))
                {
                    if (!string.IsNullOrEmpty(SurveysListView.SelectedItems[0].Tag.ToString()) && string.IsNullOrEmpty(mLink))
                    {
                        // Booking reply
                        FennolioReviewForm replyForm = new FennolioReviewForm(SurveysListView.SelectedItems[0].Tag.ToString());
                        replyForm.ShowDialog();
                        // refresh list
                        refreshList(mContactID, mStartDate, mEndDate);
                    }
                    else
                    {
                        // View web page
                        Process.Start(SurveysListView.SelectedItems[0].Tag.ToString());
                    }
                }
            }
        }

        private void SurveysListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SharedUtils.FennolioListViewSorterClass.dataType mType = SharedUtils.FennolioListViewSorterClass.dataType.String;
            if (e.Column == 2 || e.Column == 3 || e.Column == 4 || e.Column == 5)
            {
                mType = SharedUtils.FennolioListViewSorterClass.dataType.Number;
            }
            else if (e.Column == 1)
            {
                mType = SharedUtils.FennolioListViewSorterClass.dataType.Date;
            }
            SharedUtils.FennolioListViewSorterClass.SortListView(sender, e.Column, mType);
        }
    }
}
