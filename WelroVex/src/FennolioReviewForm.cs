/*
 * Either constructor calls load with a key field and value; load fills the labels and sets DoShow
 * only when a review row is found. The reply button sends the reply to the channel first. Only
 * after that succeeds does it write the reply to SdSurveys, log an activity and lock the reply
 * box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// One Booking.com guest review (an SdSurveys row with its BDCReviewID, as RetrieveBDCGuestReviews stores them): the
    /// reviewer, score, headline, positive and negative text, and the venue's reply. A review without a reply can be
    /// answered: the reply goes to Booking.com through PMS2WEB.UploadBDCGuestReview (the review as the channel sends it,
    /// LANREVO.BDCGuestReviews, with Reply.Text) and is then kept on the row. DoShow is false when no such review is found.
    /// (FennolioActivityLog, FennolioNoteForm and FennolioSurveys open it; the form was missing from the first commit.)
    /// </summary>
    public class FennolioReviewForm : JalvaVel.FormTemplate
    {
        /// <summary>
        /// Set by load; it keys both the upload and the UPDATE that stores the reply.
        /// </summary>
        private string mReviewID;
        /// <summary>
        /// Stays false unless load finds a row, so callers can skip showing the form.
        /// </summary>
        private bool mDoShow;
        private Label ReviewerLabel;
        private Label ScoreLabel;
        private Label HeaderLabel;
        private TextBox ReviewTextBox;
        private Label ReplyLabel;
        private TextBox ReplyTextBox;
        private Button ReplyButton;
        private Button CloseButton;

        /// <summary>False when the review was not found.</summary>
        public bool DoShow { get { return mDoShow; } }

        /// <summary>The review with this Booking.com review id (notes, surveys list).</summary>
        public FennolioReviewForm(string pReviewID)
        {
            InitializeComponent();
            // An empty ID skips loading, so DoShow stays false.
            if (!string.IsNullOrEmpty(pReviewID))
                load("BDCReviewID", DbType.String, pReviewID);
        }

        /// <summary>The review of this SdSurveys row (the activity log's review entries carry the SurveyID).</summary>
        public FennolioReviewForm(int pSurveyID)
        {
            InitializeComponent();
            // Survey IDs of 0 or less skip loading.
            if (pSurveyID > 0)
                load("SurveyID", DbType.Int32, pSurveyID);
        }

        private void load(string pField, DbType pType, object pValue)
        {
            // With no database the form stays empty and DoShow stays false.
            if (!SdlDB.Active)
                return;
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@ID", DBType = pType, Value = pValue });
            // Only rows with a BDCReviewID count as reviews. The field name comes from the two
            // constructors, and the value is passed as @ID.
            DataSet lDS = SdlDB.DBServer.GetDataSet2("SELECT BDCReviewID, Reviewer, ReviewScore, ReviewHeader, Positive, Negative, Reply, CompletedDate FROM SdSurveys WHERE " + pField + "=@ID AND BDCReviewID IS NOT NULL", lParams);
            if (lDS == null || lDS.Tables.Count == 0 || lDS.Tables[0].Rows.Count == 0)
                return;
            // Only the first matching row is shown.
            DataRow lRow = lDS.Tables[0].Rows[0];
            mDoShow = true;
            mReviewID = lRow["BDCReviewID"].ToString();
            // The completed date follows the reviewer after two spaces, as dd/MM/yyyy.
            ReviewerLabel.Text = lRow["Reviewer"].ToString() + (lRow["CompletedDate"] == DBNull.Value ? "" : "  " + Convert.ToDateTime(lRow["CompletedDate"]).ToString("dd/MM/yyyy"));
            // The score shows one decimal: 8 becomes "Score: 8.0"; a null score leaves the label
            // empty.
            ScoreLabel.Text = lRow["ReviewScore"] == DBNull.Value ? "" : "Score: " + Convert.ToDecimal(lRow["ReviewScore"]).ToString("0.0");
            HeaderLabel.Text = lRow["ReviewHeader"].ToString();
            // The positive text comes first after "+ ", then a blank line, then the negative text
            // after "- ".
            ReviewTextBox.Text = "+ " + lRow["Positive"].ToString() + System.Environment.NewLine + System.Environment.NewLine + "- " + lRow["Negative"].ToString();
            ReplyTextBox.Text = lRow["Reply"].ToString();
            // a review is answered once
            ReplyTextBox.ReadOnly = ReplyTextBox.Text.Length > 0;
            // A stored reply makes the box read-only and disables the button.
            ReplyButton.Enabled = !ReplyTextBox.ReadOnly;
        }

        private void ReplyButton_Click(object sender, EventArgs e)
        {
            // A blank reply does nothing.
            if (ReplyTextBox.Text.Trim().Length == 0)
                return;
            LANREVO.BDCGuestReviews lReview = new LANREVO.BDCGuestReviews();
            lReview.ReviewID = mReviewID;
            lReview.VenueID = SdlCache.ActiveVenueID;
            lReview.Reply = new LANREVO.BDCGuestReviews.BDCReply { Text = ReplyTextBox.Text.Trim(), DateLastChanged = DateTime.Now };
            string lMessage = "";
            bool lOK;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                using (MemoryStream lStream = new MemoryStream())
                {
                    // The review is sent to PMS2WEB as a BinaryFormatter byte array.
                    new BinaryFormatter().Serialize(lStream, lReview);
                    lOK = SdlDB.PMS2WEB.UploadBDCGuestReview(lStream.ToArray(), out lMessage);
                }
            }
            catch (Exception ex)
            {
                // An exception counts as a failed upload, and its message is shown to the user.
                lOK = false;
                lMessage = ex.Message;
            }
            Cursor.Current = Cursors.Default;
            // On failure nothing is stored and the reply stays editable, so the user can try
            // again.
            if (!lOK)
            {
                MessageBox.Show(this, "The reply could not be sent to Booking.com !\n" + lMessage, "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            List<DBParam> lParams = new List<DBParam>();
            lParams.Add(new DBParam { Name = "@Reply", DBType = DbType.String, Value = lReview.Reply.Text });
            lParams.Add(new DBParam { Name = "@RepliedUserID", DBType = DbType.Int32, Value = SdlCache.ActiveUserID });
            lParams.Add(new DBParam { Name = "@DateReplied", DBType = DbType.DateTime, Value = DateTime.Now });
            lParams.Add(new DBParam { Name = "@BDCReviewID", DBType = DbType.String, Value = mReviewID });
            // The UPDATE matches on BDCReviewID, so every row with that ID receives the reply.
            SdlDB.DBServer.SetDataSet2("UPDATE SdSurveys SET Reply=@Reply, RepliedUserID=@RepliedUserID, DateReplied=@DateReplied WHERE BDCReviewID=@BDCReviewID", lParams);
            SdlDB.DBServer.AddActivity("Booking.com Reviews - reply sent", ActivityCategory.Reviews, -1, SdlCache.ActiveUserID);
            // Locked the same way load locks an answered review.
            ReplyTextBox.ReadOnly = true;
            ReplyButton.Enabled = false;
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.ReviewerLabel = new Label();
            this.ScoreLabel = new Label();
            this.HeaderLabel = new Label();
            this.ReviewTextBox = new TextBox();
            this.ReplyLabel = new Label();
            this.ReplyTextBox = new TextBox();
            this.ReplyButton = new Button();
            this.CloseButton = new Button();
            this.SuspendLayout();
            this.ReviewerLabel.Location = new Point(12, 12);
            this.ReviewerLabel.Size = new Size(330, 20);
            this.ScoreLabel.Location = new Point(350, 12);
            this.ScoreLabel.Size = new Size(110, 20);
            this.ScoreLabel.TextAlign = ContentAlignment.TopRight;
            this.HeaderLabel.Location = new Point(12, 36);
            this.HeaderLabel.Size = new Size(448, 20);
            this.HeaderLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.ReviewTextBox.Location = new Point(12, 60);
            this.ReviewTextBox.Size = new Size(448, 140);
            this.ReviewTextBox.Multiline = true;
            this.ReviewTextBox.ReadOnly = true;
            this.ReviewTextBox.ScrollBars = ScrollBars.Vertical;
            this.ReplyLabel.Location = new Point(12, 208);
            this.ReplyLabel.Size = new Size(100, 20);
            this.ReplyLabel.Text = "Reply";
            this.ReplyTextBox.Location = new Point(12, 230);
            this.ReplyTextBox.Size = new Size(448, 100);
            this.ReplyTextBox.Multiline = true;
            this.ReplyTextBox.ScrollBars = ScrollBars.Vertical;
            this.ReplyButton.Location = new Point(304, 340);
            this.ReplyButton.Size = new Size(75, 25);
            this.ReplyButton.Text = "Reply";
            this.ReplyButton.Click += new EventHandler(this.ReplyButton_Click);
            this.CloseButton.Location = new Point(385, 340);
            this.CloseButton.Size = new Size(75, 25);
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(472, 377);
            this.Controls.AddRange(new Control[] { this.ReviewerLabel, this.ScoreLabel, this.HeaderLabel, this.ReviewTextBox, this.ReplyLabel,
                this.ReplyTextBox, this.ReplyButton, this.CloseButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Booking.com review";
            this.ResumeLayout(false);
        }
    }
}
