/*
 * Shows a small dialog where a user enters a new alternative-currency rate for a booking and picks
 * at most one price to leave off the invoice, then hands both to SdlDB.DBServer to save. The
 * constructor loads currencies and runs a series of guards. Only after they pass does it store the
 * booking in mRes and fill the controls through loadExchangeCurrency. Save runs doChecks, which
 * parses the text into mExchangeRate, then asks for confirmation and calls
 * UpdateReservationExchangeRate for the single booking or for its group. The result is left in
 * Saved, SavedRate and SavedDateTime for the caller to read after the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Edits the booking's alternative-currency rate and chooses which price the invoice leaves
    /// out. Saving applies the rate to this booking, or to its whole group.
    /// </summary>
    public class ApplyExchangeRateForm : FormTemplate
    {
        /// <summary>
        /// Set only after every constructor guard passes. The checkbox handlers write to it as soon
        /// as a box is ticked, so its exclude flags can change before Save is confirmed.
        /// </summary>
        private SdhReservation mRes;
        /// <summary>
        /// Written by doChecks through TryParse and read by SaveBtn_Click only after doChecks
        /// returns true, so it then holds a positive parsed rate.
        /// </summary>
        private decimal mExchangeRate;
        private decimal mLoadedRate;
        private List<SdhCurrency> mCurrencies;

        /// <summary>
        /// InitializeComponent never assigns it, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label rateLbl;
        private System.Windows.Forms.TextBox rateInputTextBox;
        private System.Windows.Forms.Label exchangeRateLbl;
        private System.Windows.Forms.Button SaveBtn;
        private System.Windows.Forms.Label rateSymbolLbl;
        private System.Windows.Forms.Label CurrentRatelabel;
        private System.Windows.Forms.CheckBox checkBoxExcludeLocalPricePDF;
        private System.Windows.Forms.CheckBox checkBoxExcludeForeignPricePDF;

        public SdhReservation Reservation
        {
            get { return mRes; }
        }

        /// <summary>
        /// True only when UpdateReservationExchangeRate returned true. It stays false after Cancel
        /// or a failed update.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Stays 0, as SavedDateTime stays DateTime.MinValue, until a save succeeds. Then it holds
        /// the rate saved, and SavedDateTime holds the local time of the save.
        /// </summary>
        public decimal SavedRate { get; set; }

        public DateTime SavedDateTime { get; set; }

        /// <summary>
        /// Every early return leaves mRes null. The Save and checkbox handlers dereference mRes, so
        /// the caller must only show the form when Reservation is non-null. If SdlDB is inactive,
        /// the controls are never created either.
        /// </summary>
        public ApplyExchangeRateForm(SdhReservation pRes)
        {
            if (!SdlDB.Active)
            {
                return;
            }

            InitializeComponent();

            mCurrencies = SdlDB.DBServer.LoadAllCurrencies();

            // Status 3 is the checked-out case described in the message.
            if (pRes.ReservationStatusID == (int)ReservationStatusConsts.CheckedOut)
            {
                MessageBox.Show(this, "Booking has already been Checked-Out.\n\nChange the Reservation Status first.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            if (!pRes.IsActive)
            {
                return;
            }

            if (!SdlCache.ActiveVenueActivateForeignCurrency)
            {
                return;
            }

            // Count can never be below zero, so only a null list stops the form here.
            if (mCurrencies == null || mCurrencies.Count < 0)
            {
                return;
            }

            mRes = pRes;

            // Reset here so a caller reading the results after a cancelled dialog sees no save.
            Saved = false;
            SavedRate = 0;
            SavedDateTime = DateTime.MinValue;

            // Input is limited to 20 characters drawn from digits, comma and period.
            FennolioValidateText.initialise(rateInputTextBox, 20, "0-9,.", true);

            ToolTip ratettip = new ToolTip();
            string ratetooltipstring = "Save the entered rate on the booking(s).";
            ratettip.ToolTipTitle = "Save: ";
            ratettip.SetToolTip(this.SaveBtn, ratetooltipstring);

            // Must run after mRes is set: it reads mRes, and setting the checkboxes fires handlers
            // that write to mRes.
            loadExchangeCurrency();
        }

        private void loadExchangeCurrency()
        {
            // Kept so that SaveBtn_Click logs an activity only when the rate actually changed.
            mLoadedRate = mRes.CurrencyRate;
            rateInputTextBox.Text = mRes.CurrencyRate.ToString();
            // Order matters here. Setting the local box fires its handler, which clears
            // mRes.ExcludeForeignPricePDF before the next line reads it. Example: a booking with
            // both flags true loads with only the local box ticked, and mRes ends with local true
            // and foreign false.
            checkBoxExcludeLocalPricePDF.Checked = mRes.ExcludeLocalPricePDF;
            checkBoxExcludeForeignPricePDF.Checked = mRes.ExcludeForeignPricePDF;
            
            CurrencyCode code;
            // A booking with a currency number shows that currency's symbol and its own rate.
            // Otherwise the venue's alternative currency and that currency's rate are shown
            // instead.
            if (mRes.CurrencyNumber > 0)
            {
                code = SdlCache.GetCurrencyCode(mRes.CurrencyNumber);

                rateSymbolLbl.Text = code.Symbol;
                exchangeRateLbl.Text = "(" + mRes.CurrencyRate.ToString() + ")";
            }
            else
            {
                SdhCurrency aCurrency = SdlCache.GetVenueAltCurrency();

                // With no venue alternative currency, both labels keep their designer text, "X"
                // and "(rate)", while the text box and checkboxes are already filled.
                if (aCurrency == null)
                {
                    return;
                }

                rateSymbolLbl.Text = aCurrency.Symbol;
                exchangeRateLbl.Text = "(" + aCurrency.ExchangeRate.ToString() + ")";
            }
        }

        private void SaveBtn_Click(object sender, EventArgs e)
        {
            // doChecks shows its own message on failure and returns before the form closes, so the
            // user can correct the entry.
            if (!doChecks())
            {
                return;
            }

            // A negative GroupReservationFolio means a single booking, so only it is updated.
            // Otherwise true is passed and the update covers the whole group.
            if (mRes.GroupReservationFolio < 0)
            {
                // The message shows the parsed value, not the raw text, so the user confirms the
                // rate that will actually be stored.
                DialogResult result = MessageBox.Show("This will save this currency rate of : " + rateSymbolLbl.Text + " " + mExchangeRate.ToString() + " " + "on to this reservation and will update all transactions with the new rate.",
                                                  "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
               

                switch (result)
                {
                    case DialogResult.OK:
                        // The exclude flags are copied onto mRes only when the user confirms.
                        // UpdateReservationExchangeRate takes mRes by ref, so it may replace it.
                        mRes.ExcludeLocalPricePDF = checkBoxExcludeLocalPricePDF.Checked;
                        mRes.ExcludeForeignPricePDF = checkBoxExcludeForeignPricePDF.Checked;
                        Saved = SdlDB.DBServer.UpdateReservationExchangeRate(ref mRes, false, mExchangeRate);
                        break;
                    // Closing the message box with its close button also returns Cancel, so Saved
                    // stays false.
                    case DialogResult.Cancel:
                        Saved = false;
                        break;
                    default:
                        break;                                    
                }
            }
            else
            {
                DialogResult result = MessageBox.Show("This will save the exchange rate on all reservations in the group and update all transactions in the group with the new rate.",
                                                  "Semper", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                
                switch (result)
                {
                    case DialogResult.OK:
                        mRes.ExcludeLocalPricePDF = checkBoxExcludeLocalPricePDF.Checked;
                        mRes.ExcludeForeignPricePDF = checkBoxExcludeForeignPricePDF.Checked;
                        Saved = SdlDB.DBServer.UpdateReservationExchangeRate(ref mRes, true, mExchangeRate);
                        break;
                    case DialogResult.Cancel:
                        Saved = false;
                        break;
                    default:
                        break;
                }
            }

            if (Saved)
            {
                // Recorded only on success, so after a failed save the properties keep 0 and
                // DateTime.MinValue from the constructor.
                SavedRate = mExchangeRate;
                SavedDateTime = DateTime.Now;

                // Example: a loaded rate of 1.5 saved as 1.5 writes no activity, while saving it
                // as 1.6 logs "from 1.5 to 1.6".
                if (mLoadedRate != mExchangeRate)
                {
                    // The activity is logged against mRes.ReservationID after the ref call, so it
                    // uses the booking object left by the update.
                    SdlDB.DBServer.AddActivity("User changed the alternative currency rate on booking from " + mLoadedRate.ToString() + " to " + mExchangeRate.ToString(),
                            ActivityCategory.Reservation, mRes.ReservationID, SdlCache.ActiveUserID);
                }

                MessageBox.Show("Saved Successfully !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // The form closes even after Cancel or a failed save, so Saved tells the caller the
            // outcome.
            this.Close();
        }

        private bool doChecks()
        {
            // Trim makes text of only whitespace count as empty.
            if (String.IsNullOrEmpty(rateInputTextBox.Text.Trim()))
            {
                MessageBox.Show("The rate may not be left empty!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // TryParse uses the current culture. The comma the input filter allows may therefore
            // act as a group or a decimal separator depending on the locale.
            if (!decimal.TryParse(rateInputTextBox.Text.Trim(), out mExchangeRate))
            {
                MessageBox.Show("Please enter a valid Rate!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // Zero is rejected along with negative values.
            if (Convert.ToDecimal(mExchangeRate) <= 0)
            {
                MessageBox.Show("The rate may not be less than 0!", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The two exclude options are mutually exclusive: ticking one clears the other. Unticking
        /// a box only clears that box and changes nothing on mRes. Both handlers also fire when
        /// loadExchangeCurrency sets Checked.
        /// </summary>
        private void checkBoxExcludeForeignPricePDF_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxExcludeForeignPricePDF.Checked)
            {
                mRes.ExcludeForeignPricePDF = true;
                mRes.ExcludeLocalPricePDF = false;
                // Unchecking the other box fires its handler, which does nothing because that box
                // is now unchecked, so the two handlers cannot call each other in a loop.
                checkBoxExcludeLocalPricePDF.Checked = false;               
            }
        }

        private void checkBoxExcludeLocalPricePDF_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxExcludeLocalPricePDF.Checked)
            {
                mRes.ExcludeLocalPricePDF = true;
                mRes.ExcludeForeignPricePDF = false;
                checkBoxExcludeForeignPricePDF.Checked = false;
            }
        }

        /// <summary>
        /// Disposes the designer container only on an explicit Dispose call, not from a finalizer,
        /// then lets the base form release its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the fixed 450 by 273 layout (minimum and maximum size are equal, so it cannot be
        /// resized) and wires the Save click and both CheckedChanged events. It is called only from
        /// the constructor, after the SdlDB.Active check.
        /// </summary>
        private void InitializeComponent()
        {
            this.rateLbl = new System.Windows.Forms.Label();
            this.rateInputTextBox = new System.Windows.Forms.TextBox();
            this.exchangeRateLbl = new System.Windows.Forms.Label();
            this.SaveBtn = new System.Windows.Forms.Button();
            this.rateSymbolLbl = new System.Windows.Forms.Label();
            this.CurrentRatelabel = new System.Windows.Forms.Label();
            this.checkBoxExcludeLocalPricePDF = new System.Windows.Forms.CheckBox();
            this.checkBoxExcludeForeignPricePDF = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // rateLbl
            // 
            this.rateLbl.AutoSize = true;
            this.rateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rateLbl.Location = new System.Drawing.Point(18, 20);
            this.rateLbl.Name = "rateLbl";
            this.rateLbl.Size = new System.Drawing.Size(189, 24);
            this.rateLbl.TabIndex = 5;
            this.rateLbl.Text = "Exchange Rate for ";
            // 
            // rateInputTextBox
            // 
            this.rateInputTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rateInputTextBox.Location = new System.Drawing.Point(22, 111);
            this.rateInputTextBox.Name = "rateInputTextBox";
            this.rateInputTextBox.Size = new System.Drawing.Size(408, 31);
            this.rateInputTextBox.TabIndex = 1;
            // 
            // exchangeRateLbl
            // 
            this.exchangeRateLbl.AutoSize = true;
            this.exchangeRateLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exchangeRateLbl.Location = new System.Drawing.Point(109, 147);
            this.exchangeRateLbl.Name = "exchangeRateLbl";
            this.exchangeRateLbl.Size = new System.Drawing.Size(59, 24);
            this.exchangeRateLbl.TabIndex = 8;
            this.exchangeRateLbl.Text = "(rate)";
            // 
            // SaveBtn
            // 
            this.SaveBtn.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.SaveBtn.FlatAppearance.MouseDownBackColor = System.Drawing.Color.WhiteSmoke;
            this.SaveBtn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.WhiteSmoke;
            this.SaveBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SaveBtn.Location = new System.Drawing.Point(113, 187);
            this.SaveBtn.Name = "SaveBtn";
            this.SaveBtn.Size = new System.Drawing.Size(216, 40);
            this.SaveBtn.TabIndex = 4;
            this.SaveBtn.Text = "Save Rate ";
            this.SaveBtn.UseVisualStyleBackColor = true;
            this.SaveBtn.Click += new System.EventHandler(this.SaveBtn_Click);
            // 
            // rateSymbolLbl
            // 
            this.rateSymbolLbl.AutoSize = true;
            this.rateSymbolLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rateSymbolLbl.Location = new System.Drawing.Point(213, 20);
            this.rateSymbolLbl.Name = "rateSymbolLbl";
            this.rateSymbolLbl.Size = new System.Drawing.Size(25, 24);
            this.rateSymbolLbl.TabIndex = 9;
            this.rateSymbolLbl.Text = "X";
            // 
            // CurrentRatelabel
            // 
            this.CurrentRatelabel.AutoSize = true;
            this.CurrentRatelabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CurrentRatelabel.Location = new System.Drawing.Point(18, 147);
            this.CurrentRatelabel.Name = "CurrentRatelabel";
            this.CurrentRatelabel.Size = new System.Drawing.Size(85, 24);
            this.CurrentRatelabel.TabIndex = 10;
            this.CurrentRatelabel.Text = "Current:";
            // 
            // checkBoxExcludeLocalPricePDF
            // 
            this.checkBoxExcludeLocalPricePDF.AutoSize = true;
            this.checkBoxExcludeLocalPricePDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxExcludeLocalPricePDF.Location = new System.Drawing.Point(22, 47);
            this.checkBoxExcludeLocalPricePDF.Name = "checkBoxExcludeLocalPricePDF";
            this.checkBoxExcludeLocalPricePDF.Size = new System.Drawing.Size(316, 29);
            this.checkBoxExcludeLocalPricePDF.TabIndex = 11;
            this.checkBoxExcludeLocalPricePDF.Text = "Exclude local price on invoice";
            this.checkBoxExcludeLocalPricePDF.UseVisualStyleBackColor = true;
            this.checkBoxExcludeLocalPricePDF.CheckedChanged += new System.EventHandler(this.checkBoxExcludeLocalPricePDF_CheckedChanged);
            // 
            // checkBoxExcludeForeignPricePDF
            // 
            this.checkBoxExcludeForeignPricePDF.AutoSize = true;
            this.checkBoxExcludeForeignPricePDF.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxExcludeForeignPricePDF.Location = new System.Drawing.Point(22, 76);
            this.checkBoxExcludeForeignPricePDF.Name = "checkBoxExcludeForeignPricePDF";
            this.checkBoxExcludeForeignPricePDF.Size = new System.Drawing.Size(337, 29);
            this.checkBoxExcludeForeignPricePDF.TabIndex = 12;
            this.checkBoxExcludeForeignPricePDF.Text = "Exclude foreign price on invoice";
            this.checkBoxExcludeForeignPricePDF.UseVisualStyleBackColor = true;
            this.checkBoxExcludeForeignPricePDF.CheckedChanged += new System.EventHandler(this.checkBoxExcludeForeignPricePDF_CheckedChanged);
            // 
            // ApplyExchangeRateForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(442, 242);
            this.Controls.Add(this.checkBoxExcludeForeignPricePDF);
            this.Controls.Add(this.checkBoxExcludeLocalPricePDF);
            this.Controls.Add(this.CurrentRatelabel);
            this.Controls.Add(this.rateSymbolLbl);
            this.Controls.Add(this.SaveBtn);
            this.Controls.Add(this.exchangeRateLbl);
            this.Controls.Add(this.rateInputTextBox);
            this.Controls.Add(this.rateLbl);
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(450, 273);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(450, 273);
            this.Name = "ApplyExchangeRateForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Exchange Rate";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
