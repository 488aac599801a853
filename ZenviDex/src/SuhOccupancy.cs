/*
 * Builds a twelve-month, day-by-day occupancy spreadsheet for the active venue and shows it
 * through the ClosedXML wrapper. The constructor fills the report name, the product type list,
 * today's date and a sorted reservation type list. GenerateButton_Click first derives nightly room
 * and guest capacity from the cached products. It then runs one SQL aggregate per calendar day,
 * whose filter comes from getSQLWhere with a @Date parameter, and writes monthly totals and
 * occupancy percentages. The complimentary checkbox is read both when building the query and when
 * enabling the reservation type dropdown, so the two settings stay linked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using DorraVan;

namespace ZenviDex
{
    using ClosedXML = DorraVan.ClosedXML;
    public partial class SuhOccupancy : FormTemplate
    {
        #region Variables
        /// <summary>
        /// Shown in the report name label and passed to the ClosedXML constructor as the workbook
        /// name.
        /// </summary>
        private string mRepName;
        #endregion

        #region Constructor
        public SuhOccupancy()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Without an active database the form keeps only its designer state: no name, product
            // types or reservation types are loaded.
            if (!SdlDB.Active)
            {
                return;
            }

            mRepName = "Occupancy";
            ReportNameLabl.Text = mRepName;

            // The product types this list ends up holding are read by both the capacity loop and
            // getSQLWhere. An empty list means no product type filter.
            AccProductTypes.LoadTypes(false);

            StartDateTimePicker.Value = DateTime.Today;

            // Must run after InitializeComponent, because SuhOccupancy_Load later selects index 0
            // of the combo box this fills.
            loadResTypeComboBox();
        }
        #endregion

        /// <summary>
        /// Puts an "&lt; ALL &gt;" entry with ID -1 first, then every cached reservation type
        /// sorted by description. The sentinel stays at index 0 because it is added before the
        /// sorted items.
        /// </summary>
        private void loadResTypeComboBox()
        {
            List<IDDescItem> lSortedList = new List<IDDescItem>();
            IDDescItem lDescItem = new IDDescItem();

            ResTypeComboBox.BeginUpdate();
            ResTypeComboBox.Items.Clear();

            lDescItem = new IDDescItem();
            lDescItem.mDesc = "< ALL >";
            lDescItem.mID = -1;
            ResTypeComboBox.Items.Add(lDescItem);
            ResTypeComboBox.SelectedItem = lDescItem;

            // With no cached types the combo holds only the "< ALL >" entry.
            if (SdlCache.ResTypes != null)
            {
                foreach (BelraBex.SdlReservationType lItem in SdlCache.ResTypes)
                {
                    lDescItem = new IDDescItem();
                    lDescItem.mDesc = lItem.Description;
                    lDescItem.mID = lItem.ReservationTypeID;
                    lSortedList.Add(lDescItem);
                }
            }

            // Ordinal comparison is not used; CompareTo orders the descriptions by the current
            // culture.
            lSortedList.Sort(delegate (IDDescItem x, IDDescItem y) {
                return x.mDesc.CompareTo(y.mDesc);
            });

            foreach (IDDescItem lItem in lSortedList)
            {
                ResTypeComboBox.Items.Add(lItem);
            }
            ResTypeComboBox.EndUpdate();
        }

        private string getSQLWhere(string pTableName)
        {
            // A stay covers @Date when it arrived on or before that day and departs after it. A
            // same-day arrival and departure also counts, so a zero-night stay is still reported
            // on its day. Status 5 is always excluded.
            string lAnd = " WHERE (" +
                                    "(" + pTableName + ".DateDepart>@Date AND " + pTableName + ".DateArrival<=@Date) OR " +
                                    "(" + pTableName + ".DateDepart=@Date AND " + pTableName + ".DateArrival=@Date)" +
                                ") AND " +
                                pTableName + ".IsActive=" + SdlDB.SQLBoolean(true) + " AND " +
                                pTableName + ".ReservationStatusID<>5";

            // Status 0 is excluded only when the user ticks the checkbox. The status check is
            // fixed; nothing in this method reads it from user input.
            if (ExcludeProvisionalCheckBox.Checked)
            {
                lAnd += " AND " + pTableName + ".ReservationStatusID<>0";
            }

            // Keeps active-venue, non-no-show reservations whose product is visible and whose
            // product type has ProductTypeType 0.
            lAnd += " AND " +
                        pTableName + ".NoShow=" + SdlDB.SQLBoolean(false) + " AND " +
                        pTableName + ".VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND " +
                        "(" + pTableName + ".ProductID IN (SELECT DISTINCT SdlProducts.ProductID FROM SdlProducts (NOLOCK) " +
                            "WHERE SdlProducts.IsHidden=" + SdlDB.SQLBoolean(false) + " AND SdlProducts.ProductTypeID IN " +
                            "(SELECT DISTINCT ProductTypeID FROM SdlProductTypes (NOLOCK) WHERE (SdlProductTypes.ProductTypeType=" +
                            "0))))";

            // Adds an OR chain over the selected product types. For types 3 and 7 the result is "
            // AND ((T.ProductID IN (... = 3)) OR (T.ProductID IN (... = 7)))". The first term
            // opens the extra parenthesis and the last iteration closes it. With an empty list
            // nothing is appended.
            for (int i = 0; i < AccProductTypes.AccProductTypes.Count; i++)
            {
                if (i == 0)
                {
                    lAnd += " AND ((" + pTableName + ".ProductID IN (SELECT ProductID " +
                    "From SdlProducts (NOLOCK) " +
                    "WHERE SdlProducts.ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + "))";
                }
                else
                {
                    lAnd += " OR (" + pTableName + ".ProductID IN (SELECT ProductID " +
                    "From SdlProducts (NOLOCK) " +
                    "WHERE SdlProducts.ProductTypeID = " + AccProductTypes.AccProductTypes[i].ToString() + "))";
                }

                if (i == AccProductTypes.AccProductTypes.Count - 1)
                {
                    lAnd += ")";
                }

            }

            return lAnd;
        }

        #region GenerateButton_Click
        /// <summary>  
        /// The user has clicked the EXPORT button.  Create and export the occupancy report, beginning at the user inputted month
        /// for the next 12 months in excel
        /// </summary> 
        private void GenerateButton_Click(object sender, System.EventArgs e)
        {
            // In this method lRow is the first header row, lRow1 the current spreadsheet column,
            // and lCol the current row. The first argument of setCellValue is the row.
            int lCard = 0;

            int lRow = 1;
            int lCol = 1;
            int lRow1 = 2;
            int lNumDaysInMonth = 0;

            int lRows = 0;
            int lbnNumFromTableRecord = 0;
            int lrnNumFromTableRecord = 0;
            int lbnNumFromTableRecord2nd = 0;
            int lrnNumFromTableRecord2nd = 0;
            decimal lCountAccumulatorbn = 0;
            int lCountAccumulatorrn = 0;
            int lPrvBN = 0;
            int lPrvRN = 0;
            int lMaxPax = 0;
            decimal lTotalPax = 0;
            bool lGrayCheck = true;

            string lSQL = "";

            if (!SdlDB.Active)
            {
                return;
            }

            // Not re-enabled here; the success path ends by closing the form.
            GenerateButton.Enabled = false;

            DateTime lStartDate, lDate;
            Cursor lOldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            // Day forced to 1 so each month's 31-day loop starts on the first of the month.
            lStartDate = new DateTime(StartDateTimePicker.Value.Year, StartDateTimePicker.Value.Month, 1);

            // GET THE MAX POSSIBLE ROOMS IN THE MONTH
            try
            {
                // lRows counts qualifying accommodation products, which gives the nightly room
                // capacity. lMaxPax sums each product type's maximum guests, which gives the
                // nightly guest capacity. The type filter mirrors getSQLWhere, where an empty list
                // means all types.
                foreach (BelraBex.SdhProduct lProduct in SdlCache.Products)
                {
                    if (lProduct.IsActive && lProduct.VenueID == SdlCache.ActiveVenueID &&
                        SdlCache.IsAccommodation(lProduct.ProductID) && !lProduct.IsHidden &&
                        (AccProductTypes.AccProductTypes.Count == 0 || AccProductTypes.AccProductTypes.Contains(lProduct.ProductTypeID)))
                    {
                        lRows++;
                        lMaxPax += SdlCache.GetMaxPax(lProduct.ProductTypeID);
                    }
                }

                ClosedXML lClosedXml = new ClosedXML(mRepName);
                lClosedXml.setColAlignment(1, HorizontalAlignment.Center);

                #region 1. Page Header
                // setHeader returns the row that the rest of the layout counts from. The fixed
                // description rows 3, 6, 7 and 8 do not move with it.
                lRow = lClosedXml.setHeader();

                lClosedXml.setCellValue(3, 1, "Occupancy for " + StartDateTimePicker.Value.Year.ToString());
                lClosedXml.setCellAlignment(3, 1, HorizontalAlignment.Left);
                lClosedXml.setCellValue(6, 1, "This report shows the total occupancy (bed nights and room nights) per day, starting from the user specified month for the next 12 months.");
                lClosedXml.setCellAlignment(6, 1, HorizontalAlignment.Left);
                lClosedXml.setCellValue(7, 1, "User is given the option to specify whether or not the report should include 'Complimentary Types' and 'Provisional Bookings'. Totals include total Bed/Room nights per month, Used Bed/Room nights per month and the Occupancy % per month.");
                lClosedXml.setCellAlignment(7, 1, HorizontalAlignment.Left);
                lClosedXml.setCellValue(8, 1, "Totals include total Bed/Room nights per month, Used Bed/Room nights per month and the Occupancy % per month.");
                lClosedXml.setCellAlignment(8, 1, HorizontalAlignment.Left);
                #endregion

                #region 2. Main Header

                // If setHeader returns r, the steps below put "Month" at r+4, days 1–31 at r+6 to
                // r+36, "Totals" at r+37, and the three summary labels at r+39 to r+41.
                lRow++;
                lRow++;

                // set row bold
                lClosedXml.setRowFontBold(lRow);
                // set label column widths
                lClosedXml.setColFontBold(1);
                lClosedXml.setColWidth(1, 20);
                lClosedXml.setCellAlignment(lRow - 2, 1, HorizontalAlignment.Left);
                // set col 1 alingment to center
                lClosedXml.setCellAlignment(1, 1, HorizontalAlignment.Center);

                lRow++;
                lRow++;

                lClosedXml.setCellValue(lRow, 1, "Month");
                lClosedXml.setCellValue(lRow + 1, 1, "Room / Bed Nights");

                // Always 31 day rows, whatever the month; shorter months fill the extra rows with
                // "N/A".
                for (lCard = 0; lCard < 31; lCard++)
                {
                    lClosedXml.setCellValue(lRow + 2 + lCard, 1, (lCard + 1).ToString());
                }

                lClosedXml.setCellValue(lRow + 2 + 31, 1, "Totals");
                lClosedXml.setCellValue(lRow + 2 + 31 + 2, 1, "Total RN/BN");
                lClosedXml.setCellValue(lRow + 2 + 31 + 3, 1, "Used RN/BN");
                lClosedXml.setCellValue(lRow + 2 + 31 + 4, 1, "Occupancy %");

                #endregion

                #region 3. Resevation Body
                // the first row starts one after the last row of the main header
                for (lCard = 0; lCard < 12; lCard++)
                {
                    // Each month takes two adjacent columns, starting at column 2. Twelve months
                    // therefore span columns 2 to 25.
                    string lMonthRow = lStartDate.ToString("MMMMM") + ":" + lStartDate.ToString("yyyy");
                    // The month title is merged across the month's two columns.
                    lClosedXml.mergeAndCenter(lRow, lRow1, lRow, lRow1 + 1);
                    lClosedXml.setCellValue(lRow, lRow1, lMonthRow);
                    lClosedXml.setCellValue(lRow + 1, lRow1, "RN");
                    lClosedXml.setCellValue(lRow + 1, lRow1 + 1, "BN");

                    //highlight the header yellow 
                    if (lGrayCheck)
                    {
                        System.Drawing.Color lTempColor = System.Drawing.Color.LightYellow;

                        lClosedXml.setCellColor(lRow, lRow1, lTempColor);
                        lClosedXml.setCellColor(lRow, lRow1 + 1, lTempColor);
                        lClosedXml.setCellColor(lRow + 1, lRow1, lTempColor);
                        lClosedXml.setCellColor(lRow + 1, lRow1 + 1, lTempColor);
                    }

                    // set cols to align center and column widths
                    lClosedXml.setColWidth(lRow1, 7);
                    lClosedXml.setColWidth(lRow1 + 1, 7);
                    lClosedXml.setColAlignment(lRow1, HorizontalAlignment.Center);
                    lClosedXml.setColAlignment(lRow1 + 1, HorizontalAlignment.Center);

                    lDate = lStartDate;
                    // Day 1 is written two rows below the month title.
                    lCol = lRow + 2;

                    // These sums are reset for every month. lPrvBN and lPrvRN collect the
                    // complimentary figures that reduce that month's capacity.
                    lCountAccumulatorbn = 0;
                    lCountAccumulatorrn = 0;
                    lPrvRN = 0;
                    lPrvBN = 0;

                    lNumDaysInMonth = DateTime.DaysInMonth(lDate.Year, lDate.Month);

                    // Runs 31 times for every month, so lCol finishes on the "Totals" row
                    // (lRow+33) and the summary cells at lCol+2 to lCol+4 line up with the labels
                    // in column 1.
                    for (int i = 0; i < 31; i++)
                    {
                        //Fill empty columns for days not in month (such as Februrary 30th)
                        if (i + 1 > lNumDaysInMonth)
                        {
                            if (lGrayCheck)
                            {
                                lClosedXml.setCellColor(lCol, lRow1, System.Drawing.Color.LightYellow);
                                lClosedXml.setCellColor(lCol, lRow1 + 1, System.Drawing.Color.LightYellow);
                            }
                            lClosedXml.setCellFormat(lCol, lRow1, "@");
                            lClosedXml.setCellValue(lCol, lRow1, "N/A");
                            lClosedXml.setCellFormat(lCol, lRow1 + 1, "@");
                            lClosedXml.setCellValue(lCol, lRow1 + 1, "N/A");
                        }
                        //Run queries and fill in information for each day 
                        else
                        {
                            //--SELECT statement
                            lSQL = " SELECT COUNT(*),SUM(Adults + Child1 + Child2 + Child3)";

                            //Count the complimentary reservations separately so they can be excluded if the "Include Complimentary" checkbox is not checked.
                            if (!checkBoxInclCompTypes.Checked)
                            {
                                // When complimentary types are excluded, two more columns count
                                // and sum the reservations that have an active complimentary type
                                // under the same filter. These are subtracted from columns 0 and 1
                                // below.
                                lSQL += ",(SELECT COUNT(*) FROM SdReservations AS subR" + getSQLWhere("subR") + " AND subR.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes (NOLOCK) " +
                                        "WHERE SdlReservationTypes.IsComplimentary=" + SdlDB.SQLBoolean(true) + " AND SdlReservationTypes.IsActive=" + SdlDB.SQLBoolean(true) + "))";

                                lSQL += ",(SELECT SUM(Adults + Child1 + Child2 + Child3) FROM SdReservations AS subB" + getSQLWhere("subB") + " AND subB.ReservationTypeID IN (SELECT SdlReservationTypes.ReservationTypeID FROM SdlReservationTypes (NOLOCK) " +
                                         "WHERE SdlReservationTypes.IsComplimentary=" + SdlDB.SQLBoolean(true) + " AND SdlReservationTypes.IsActive=" + SdlDB.SQLBoolean(true) + "))";
                            }

                            //--FROM and WHERE statement
                            lSQL += " FROM SdReservations" + getSQLWhere("SdReservations");

                            //Filter through the Res Type if a speicifc restype was selected by the user from the restype dropdown
                            IDDescItem lItem;
                            // The reservation type filter applies only while complimentary types
                            // are included; the checkbox handler disables the combo box otherwise.
                            // The "< ALL >" item (ID -1) adds no filter.
                            if (checkBoxInclCompTypes.Checked && ResTypeComboBox.SelectedItem != null) {
                                lItem = (IDDescItem)ResTypeComboBox.SelectedItem;

                                if (lItem.mID > -1) {
                                    lSQL += " AND SdReservations.ReservationTypeID = " + lItem.mID.ToString();
                                }
                            }
                        
                            // The day is passed as a parameter at midnight. Every getSQLWhere
                            // comparison uses this one value.
                            List<BelraBex.Structs.DBParam> lDbParams = new List<BelraBex.Structs.DBParam>();
                            BelraBex.Structs.DBParam lDbParam = new BelraBex.Structs.DBParam();
                            lDbParam.Name = "@Date";
                            lDbParam.DBType = DbType.DateTime;
                            lDbParam.Value = lDate.Date;
                            lDbParams.Add(lDbParam);

                            foreach (System.Data.DataRow lRecords in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(lSQL, lDbParams)).Rows)
                            {
                                // A -1 from SQLGetId is written as 0 instead of converting the raw
                                // value. SUM returns NULL when no reservation matches, and
                                // Convert.ToInt32 cannot convert DBNull.
                                lbnNumFromTableRecord = SdlDB.SQLGetId(lRecords[0]) == -1 ? 0 : System.Convert.ToInt32(lRecords[0]);
                                lrnNumFromTableRecord = SdlDB.SQLGetId(lRecords[1]) == -1 ? 0 : System.Convert.ToInt32(lRecords[1]);

                                if (!checkBoxInclCompTypes.Checked)
                                {
                                    lbnNumFromTableRecord2nd = SdlDB.SQLGetId(lRecords[2]) == -1 ? 0 : System.Convert.ToInt32(lRecords[2]);
                                    lrnNumFromTableRecord2nd = SdlDB.SQLGetId(lRecords[3]) == -1 ? 0 : System.Convert.ToInt32(lRecords[3]);

                                    // Leaves only non-complimentary figures in the day cells. The
                                    // removed amounts are added to lPrvBN and lPrvRN, which lowers
                                    // the month's capacity at the totals.
                                    lbnNumFromTableRecord = lbnNumFromTableRecord - lbnNumFromTableRecord2nd;
                                    lrnNumFromTableRecord = lrnNumFromTableRecord - lrnNumFromTableRecord2nd;

                                    lPrvBN = lPrvBN + lbnNumFromTableRecord2nd;
                                    lPrvRN = lPrvRN + lrnNumFromTableRecord2nd;
                                }
                                lCountAccumulatorbn = lCountAccumulatorbn + lbnNumFromTableRecord;
                                lCountAccumulatorrn = lCountAccumulatorrn + lrnNumFromTableRecord;

                                //highlight the body yellow
                                if (lGrayCheck)
                                {
                                    lClosedXml.setCellColor(lCol, lRow1, System.Drawing.Color.LightYellow);
                                    lClosedXml.setCellColor(lCol, lRow1 + 1, System.Drawing.Color.LightYellow);
                                }
                                lClosedXml.setCellFormat(lCol, lRow1, "@");
                                lClosedXml.setCellValue(lCol, lRow1, lbnNumFromTableRecord.ToString());
                                lClosedXml.setCellFormat(lCol, lRow1 + 1, "@");
                                lClosedXml.setCellValue(lCol, lRow1 + 1, lrnNumFromTableRecord.ToString());
                            }                        
                        }

                        // Moves on to the next row and day even for "N/A" days, so the row count
                        // per month stays at 31.
                        lCol++;
                        lDate = lDate.AddDays(1);
                    }     
                    
                    // highlight the end totals and set value
                    if (lGrayCheck)
                    {
                        lClosedXml.setCellColor(lCol, lRow1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol, lRow1 + 1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 2, lRow1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 3, lRow1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 4, lRow1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 2, lRow1 + 1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 3, lRow1 + 1, System.Drawing.Color.LightYellow);
                        lClosedXml.setCellColor(lCol + 4, lRow1 + 1, System.Drawing.Color.LightYellow);
                        lGrayCheck = false;
                    }
                    else
                    {
                        lGrayCheck = true;
                    }

                    //Room Nights
                    lClosedXml.setCellFormat(lCol, lRow1, "@");
                    lClosedXml.setCellValue(lCol, lRow1, lCountAccumulatorbn.ToString());

                    //Bed Nights
                    lClosedXml.setCellFormat(lCol, lRow1 + 1, "@");
                    lClosedXml.setCellValue(lCol, lRow1 + 1, lCountAccumulatorrn.ToString());

                    //Total Possible Rooms
                    lClosedXml.setCellFormat(lCol + 2, lRow1, "@");
                    lClosedXml.setCellFormat(lCol + 3, lRow1, "@");
                    lClosedXml.setCellFormat(lCol + 4, lRow1, "0.0");

                    // differ when we do not include complimentary types
                    lTotalPax = (lNumDaysInMonth * lRows) - lPrvBN;
                    lClosedXml.setCellValue(lCol + 2, lRow1, lTotalPax.ToString());
                    lClosedXml.setCellValue(lCol + 3, lRow1, lCountAccumulatorbn.ToString());
                    lClosedXml.setCellValue(lCol + 4, lRow1, (lTotalPax != 0 ?  lCountAccumulatorbn / lTotalPax * 100 : 0 ).ToString("0.0"));

                    // Moves to the month's second column so the guest figures sit under it. The
                    // later increment moves on to the next month's first column.
                    lRow1++;

                    // differ when we do not include complimentary types
                    lTotalPax = (lNumDaysInMonth * lMaxPax) - lPrvRN;
                    lClosedXml.setCellValue(lCol + 2, lRow1, lTotalPax.ToString());
                    lClosedXml.setCellValue(lCol + 3, lRow1, lCountAccumulatorrn.ToString());
                    lClosedXml.setCellValue(lCol + 4, lRow1, (lTotalPax != 0 ? lCountAccumulatorrn / lTotalPax * 100 : 0).ToString("0.0"));

                    // make totals bold
                    lClosedXml.setRowFontBold(lCol);

                    lStartDate = lStartDate.AddMonths(1);

                    // go to next month
                    lRow1++;
                }

                // set borders for the body and totals
                lClosedXml.setBorders(lRow, 2, lCol, lRow1 - 1, System.Drawing.Color.Black, ClosedXML.BorderSide.EdgeBottom);
                // Borders the three summary rows across every month column; lRow1 − 1 is the last
                // column written.
                lClosedXml.setBorders(lCol + 2, 2, lCol + 4, lRow1 - 1, System.Drawing.Color.Black, ClosedXML.BorderSide.EdgeBottom);

                lClosedXml.setRowFontBold(lCol + 2);
                lClosedXml.setRowFontBold(lCol + 3);
                lClosedXml.setRowFontBold(lCol + 4);

                // clean up
                lClosedXml.showExcel();
                // Restores the cursor saved before the run.
                Cursor.Current = lOldCursor;

                Close();
                #endregion
            }
            catch (System.Exception ex)
            {
                // Any failure in building or showing the sheet is rethrown with the original
                // exception kept as the inner exception.
                throw new Exception("Could not calculate occupancy", ex);
            }
        }
        #endregion

        #region Resource and Report Methods

        #region CloseButton_Click
        private void CloseButton_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        #endregion 

        #endregion

        /// <summary>
        /// Including complimentary types enables the reservation type filter; excluding them
        /// disables it. Either way the selection is reset to "&lt; ALL &gt;", so a hidden filter
        /// cannot stay in effect.
        /// </summary>
        private void checkBoxInclCompTypes_CheckedChanged(object sender, EventArgs e)
        {
            ResTypeComboBox.Enabled = checkBoxInclCompTypes.Checked;
            ResTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Defaults the reservation type to "&lt; ALL &gt;", the first item.
        /// </summary>
        private void SuhOccupancy_Load(object sender, EventArgs e)
        {
            ResTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Item type for the reservation type combo box. The combo box shows the item's ToString,
        /// which is the trimmed description. mID -1 marks the "&lt; ALL &gt;" entry.
        /// </summary>
        public struct IDDescItem
        {
            public int mID;
            public string mDesc;
            public override string ToString()
            {
                return this.mDesc.Trim();
            }
        }
    }
}
