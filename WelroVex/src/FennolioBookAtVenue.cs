/*
 * Shows a venue's web booking page inside an embedded browser. The constructor stores the venue
 * ID, the arrival and departure dates and a book-now flag. When the form loads, it builds a
 * query-string URL from these and the cached active venue ID, then navigates the browser there.
 * Book-now opens a room request with a night count; otherwise an activities page gets only the
 * arrival date.
 */
using SharedUtils;
using System;
using System.Windows.Forms;

namespace WelroVex
{
	/// <summary>
	/// Summary description for FennolioBookAtVenue.
	/// </summary>
	public class FennolioBookAtVenue : JalvaVel.FormTemplate
	{
		/// <summary>
		/// Stays -1 until the constructor assigns it. It is sent into the URL unchecked.
		/// </summary>
		private int mVenueID = -1;
		private DateTime mArrive;
		private DateTime mDepart;
		private System.Windows.Forms.WebBrowser WebBrowser;
		public bool mIsBookNow;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public FennolioBookAtVenue(int pVenueID, DateTime pArrive, DateTime pDepart, bool pIsBookNow)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			mVenueID = pVenueID;
			mArrive = pArrive;
			mDepart = pDepart;
			mIsBookNow = pIsBookNow;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FennolioBookAtVenue));
            this.WebBrowser = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // WebBrowser
            // 
            resources.ApplyResources(this.WebBrowser, "WebBrowser");
            this.WebBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebBrowser.Name = "WebBrowser";
            // 
            // FennolioBookAtVenue
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.WebBrowser);
            this.Name = "FennolioBookAtVenue";
            this.ShowInTaskbar = true;
            this.Load += new System.EventHandler(this.FennolioBookAtVenue_Load);
            this.ResumeLayout(false);

		}
		#endregion

		private void FennolioBookAtVenue_Load(object sender, EventArgs e)
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;

				if(mIsBookNow)
				{
					string fullPath = @"https://www.venue-bookings.example/booknow/Request.aspx?VenueID=" + mVenueID.ToString();		
					fullPath += @"&ChannelID=" + 73.ToString();
					fullPath += @"&FromVenueID=" + JalvaVel.SdlCache.ActiveVenueID.ToString();
					fullPath += @"&ResponseUrl=https://www.venue-bookings.example/";
					fullPath += @"&Day=" + mArrive.Date.Day.ToString();
					fullPath += @"&Month=" + mArrive.Date.Month.ToString();
					fullPath += @"&Year=" + mArrive.Date.Year.ToString();
					// Counts whole days between the two dates, ignoring time of day. For example,
					// arriving on the 3rd at 18:00 and departing on the 5th at 09:00 gives 2. A
					// departure before the arrival gives a negative count.
					fullPath += @"&Nights=" + (mDepart.Date - mArrive.Date).Days.ToString();

					WebBrowser.Navigate(fullPath);
				}
				else
				{
					string fullPath = @"https://www.venue-bookings.example/bookactivity/activities.aspx?VenueID=" + mVenueID.ToString();		
					fullPath += @"&ChannelID=" + 73.ToString();
					fullPath += @"&FromVenueID=" + JalvaVel.SdlCache.ActiveVenueID.ToString();
					fullPath += @"&ResponseUrl=https://www.venue-bookings.example/";
					fullPath += @"&Day=" + mArrive.Date.Day.ToString();
					fullPath += @"&Month=" + mArrive.Date.Month.ToString();
					fullPath += @"&Year=" + mArrive.Date.Year.ToString();

					WebBrowser.Navigate(fullPath);
				}
			}
			catch{}
			// Runs after the empty catch, so the cursor resets even if building the URL or
			// navigating throws.
			this.Cursor = Cursors.Default;
		}
	}
}
