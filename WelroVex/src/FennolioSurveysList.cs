/*
 * Shows a survey list control plus venue review scores, and filters the list by date. On load it
 * checks permission 405, then fills the list with every contact's surveys and appends scores to
 * the labels. The Filter button reloads the list for the chosen dates, and the two date pickers'
 * change handlers keep From no later than To.
 */
using System;
using System.Windows.Forms;
using JalvaVel;
using System.Resources;

namespace WelroVex
{
    public partial class FennolioSurveysList : FormTemplate
    {
        public FennolioSurveysList() : base()
        {
            InitializeComponent();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void FennolioSurveysList_Load(object sender, EventArgs e)
        {
            // When the active user may not run this action, the form closes itself during Load.
            if (!SdlCache.ActiveUserMayExecute(405, this))
            {
                Close();
            }
            else
            {
                // Passing -1 means no contact filter, because refreshList only adds a ContactID
                // condition for values above zero; no date bounds apply either.
                FennolioSurveys.refreshList(-1);
                loadTotalScores();
            }
        }

        private void loadTotalScores()
        {
            try
            {
                string lastErr;
                if (SdlDB.DBServer.RetrieveBDCGRPropertyScores(out lastErr))
                {
                    BelraBex.SdlVenueInfo v = SdlDB.DBServer.GetActiveVenue();

                    // The label text from resources acts as a caption that the score is appended
                    // to, with one decimal, e.g. 8.46 shows as 8.5.
                    labelCleanScore.Text += v.ReviewCleanScore.ToString("0.0");
                    labelComfortScore.Text += v.ReviewComfortScore.ToString("0.0");
                    labelLocationScore.Text += v.ReviewLocationScore.ToString("0.0");
                    labelValueScore.Text += v.ReviewValueScore.ToString("0.0");
                    labelReviewScore.Text += v.ReviewTotalScore.ToString("0.0");
                }
                else
                {
                    MessageBox.Show("Could not load Booking.com property scores\n" + lastErr, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception xe)
            {
                // Errors are only logged, so the form stays open without scores.
                SdlDB.WriteLog(xe, SdlDB.LogType.ErrorMessage);
            }
        }

        private void buttonFilter_Click(object sender, EventArgs e)
        {
            try
            {
                if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
                {
                    MessageBox.Show("From date cannot be later that to date", "", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                // refreshList queries CompletedDate before the day after To, so the To date is
                // included.
                FennolioSurveys.refreshList(-1, dateTimePickerFilterFrom.Value.Date, dateTimePickerFilterTo.Value.Date);
            }
            catch (Exception xe)
            {
                SdlDB.WriteLog(xe, SdlDB.LogType.ErrorMessage);
            }
        }

        private void dateTimePickerFilterFrom_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                // Moving From past To drags To along with it; setting To raises To's ValueChanged,
                // whose check then finds the dates equal and does nothing.
                dateTimePickerFilterTo.Value = dateTimePickerFilterFrom.Value;
            }
        }

        private void dateTimePickerFilterTo_ValueChanged(object sender, EventArgs e)
        {
            if (dateTimePickerFilterFrom.Value.Date > dateTimePickerFilterTo.Value.Date)
            {
                dateTimePickerFilterFrom.Value = dateTimePickerFilterTo.Value;
            }
        }
    }
}
