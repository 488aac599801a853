/*
 * Shows a grid of rates for one rate name and product type, with one column per day and one row
 * per rate component. initialise walks the days from the start date, loading a month of rates from
 * the database and reloading when a day falls in another month. For each day it appends one cell
 * to the rows through addRateDetail or addEmptyValue. The rows are built up front as fields so
 * cells can be appended in step, and only after all days are processed does the rate type of the
 * last matching entry decide which group of rows goes into the list.
 */
using BelraBex;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// SuhRateDetails
    /// </summary>
    public class SuhRateDetails : FormTemplate
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ListView listViewRates;

        #region Variables

        /// <summary>
        /// All seventeen rows exist from construction and cells are appended to them per day. Only
        /// the group for the final rate type is added to the list: nine adult and three child rows
        /// for type 2, four per-person rows for type 1, the unit row for type 0.
        /// </summary>
        private ListViewItem adult1 = new ListViewItem("Adult1");
        private ListViewItem adult2 = new ListViewItem("Adult2");
        private ListViewItem adult3 = new ListViewItem("Adult3");
        private ListViewItem adult4 = new ListViewItem("Adult4");
        private ListViewItem adult5 = new ListViewItem("Adult5");
        private ListViewItem adult6 = new ListViewItem("Adult6");
        private ListViewItem adult7 = new ListViewItem("Adult7");
        private ListViewItem adult8 = new ListViewItem("Adult8");
        private ListViewItem adult9p = new ListViewItem("Adult9p");
        private ListViewItem child1 = new ListViewItem("Child1");
        private ListViewItem child2 = new ListViewItem("Child2");
        private ListViewItem child3 = new ListViewItem("Child3");
        private ListViewItem adultpp = new ListViewItem("Adultpp");
        private ListViewItem child1pp = new ListViewItem("Child1pp");
        private ListViewItem child2pp = new ListViewItem("Child2pp");
        private ListViewItem child3pp = new ListViewItem("Child3pp");
        private ListViewItem unit = new ListViewItem("Unit");

        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Single-day form: start and end are the same date, which initialise turns into one
        /// column.
        /// </summary>
        public SuhRateDetails(int pRateNameID, int pProdTypeID, DateTime pDate)
        {
            InitializeComponent();
            this.initialise(pRateNameID, pProdTypeID, pDate, pDate);
        }

        public SuhRateDetails(int pRateNameID, int pProdTypeID, DateTime pStartDate, DateTime pEndDate)
        {
            InitializeComponent();
            this.initialise(pRateNameID, pProdTypeID, pStartDate, pEndDate);
        }
        #endregion

        #region Methods

        #region Initialization

        private void initialise(int pRateNameID, int pProdTypeID, DateTime pStartDate, DateTime pEndDate)
        {
            SdhProductType lProdType = SdlCache.GetProductType(pProdTypeID);

            SdhMonthRates lMonthRates = SdlDB.DBServer.LoadAllMonthRates1(pStartDate.Month, pStartDate.Year, pRateNameID);

            // Number of day columns; the end date itself gets no column unless it equals the
            // start. Example: 30 Jan to 2 Feb gives 3 columns, 30/01, 31/01 and 01/02, while equal
            // dates give 0, raised to 1.
            int lIndex = (pEndDate - pStartDate).Days;
            if (lIndex <= 0)
            {
                lIndex = 1;
            }

            // Starts one below the start day because the loop increments it first, so inside the
            // loop it holds the 1-based day of month of the current date.
            int lRowCount = pStartDate.Day - 1;
            // Defaults to the first group, so if no day finds the product type the adult and child
            // rows are shown, filled with 0.00.
            int lRateType = 2;

            if (lProdType != null)
            {
                // Appends the product type's name and description to the designer title when the
                // type is known.
                Text += " - " + lProdType.Name + " / " + lProdType.Description;
            }

            listViewRates.BeginUpdate();
            listViewRates.Items.Clear();

            //Add Columns
            listViewRates.Columns.Add("Type");

            for (int i = 0; i < lIndex; i++)
            {
                lRowCount++;
                // Column header for the day, showing day and month only; the column added before
                // the loop labels the rows.
                listViewRates.Columns.Add(pStartDate.AddDays(i).ToString("dd/MM"));

                // With no rates held, every row gets a 0.00 cell so all rows keep one cell per
                // column.
                if (lMonthRates == null || lMonthRates.mRateVals == null || lMonthRates.mRateVals.Count == 0)
                {
                    this.addEmptyValue();
                }
                else
                {
                    //If next month load the next month's rates
                    if (lMonthRates.mRateVals[0].mMonth != pStartDate.AddDays(i).Month || lMonthRates.mRateVals[0].mYear != pStartDate.AddDays(i).Year)
                    {
                        // The first entry's month and year identify which month is loaded. When
                        // the current date is in another month, that month is loaded into
                        // lMonthRates, and on failure the day is shown as 0.00.
                        if (!SdlDB.DBServer.LoadMonthRates(ref lMonthRates, pRateNameID, pStartDate.AddDays(i).Month, pStartDate.AddDays(i).Year))
                        {
                            this.addEmptyValue();
                            continue;
                        }

                        if (lMonthRates == null || lMonthRates.mRateVals == null || lMonthRates.mRateVals.Count == 0)
                        {
                            this.addEmptyValue();
                            continue;
                        }
                        else //New Month
                        {
                            // Day numbering restarts at 1 for the new month; in the 30 Jan example
                            // the third day loads February and reads index 0 of its arrays.
                            lRowCount = 1;
                        }
                    }

                    //Find the specific product type
                    bool lFound = false;
                    // Uses the first entry for the product type; its rate type overwrites
                    // lRateType, so the last day that finds it decides which rows are shown.
                    for (int j = 0; j < lMonthRates.mRateVals.Count; j++)
                    {
                        if (lMonthRates.mRateVals[j].mProductTypeID == pProdTypeID)
                        {
                            //Rate Type
                            lRateType = lMonthRates.mRateVals[j].mRateType;

                            //Add the rate recored
                            this.addRateDetail(lRowCount, lMonthRates.mRateVals[j]);

                            lFound = true;
                            break;
                        }
                    }

                    // A month without this product type still contributes a 0.00 cell to every
                    // row.
                    if (!lFound)
                    {
                        this.addEmptyValue();
                    }
                }

            }

            // Rows are added only now, after every day has appended its cell, so their sub-items
            // are already complete.
            if (lRateType == 2)
            {
                listViewRates.Items.Add(adult1);
                listViewRates.Items.Add(adult2);
                listViewRates.Items.Add(adult3);
                listViewRates.Items.Add(adult4);
                listViewRates.Items.Add(adult5);
                listViewRates.Items.Add(adult6);
                listViewRates.Items.Add(adult7);
                listViewRates.Items.Add(adult8);
                listViewRates.Items.Add(adult9p);
                listViewRates.Items.Add(child1);
                listViewRates.Items.Add(child2);
                listViewRates.Items.Add(child3);
            }
            else if (lRateType == 1)
            {
                listViewRates.Items.Add(adultpp);
                listViewRates.Items.Add(child1pp);
                listViewRates.Items.Add(child2pp);
                listViewRates.Items.Add(child3pp);
            }
            else if (lRateType == 0)
            {
                listViewRates.Items.Add(unit);
            }

            listViewRates.EndUpdate();

            // Keeps the window above others once it is filled.
            TopMost = true;
            BringToFront();
        }

        #endregion

        /// <summary>
        /// pIndex is the 1-based day of month; it is decremented to index the per-day arrays, so
        /// day 30 reads element 29. Only the rows of the entry's own rate type get a cell.
        /// </summary>
        private void addRateDetail(int pIndex, SdhMonthRates.kRateVals rate)
        {
            pIndex--;

            if (rate.mRateType == 2)
            {
                adult1.SubItems.Add(rate.mAdult1[pIndex].ToString());
                adult2.SubItems.Add(rate.mAdult2[pIndex].ToString());
                adult3.SubItems.Add(rate.mAdult3[pIndex].ToString());
                adult4.SubItems.Add(rate.mAdult4[pIndex].ToString());
                adult5.SubItems.Add(rate.mAdult5[pIndex].ToString());
                adult6.SubItems.Add(rate.mAdult6[pIndex].ToString());
                adult7.SubItems.Add(rate.mAdult7[pIndex].ToString());
                adult8.SubItems.Add(rate.mAdult8[pIndex].ToString());
                adult9p.SubItems.Add(rate.mAdult9p[pIndex].ToString());
                child1.SubItems.Add(rate.mChild1[pIndex].ToString());
                child2.SubItems.Add(rate.mChild2[pIndex].ToString());
                child3.SubItems.Add(rate.mChild3[pIndex].ToString());
            }
            else if (rate.mRateType == 1)
            {
                adultpp.SubItems.Add(rate.mAdultpp[pIndex].ToString());
                child1pp.SubItems.Add(rate.mChild1pp[pIndex].ToString());
                child2pp.SubItems.Add(rate.mChild2pp[pIndex].ToString());
                child3pp.SubItems.Add(rate.mChild3pp[pIndex].ToString());
            }
            else if (rate.mRateType == 0)
            {
                unit.SubItems.Add(rate.mUnit[pIndex].ToString());
            }
        }

        /// <summary>
        /// Appends 0.00 to all seventeen rows, whichever group is shown later, so every row gains a
        /// cell for the day.
        /// </summary>
        private void addEmptyValue()
        {
            adult1.SubItems.Add("0.00");
            adult2.SubItems.Add("0.00");
            adult3.SubItems.Add("0.00");
            adult4.SubItems.Add("0.00");
            adult5.SubItems.Add("0.00");
            adult6.SubItems.Add("0.00");
            adult7.SubItems.Add("0.00");
            adult8.SubItems.Add("0.00");
            adult9p.SubItems.Add("0.00");
            child1.SubItems.Add("0.00");
            child2.SubItems.Add("0.00");
            child3.SubItems.Add("0.00");
            adultpp.SubItems.Add("0.00");
            child1pp.SubItems.Add("0.00");
            child2pp.SubItems.Add("0.00");
            child3pp.SubItems.Add("0.00");
            unit.SubItems.Add("0.00");
        }

        #region Windows Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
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
            this.listViewRates = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // listViewRates
            // 
            this.listViewRates.Anchor = ((System.Windows.Forms.AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right)));
            this.listViewRates.FullRowSelect = true;
            this.listViewRates.GridLines = true;
            this.listViewRates.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewRates.HideSelection = false;
            this.listViewRates.Location = new System.Drawing.Point(12, 12);
            this.listViewRates.Name = "listViewRates";
            this.listViewRates.Size = new System.Drawing.Size(570, 232);
            this.listViewRates.TabIndex = 0;
            this.listViewRates.UseCompatibleStateImageBehavior = false;
            this.listViewRates.View = System.Windows.Forms.View.Details;
            // 
            // SuhRateDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 252);
            this.Controls.Add(this.listViewRates);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MinimumSize = new System.Drawing.Size(600, 280);
            this.Name = "SuhRateDetails";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = " Rate Info";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
        #endregion
    }
}
