/*
 * Shows a stock take schedule's variances between the balance on hand and the counted units. It
 * lets the user enter reasons and missing cost prices, then posts stock adjustments through the
 * database server. loadStockListProducts reads the schedule rows and builds one list row per
 * product, putting display text in the sub-items and numeric values in their Tags. A single
 * floating text box is positioned over a clicked Reason or cost cell to edit it in place, with
 * mayEditCell and getNextItem deciding which cells it may visit. CreateButton.Enabled serves as
 * the shared "still editable" flag, and editing, copying, adjusting and closing all read it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;
using SdlDB = JalvaVel.SdlDB;
using JalvaVel.LordaliaWCF;
using static BelraBex.Structs;

namespace SharedUtils
{
    public class StockTakeVariance : FormTemplate
    {
        /// <summary>
        /// Row under the last mouse-down, or the row the editor moved to after Enter. The in-place
        /// editor writes its text back into this row.
        /// </summary>
        private ListViewItem mLI;
        /// <summary>
        /// Client coordinates from the last mouse-down. mouseClick hit-tests with these rather than
        /// with the click event's own position.
        /// </summary>
        private int mItemSelectedX;
        private int mItemSelectedY;
        /// <summary>
        /// Sub-item index of the cell currently being edited. ReasonTextBox writes back to this
        /// index and reads it to tell cost edits from reason edits.
        /// </summary>
        private int mSubItemSelected;
        /// <summary>
        /// Both IDs are fixed at construction and scope every query and update this form makes.
        /// </summary>
        private readonly int mScheduleID = -1;
        private readonly int mStorageAreaID = -1;
        /// <summary>
        /// Set when the user declines the update confirmation, so CloseButton_Click closes without
        /// asking a second time.
        /// </summary>
        private bool mIgnore;

        /// <summary>
        /// Designer container released in Dispose. It stays null unless components are added to it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ScrollListView VarianceListView;
        private ColumnHeader hdrProduct;
        private ColumnHeader hdrDate;
        private ColumnHeader hdrBalanceAvailable;
        private ColumnHeader hdrUnitsRecorded;
        private ColumnHeader hdrVariance;
        private Button CreateButton;
        private Button CloseButton;
        private Button generateButton;
        private ColumnHeader hdrReason;
        private TextBox ReasonTextBox;
        private Button CopyDownButton;
        private Button SaveReasonButton;
        private ColumnHeader hdrSale;
        private ColumnHeader hdrLastCost;
        private ColumnHeader hdrProfit;
        private ColumnHeader hdrNewCost;
        private ColumnHeader hdrSmallUnitsRecorded;
        private ColumnHeader hdrVarianceSmallerUnit;
        private ColumnHeader hdrBalanceSmallerUnit;
        private ColumnHeader hdrProductDescription;
        private Button AdjustVariancesBtn;
        private ColumnHeader hdrVarianceTotalCost;

        public StockTakeVariance(int pScheduleID, int pStorageAreaID)
        {
            // The controls must exist before the fields are used, because loadStockListProducts
            // fills VarianceListView and sets CreateButton.Enabled.
            InitializeComponent();

            mScheduleID = pScheduleID;
            mStorageAreaID = pStorageAreaID;

            ReasonTextBox.Visible = false;

            // Loading comes first so that CreateButton.Enabled holds its final value before
            // AdjustVariancesBtn copies it below.
            loadStockListProducts();
            highlightIssues();

            // Do not allow adjustments unless having update rights and being allowed to edit scheduled stock list
            AdjustVariancesBtn.Enabled = CreateButton.Enabled && SdlCache.ActiveUserMayExecute((int)FunctionEnum.StockTakeAllowToEditSchduledStock);
        }

        #region Private Methods

        private void loadStockListProducts()
        {
            // Gives one row per product on the schedule. Columns are read by position below: 0
            // product, 1 date, 2 balance, 3 recorded, 4 transaction flag, 5 reason, 6 cost, 7
            // stored variance cost.
            string queryStr =
            "SELECT ProductID,StockTakeDateTime,BalanceAvailable,UnitsRecorded,IsTransCreated,Reason,CostPrice,VarianceCost " +
            "FROM SdlStockTake " +
            "WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID);

            var tbl = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(queryStr));

            // Counts rows whose raw recorded units differ from the raw balance. A count of zero
            // keeps the update and save buttons disabled.
            int x = 0;
            bool transactionCreated = false;

            // Stops the list from repainting for every added row and is paired with EndUpdate
            // after the loop. Clearing makes a reload replace the rows rather than append to them.
            VarianceListView.BeginUpdate();

            VarianceListView.Items.Clear();

            foreach (DataRow row in tbl.Rows)
            {
                // A product with no stock take date is taken off the schedule and shown no row.
                if (row[1] == DBNull.Value)
                {
                    SdlDB.DBServer.RemoveProductFromStockList(mScheduleID, SdlDB.SQLGetId(row[0]));
                    continue;
                }

                // Quantities are stored in the product's base amount and are divided by
                // SalesQuantity to become sales units. For example, a balance of 4500 with
                // SalesQuantity 750 shows 6. A SalesQuantity of zero or less divides by 1 so that
                // no division by zero occurs.
                SdhProduct p = SdlCache.GetProduct(SdlDB.SQLGetId(row[0]));
                SdhProduct pp = null;

                decimal q = row[2] == DBNull.Value ? 0.0M : Convert.ToDecimal(row[2]);
                q = q / (p.SalesQuantity > 0 ? p.SalesQuantity : 1);

                decimal qr = row[3] == DBNull.Value ? 0.0M : Convert.ToDecimal(row[3]);
                qr = qr / (p.SalesQuantity > 0 ? p.SalesQuantity : 1);

                decimal f = 0.0M;
                decimal fr = 0.0M;

                // Bulk products are scaled again, by 1000 for liquid or 1000000 for dry, matching
                // the litre and kg labels that qUnits gives them below.
                if (p.IsBulkProduct )
                {
                    if ( p.MeasurementTypeID == (int)Enums.MeasurementTypes.Liquid )
                    {
                        q /= 1000m;
                        qr /= 1000m;
                    }
                    else if ( p.MeasurementTypeID == (int)Enums.MeasurementTypes.Dry)
                    {
                        q /= 1000000m;
                        qr /= 1000000m;
                    }
                }

                // The variance is recorded minus on hand in whole units, taken before any fraction
                // split. A negative value means fewer were counted than the balance shows.
                decimal qf = qr - q;
                decimal qfr = 0.0M;

                // Each call may move part of the first value into the second and set pp. A
                // non-null pp is what switches on the smaller-unit text for these three columns.
                SdlCache.doStockProductFractionUnits(p, ref q, ref f, ref pp);
                SdlCache.doStockProductFractionUnits(p, ref qr, ref fr, ref pp);
                SdlCache.doStockProductFractionUnits(p, ref qf, ref qfr, ref pp);

                ListViewItem i;
                string salesStr = "";
                string qUnits = "";

                // Builds the smaller-unit label from pp.SalesQuantity. Liquid shows ml below 1000
                // and litres from 1000, so 500 gives "500 ml" and 2000 gives "2 litre". Dry shows
                // mg up to 999, g up to 999999 and kg from 1000000.
                if ( pp != null )
                {
                    Enums.MeasurementTypes te = SdlCache.GetProductMeasurementType(p.ProductID);
                    if (te == Enums.MeasurementTypes.Liquid)
                    {
                        if (pp.SalesQuantity < 1000)
                        {
                            salesStr = pp.SalesQuantity.ToString("0.####") + " ml";
                        }
                        else
                        {
                            salesStr = (pp.SalesQuantity / 1000).ToString("0.####") + " litre";
                        }
                    }
                    else if (te == Enums.MeasurementTypes.Dry)
                    {
                        if (pp.SalesQuantity >= 1000000)
                        {
                            salesStr = (pp.SalesQuantity / 1000000).ToString("0.####") + " kg";
                        }
                        else if (pp.SalesQuantity <= 999)
                        {
                            salesStr = pp.SalesQuantity + " mg";
                        }
                        else
                        {
                            salesStr = (pp.SalesQuantity / 1000).ToString("0.####") + " g";
                        }
                    }
                }
                

                // Picks the unit label for whole quantities. Non-bulk items use the name of the
                // first active weight or volume whose amount equals SalesQuantity, and stay blank
                // if none matches. Any measurement type not listed also leaves the label blank.
                Enums.MeasurementTypes m = (Enums.MeasurementTypes)p.MeasurementTypeID;

                switch (m)
                {
                    case Enums.MeasurementTypes.Dry:
                        if ( p.IsBulkProduct )
                        {
                            qUnits = "kg";
                        }
                        else
                        {
                            foreach (var w in SdlCache.ProductWeights)
                            {
                                if (w.IsActive && p.SalesQuantity == w.AmountInMG)
                                {
                                    qUnits = w.Name;
                                    break;
                                }
                            }
                        }
                        break;
                    case Enums.MeasurementTypes.Liquid:
                        if (p.IsBulkProduct)
                        {
                            qUnits = "L";
                        }
                        else
                        {
                            foreach (var v in SdlCache.ProductVolumes)
                            {
                                if (v.IsActive && p.SalesQuantity == v.AmountInML )
                                {
                                    qUnits = v.Name;
                                    break;
                                }
                            }
                        }
                        break;
                    case Enums.MeasurementTypes.Item:
                        qUnits = "Units";
                        break;
                }


                // Sub-items must be added in the order of the designer's columns, because every
                // hdrX.Index lookup in this class reads them by position. The Tags on balance,
                // variance and smaller-unit variance keep the unrounded decimals that
                // CreateButton_Click sends.
                i = new ListViewItem(row[0] == DBNull.Value ? "Unknown" : p.Name);
                i.SubItems.Add(row[0] == DBNull.Value ? "Unknown" : p.Description);
                i.SubItems.Add(row[1] != DBNull.Value ? SdlDB.SQLGetDateTime(row[1]).ToShortDateString() : "");
                i.SubItems.Add(q.ToString("0.####") + " x " + qUnits).Tag = q;
                i.SubItems.Add(f != 0.0M ? f.ToString("0.####") + (pp != null ? " x " + salesStr : "") : "").Tag = f;
                i.SubItems.Add(qr.ToString("0.####") + " x " + qUnits);
                i.SubItems.Add(fr != 0.0M ? fr.ToString("0.####") + (pp != null ? " x " + salesStr : "") : "");
                i.SubItems.Add(qf.ToString("0.####") + " x " + qUnits).Tag = qf;
                i.SubItems.Add(qfr != 0.0M ? qfr.ToString("0.####") + (pp != null ? " x " + salesStr : "") : "").Tag = qfr;
                i.SubItems.Add(row[5] == DBNull.Value ? "" : SdlDB.SQLGetString(row[5]));

                // The row Tag holds the product ID, which the rate query, the reason update, the
                // payload and the adjust dialog's matching all use.
                i.Tag = SdlDB.SQLGetId(row[0]);

                // This check reads the raw database values rather than the scaled figures, so any
                // non-zero difference counts toward x.
                if (row[3] != DBNull.Value)
                {
                    decimal rc = row[3] == DBNull.Value ? 0.0M : Convert.ToDecimal(row[3]);
                    decimal rfo = row[2] == DBNull.Value ? 0.0M : Convert.ToDecimal(row[2]);
                    if (rc - rfo != 0.0M)
                    {
                        x++;
                    }
                } 

                decimal s = 0.0M;
                float profit = 0;
                decimal lastPrice = 0.0M;

                // Reads today's sale rate for the product from the active venue's default rate
                // name. The Unit column is a comma-separated list indexed by day of the month, so
                // on day 5 element 4 is used. With no matching row, the sale price stays 0.
                foreach (DataRow rateRow in SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT TOP 1 Unit FROM SdMonthRates WITH (NOLOCK) WHERE ProductID=" + SdlDB.SQLSetIdParm((int)i.Tag) + " AND MonthVal=" + DateTime.Now.Month.ToString() + " AND YearVal=" + DateTime.Now.Year.ToString() + " AND RateNameID=" + SdlCache.ActiveVenueDefaultRateNameID.ToString() + " AND IsActive=" + SdlDB.SQLBoolean(true))).Rows)
                {
                    string[] unitCol = SdlDB.SQLGetString(rateRow[0]).Split(Convert.ToChar(","));
                    s = Convert.ToDecimal(unitCol[DateTime.Now.Day - 1]);
                }

                i.SubItems.Add(s.ToString("0.00"));

                // Profit is the markup over last price. For example, a sale of 15 against a last
                // price of 10 gives 0.5, which shows as "50.0%". It stays 0 when there is no
                // positive last price.
                lastPrice = SdlDB.DBServer.GetProductLastPrice((int)i.Tag);

                i.SubItems.Add(lastPrice.ToString("0.00"));
               
                try
                {
                    if (lastPrice > 0)
                    {
                        profit = (float)((s - lastPrice) / lastPrice);
                    }
                }
                catch
                {
                    profit = 0;
                }

                i.SubItems.Add(profit.ToString("0.0%"));

                decimal costPrice = 0;

                // Once any row reports a created transaction, the flag stays set for every later
                // row and for the button state at the end.
                if (!transactionCreated)
                {
                    transactionCreated = SdlDB.SQLGetBoolean(row[4]);
                }

                // After transactions exist, the stored cost is shown. Otherwise a positive
                // variance takes the last purchase price, and a zero or negative variance keeps
                // the stored cost, falling back to the current cost when the stored cost is not
                // positive.
                if (transactionCreated)
                {
                    costPrice = SdlDB.SQLGetDecimal(row[6]);
                }
                else
                {
                    if (qf > 0 || qfr > 0)
                    {
                        costPrice = SdlDB.DBServer.GetProductLastPrice(p.ProductID);
                    }
                    else
                    {
                        costPrice = SdlDB.SQLGetDecimal(row[6]);
                        if (costPrice <= 0)
                        {
                            costPrice = SdlDB.DBServer.GetProductCurrentCostPrice(p);
                        }
                    }
                }

                string costPriceStr;

                // Display fallbacks run in order: the chosen cost, then the product's own cost,
                // then the last price. If none is positive, the cell shows "0.00" once a
                // transaction exists and is otherwise left blank for the user to fill in.
                if (costPrice > 0)
                {
                    costPriceStr = costPrice.ToString("0.00");
                }
                else if (p.CostPrice > 0)
                {
                    costPriceStr = p.CostPrice.ToString("0.00");
                }
                else
                {
                    costPriceStr = (lastPrice > 0) ? lastPrice.ToString("0.00") : (transactionCreated) ? "0.00" : "";
                }

                i.SubItems.Add(costPriceStr);
                // Tag is true when a cost was found. mayEditCell refuses to edit those cells, and
                // getNextItem skips them, so only blank costs are editable.
                i.SubItems[i.SubItems.Count - 1].Tag = !String.IsNullOrEmpty(costPriceStr);

                decimal varCost = 0.0M;

                // The total variance cost is worked out only when a cost string exists. It uses
                // the stored variance cost from column 7 when present, and otherwise asks the
                // server with the variance quantity.
                if (!string.IsNullOrEmpty(costPriceStr))
                {
                    if (row[7] == DBNull.Value)
                    {
                        varCost = getTotalVarianceCost(i, p);
                    }
                    else
                    {
                        varCost = getTotalVarianceCost(i, p, Convert.ToDecimal(row[7]));
                    }
                }
                i.SubItems.Add(varCost.ToString("0.00"));

                VarianceListView.Items.Add(i);
            }

            VarianceListView.EndUpdate();

            // Updating and saving reasons stay possible only while some row differs and no
            // transaction has been created. Other handlers read CreateButton.Enabled as the form's
            // edit flag.
            SaveReasonButton.Enabled = CreateButton.Enabled = x > 0 && !transactionCreated;
        }

        /// <summary>
        /// Returns unit cost times the signed total variance, so a shortfall gives a negative
        /// amount. The server is given an absolute quantity in its own measure: bulk is multiplied
        /// by 1000, non-bulk liquid by SalesQuantity, and non-bulk dry by SalesQuantity / 1000. For
        /// example, a bulk variance of -2.5 asks for 2500. If the variance cells cannot be parsed,
        /// both factors stay 0 and the result is 0.
        /// </summary>
        private decimal getTotalVarianceCost(ListViewItem pItem, SdhProduct pProduct, decimal? pCostPrice = null)
        {
            decimal totalVariance = 0, totalVarianceCost = 0.0M;


            if (getTotalVariance(pItem, pProduct, out totalVariance))
            {
                decimal varianceQuantity = Math.Abs(totalVariance);

                if (pProduct.IsBulkProduct)
                {
                    varianceQuantity *= 1000;
                }
                else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Liquid)
                {
                    varianceQuantity *= pProduct.SalesQuantity;
                }
                else if (pProduct.MeasurementTypeID == (int)Enums.MeasurementTypes.Dry)
                {
                    varianceQuantity *= pProduct.SalesQuantity / 1000;
                }

                if (pCostPrice == null)
                {
                    totalVarianceCost = SdlDB.DBServer.GetProductCurrentCostPrice(pProduct, varianceQuantity, mStorageAreaID);
                }
                else
                {
                    totalVarianceCost = Convert.ToDecimal(pCostPrice);
                }

            }

            return totalVarianceCost * totalVariance;
        }

        /// <summary>
        /// Reads the variance from the displayed text rather than the Tags and adds the
        /// smaller-unit variance converted into main units. For example, 3 small units of 250 on a
        /// product of 1000 adds 0.75. A product SalesQuantity of zero or less divides by 1000 when
        /// MeasurementTypeID is 1, by 1000000 when it is 2, and by 1 otherwise.
        /// </summary>
        private bool getTotalVariance(ListViewItem I, SdhProduct pProduct, out decimal pOutVariance)
        {
            try
            {
                pOutVariance = SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text);
                decimal sv = SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text);
                if ( sv != 0 )
                    pOutVariance += sv * SdlCache.GetProduct(pProduct.SmallUnitsProductID).SalesQuantity / (pProduct.SalesQuantity > 0 ? pProduct.SalesQuantity : (pProduct.MeasurementTypeID == 1 ? 1000 : pProduct.MeasurementTypeID == 2 ? 1000000 : 1));
            }
            catch
            {
                // Any parse or lookup failure reports false with a variance of 0, and the caller
                // then leaves the cost at 0.
                pOutVariance = 0;
                return false;
            }
            return true;
        }

        private void completeStockTake()
        {
            // Closes the form only when the server reports that the schedule was completed.
            if (SdlDB.DBServer.CompleteStockTakeSchedule(mScheduleID, SdlCache.ActiveUserID)) Close();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Runs in three stages. It first checks every row with a variance, then asks for
        /// confirmation, then builds and sends one request for the whole schedule. The first
        /// failing row is selected and ends the click with no data sent.
        /// </summary>
        private void CreateButton_Click(object sender, EventArgs e)
        {

            // Rows whose two variance cells both read 0 need neither a reason nor a cost.
            foreach (ListViewItem I in VarianceListView.Items)
            {
                if (SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0 ) continue;

                if (string.IsNullOrEmpty( I.SubItems[hdrReason.Index].Text ) )
                {
                    if (SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text) != 0)
                    {
                        MessageBox.Show(this, @"Please fill in a reason where there are stock variances !", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        VarianceListView.Select();
                        I.Selected = true;
                        return;
                    }
                }

                if (string.IsNullOrEmpty(I.SubItems[hdrNewCost.Index].Text))
                {
                    MessageBox.Show(this, @"Please fill in a cost price where the ""New Cost Price"" fields are empty !", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    I.Selected = true;
                    return;
                }

                SdhProduct p = SdlCache.GetProduct(SdlCache.GetProductID(I.SubItems[hdrProduct.Index].Text));


                // This step checks only that the cost text parses. A failure names the product and
                // stops.
                try
                {
                    decimal v = SdlCache.GetStockCellAmount(I.SubItems[hdrNewCost.Index].Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, @"Cost price for product " + p.Name + " is invalid."
                        + "\n\nReason : " + ex.Message, @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    I.Selected = true;
                    return;
                }

                // The variance is worked out the same way as in the payload loop below, so any
                // conversion that would fail there is reported here first.
                try
                {
                    decimal variance = Convert.ToDecimal(I.SubItems[hdrVariance.Index].Tag);

                    decimal varianceSU = Convert.ToDecimal(I.SubItems[hdrVarianceSmallerUnit.Index].Tag);
                    if ( varianceSU != 0 )
                        variance += varianceSU * SdlCache.GetProduct(p.SmallUnitsProductID).SalesQuantity / (p.SalesQuantity > 0 ? p.SalesQuantity : (p.MeasurementTypeID == 1 ? 1000 : p.MeasurementTypeID == 2 ? 1000000 : 1));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, @"Could not get variance for product " + p.Name + "\n\nReason : " + ex.Message, @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    VarianceListView.Select();
                    I.Selected = true;
                    return;
                }
            }

            // Anything other than Yes leaves the data unsent and sets mIgnore, so closing
            // afterwards skips the reminder.
            if (MessageBox.Show(this, @"This will update the stock on hand to balance out the variances and update the cost price where applicable." + "\n\n"
                + @"Creating transactions will affect opening and remaining balances on the Daily Prep Sheet." + "\n\n"
                + @"Stock Variance adjustments will not be permitted once stock is updated." + "\n\n"
                + @"Continue ?", @"Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Information) != DialogResult.Yes)
            {
                mIgnore = true;
                return;
            }

            // One request carries every row, including rows with no variance.
            UpdateStockVairanceData pData = new UpdateStockVairanceData
                {
                    ScheduleID = mScheduleID,
                    StorageAreaID = mStorageAreaID,
                    ActiveUserID = SdlCache.ActiveUserID,
                    Items = new List<UpdateStockVairanceItem>()
                };

            // A row whose variance or cost cannot be converted is left out of the request without
            // a message. The same conversions were already checked for every row that has a
            // variance.
            foreach (ListViewItem I in VarianceListView.Items)
            {
                UpdateStockVairanceItem Item = new UpdateStockVairanceItem();

                Item.ProductID = Convert.ToInt32(I.Tag);
                Item.Reason = I.SubItems[hdrReason.Index].Text;


                try
                {
                    SdhProduct product = SdlCache.GetProduct(Item.ProductID);

                    Item.Variance = Convert.ToDecimal(I.SubItems[hdrVariance.Index].Tag);

                    decimal varianceSU = Convert.ToDecimal(I.SubItems[hdrVarianceSmallerUnit.Index].Tag);
                    if (varianceSU != 0)
                        Item.Variance += varianceSU * SdlCache.GetProduct(product.SmallUnitsProductID).SalesQuantity / (product.SalesQuantity > 0 ? product.SalesQuantity : (product.MeasurementTypeID == 1 ? 1000 : product.MeasurementTypeID == 2 ? 1000000 : 1));
                }
                catch
                {
                    // The variance sent is the main-unit Tag plus the smaller-unit Tag converted
                    // by the same ratio that getTotalVariance uses.
                    continue;
                }

                try
                {
                    Item.NewCostPrice = SdlCache.GetStockCellAmount(I.SubItems[hdrNewCost.Index].Text);
                }
                catch
                {
                    continue;
                }

                pData.Items.Add(Item);
            }

            try
            {
                // On success, both stock-changing buttons are disabled before the form closes, so
                // nothing can resubmit while the message box is open.
                if (SdlDB.DBServer.StockTakeVarianceUpdateStock(pData))
                {
                    CreateButton.Enabled = false;
                    AdjustVariancesBtn.Enabled = false;
                    MessageBox.Show(this, @"Stock updated successfully", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    Close();
                }
                else
                {
                    MessageBox.Show(this, @"Stock update failed", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // A thrown error is logged, and the form then closes just as it does after a
                // success.
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                MessageBox.Show(this, @"The operation failed. Please try again later.", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Close();
            }
        }

        /// <summary>
        /// Reminds the user only while rows exist, updating is still possible, and the update has
        /// not already been declined. Yes runs the same path as the update button, which keeps the
        /// form open if a check fails.
        /// </summary>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (VarianceListView.Items.Count > 0 && CreateButton.Enabled && mIgnore == false)
            {
                DialogResult result = MessageBox.Show(this, @"Transactions must be generated for all variances" + "\n"
                + @"to ensure accuracy of stock." + "\n\n"
                + @"Creating transactions will affect opening and" + "\n"
                + @"remaining balances on the Daily Prep Sheet." + "\n\n"
                + @"Stock Variance adjustments will not be permitted" + "\n"
                + @"once stock is updated." + "\n\n"
                + @"Do you wish to update your stock on hand now ?", @"Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    CreateButton.PerformClick();
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        private void VarianceListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            FennolioListViewSorterClass.dataType dt = FennolioListViewSorterClass.dataType.Text;
            // Column index 1 is sorted as a date-time, and every other column as text.
            if (e.Column == 1) dt = FennolioListViewSorterClass.dataType.DateTime;

            FennolioListViewSorterClass.SortListView(sender, e.Column, dt);
        }

        private void generateButton_Click(object sender, EventArgs e)
        {
            StockControl.RunStockTakeVarianceReport(mScheduleID, false);
        }

        /// <summary>
        /// Only records the position here. The MouseClick that follows on the same gesture calls
        /// mouseClick, which hit-tests these coordinates to open the editor.
        /// </summary>
        private void VarianceListView_MouseDown(object sender, MouseEventArgs e)
        {
            mLI = VarianceListView.GetItemAt(e.X, e.Y);
            mItemSelectedX = e.X;
            mItemSelectedY = e.Y;

            highlightIssues();
        }

        /// <summary>
        /// Enter commits the text to the edited cell, hides the editor, and reopens it on the same
        /// column of the next row that qualifies. The search wraps to the top and stops when
        /// getNextItem finds nothing.
        /// </summary>
        private void ReasonTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                mLI.SubItems[mSubItemSelected].Text = ReasonTextBox.Text;
                closeReasonTextBox();

                ListViewItem I = getNextItem(mLI.Index, mSubItemSelected == hdrNewCost.Index);
                if ( I == null )
                    return;
                else if (mLI != null)
                {
                    VarianceListView.EnsureVisible(I.Index);
                    mLI = I;

                    // Only Y is replaced. The stored X still points at the same column, so the hit
                    // test in mouseClick lands on that column in the new row.
                    mItemSelectedY = I.Position.Y;

                    mouseClick();
                }
                highlightIssues();
            }

            // Escape hides the editor without writing its text directly.
            if (e.KeyChar == (char)Keys.Escape) closeReasonTextBox();
        }

        /// <summary>
        /// Returns the first row after pCurrentIndex. When advancing through the cost column, it
        /// skips rows whose cost was found at load. If nothing follows, it searches once more from
        /// the top using -1, and that -1 guard is what stops the recursion. It returns null when no
        /// row qualifies.
        /// </summary>
        private ListViewItem getNextItem(int pCurrentIndex, bool pIsCostPrice)
        {
            ListViewItem ReturnValue = null;
            if (VarianceListView.Items == null && VarianceListView.Items.Count <= 0) return ReturnValue;

            foreach (ListViewItem I in VarianceListView.Items)
            {
                if (!(pIsCostPrice && (bool)I.SubItems[hdrNewCost.Index].Tag))
                {
                    if (I.Index > pCurrentIndex)
                    {
                        ReturnValue = I;
                        break;
                    }
                }
            }
            if (ReturnValue == null && pCurrentIndex != -1)
            {
                ReturnValue = getNextItem(-1, pIsCostPrice);
            }
            return ReturnValue;
        }

        /// <summary>
        /// Taking focus away from the editor while the list scrolls fires its LostFocus handler,
        /// which commits and hides it rather than leaving it over a cell that has moved.
        /// </summary>
        private void VarianceListView_Scroll(object sender, EventArgs e)
        {
            if (ReasonTextBox.Visible) VarianceListView.Focus();
        }

        /// <summary>
        /// Wired to LostFocus, so clicking elsewhere also saves the typed text into the cell being
        /// edited.
        /// </summary>
        private void ReasonTextBox_FocusOver(object sender, EventArgs e)
        {
            mLI.SubItems[mSubItemSelected].Text = ReasonTextBox.Text;
            closeReasonTextBox();
        }

        private void closeReasonTextBox()
        {
            ReasonTextBox.Hide();
        }

        private void VarianceListView_MouseClick(object sender, MouseEventArgs e)
        {
            mouseClick();
        }

        /// <summary>
        /// Opens the shared text box over the clicked cell if mayEditCell allows it. Cost cells are
        /// right-aligned to match their column. The sub-item bounds are list-relative, so the added
        /// offsets move the box into form coordinates near the list's position of (12, 11).
        /// </summary>
        private void mouseClick()
        {
            ListViewHitTestInfo info = VarianceListView.HitTest(mItemSelectedX, mItemSelectedY);

            if (info.SubItem == null) return;

            int subItemIndex = info.Item.SubItems.IndexOf(info.SubItem);

            if (!mayEditCell(subItemIndex)) return;

            mSubItemSelected = subItemIndex;
            
            ReasonTextBox.TextAlign = subItemIndex == hdrNewCost.Index ? HorizontalAlignment.Right : HorizontalAlignment.Left;
            ReasonTextBox.Size = new Size(VarianceListView.Columns[subItemIndex].Width, info.SubItem.Bounds.Bottom - info.SubItem.Bounds.Top);
            ReasonTextBox.Location = new Point(info.SubItem.Bounds.X + 14, info.SubItem.Bounds.Y + 12);
            ReasonTextBox.Show();
            ReasonTextBox.Text = info.SubItem.Text;
            ReasonTextBox.SelectAll();
            ReasonTextBox.Focus();
        }

        /// <summary>
        /// Only Reason and cost cells can be edited, only while updating is enabled, and only on a
        /// row with a non-zero variance. A cost cell is also refused when its Tag shows the cost
        /// was found at load. The row checked is SelectedItems[0], which the preceding mouse-down
        /// selects because the list uses full-row, single selection.
        /// </summary>
        private bool mayEditCell(int pColumnIndex)
        {
            if ((pColumnIndex != hdrReason.Index && pColumnIndex != hdrNewCost.Index) || !CreateButton.Enabled
                || (SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVariance.Index].Text) == 0
                && SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVarianceSmallerUnit.Index].Text) == 0 )
                || (pColumnIndex == hdrNewCost.Index && (bool)VarianceListView.SelectedItems[0].SubItems[pColumnIndex].Tag == true ) )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Overwrites the reason on every row below the selected one that has a variance, even rows
        /// whose reason is already filled. Rows without a variance are left alone.
        /// </summary>
        private void CopyDownButton_Click(object sender, EventArgs e)
        {
            if (VarianceListView.SelectedItems.Count <= 0) return;

            for (int i = 0; i < VarianceListView.Items.Count; i++)
            {
                if (VarianceListView.Items[i].Index > VarianceListView.SelectedItems[0].Index)
                {
                    if (SdlCache.GetStockCellAmount(VarianceListView.Items[i].SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(VarianceListView.Items[i].SubItems[hdrVarianceSmallerUnit.Index].Text) != 0)
                    {
                        VarianceListView.Items[i].SubItems[hdrReason.Index].Text = VarianceListView.SelectedItems[0].SubItems[hdrReason.Index].Text;
                    }
                }
            }
        }

        /// <summary>
        /// Copying down is offered only for a selected row with a variance while the form is still
        /// editable.
        /// </summary>
        private void VarianceListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            CopyDownButton.Enabled = VarianceListView.SelectedItems.Count > 0 &&
            (SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(VarianceListView.SelectedItems[0].SubItems[hdrVarianceSmallerUnit.Index].Text) != 0) && CreateButton.Enabled;
        }

        /// <summary>
        /// Stores each non-empty reason on rows with a variance straight to the schedule, without
        /// creating any transactions. The first failure shows the error and stops, leaving earlier
        /// rows saved and later ones unsaved.
        /// </summary>
        private void SaveReasonButton_Click(object sender, EventArgs e)
        {
            if (VarianceListView.Items.Count <= 0) return;

            string failCode;
            foreach (ListViewItem I in VarianceListView.Items)
            {
                if (SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0) continue;
                if (!string.IsNullOrEmpty(I.SubItems[hdrReason.Index].Text))
                {
                    failCode = I.SubItems[hdrReason.Index].Text;
                    try
                    {
                        // The reason is written through SdlDB.SQLString, and the row is matched on
                        // both schedule and product.
                        string queryStr = "UPDATE SdlStockTake SET Reason=" + SdlDB.SQLString(failCode, true) + " WHERE ScheduleID=" + SdlDB.SQLSetIdStr(mScheduleID) +
                                        " AND ProductID=" + SdlDB.SQLSetIdStr((int)I.Tag);
                        SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(queryStr));
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, @"Error saving the reason for product " + SdlCache.GetProductName((int)I.Tag) + ".\n\nSaving process stopped!\n\n" + ex, @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
            }

            MessageBox.Show(this, @"Reason(s) saved successfully!", @"Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ReasonTextBox_TextChanged(object sender, EventArgs e)
        {
            if (mSubItemSelected == hdrNewCost.Index && !FennolioValidateText.validateText(((TextBox)sender).Text, "0-9,."))
            {
                ReasonTextBox.Text = ReasonTextBox.Text.Replace(((TextBox)sender).Text, "");
            }
        }

        /// <summary>
        /// Colours a row with a variance red while its reason or cost is blank, and black once both
        /// are filled. Rows with no variance are skipped and keep their colour. It runs after load,
        /// on every mouse-down, after Enter and after adjusting.
        /// </summary>
        private void highlightIssues()
        {
            VarianceListView.BeginUpdate();

            foreach (ListViewItem I in VarianceListView.Items)
            {
                if (SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0) continue;

                if ((string.IsNullOrEmpty(I.SubItems[hdrReason.Index].Text) && ( SdlCache.GetStockCellAmount(I.SubItems[hdrVariance.Index].Text) != 0 || SdlCache.GetStockCellAmount(I.SubItems[hdrVarianceSmallerUnit.Index].Text) != 0 )) ||
                    string.IsNullOrEmpty(I.SubItems[hdrNewCost.Index].Text))
                {
                    I.ForeColor = Color.Red;
                }
                else
                {
                    I.ForeColor = Color.Black;
                }
            }

            VarianceListView.EndUpdate();
        }

        /// <summary>
        /// Opens the adjust dialog on the current rows and reloads from the database if it changed
        /// anything.
        /// </summary>
        private void AdjustVariancesBtn_Click(object sender, EventArgs e)
        {
            StockTakeAdjustVariance f = new StockTakeAdjustVariance(VarianceListView.Items, mScheduleID, mStorageAreaID);
            f.ShowDialog();

            if (f.HasAltered)
            {
                // Reloading rebuilds every row, so reasons and costs typed but not saved are lost.
                // The loop below fills the blanks again from the dialog's own items.
                loadStockListProducts();

                if (CreateButton.Enabled && f.StockListItems != null && f.StockListItems.Count > 0)
                {
                    List<StockTakeAdjustVariance.StockListItem> newItems = f.StockListItems;
                    foreach (ListViewItem li in VarianceListView.Items)
                    {
                        if (li.Tag == null) continue;

                        if (SdlCache.GetStockCellAmount(li.SubItems[hdrVariance.Index].Text) == 0 && SdlCache.GetStockCellAmount(li.SubItems[hdrVarianceSmallerUnit.Index].Text) == 0) continue;
                        
                        foreach (StockTakeAdjustVariance.StockListItem item in newItems)
                        {
                            if ((int)li.Tag == item.ProductID)
                            {
                                // Only blank cells are filled: a cost only where none was found at
                                // load, and a reason only where the reloaded row has none. Rows
                                // are matched to dialog items by the product ID in the row Tag.
                                if (!Convert.ToBoolean(li.SubItems[hdrNewCost.Index].Tag) && string.IsNullOrEmpty(li.SubItems[hdrNewCost.Index].Text))
                                {
                                    li.SubItems[hdrNewCost.Index].Text = item.CurrentCostPrice;
                                }

                                if (string.IsNullOrEmpty(li.SubItems[hdrReason.Index].Text))
                                {
                                    li.SubItems[hdrReason.Index].Text = item.Reason;
                                }
                            }
                        }
                    }
                }

                highlightIssues();
            }
        }

        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer container before the base form releases its own resources.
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
        /// The order given to Columns.AddRange fixes each header's Index, which must match the
        /// order of the sub-items added in loadStockListProducts. The Profit column has width 0, so
        /// its values are computed but hidden. ReasonTextBox starts at zero width and gets its real
        /// size and position from mouseClick.
        /// </summary>
        private void InitializeComponent()
        {
            this.VarianceListView = new ScrollListView();
            this.hdrProduct = new ColumnHeader();
            this.hdrProductDescription = new ColumnHeader();
            this.hdrDate = new ColumnHeader();
            this.hdrBalanceAvailable = new ColumnHeader();
            this.hdrBalanceSmallerUnit = new ColumnHeader();
            this.hdrUnitsRecorded = new ColumnHeader();
            this.hdrSmallUnitsRecorded = new ColumnHeader();
            this.hdrVariance = new ColumnHeader();
            this.hdrVarianceSmallerUnit = new ColumnHeader();
            this.hdrReason = new ColumnHeader();
            this.hdrSale = new ColumnHeader();
            this.hdrLastCost = new ColumnHeader();
            this.hdrProfit = new ColumnHeader();
            this.hdrNewCost = new ColumnHeader();
            this.hdrVarianceTotalCost = new ColumnHeader();
            this.ReasonTextBox = new TextBox();
            this.CreateButton = new Button();
            this.CloseButton = new Button();
            this.generateButton = new Button();
            this.CopyDownButton = new Button();
            this.SaveReasonButton = new Button();
            this.AdjustVariancesBtn = new Button();
            this.SuspendLayout();
            // 
            // VarianceListView
            // 
            this.VarianceListView.Columns.AddRange(new ColumnHeader[] {
                this.hdrProduct,
                this.hdrProductDescription,
                this.hdrDate,
                this.hdrBalanceAvailable,
                this.hdrBalanceSmallerUnit,
                this.hdrUnitsRecorded,
                this.hdrSmallUnitsRecorded,
                this.hdrVariance,
                this.hdrVarianceSmallerUnit,
                this.hdrReason,
                this.hdrSale,
                this.hdrLastCost,
                this.hdrProfit,
                this.hdrNewCost,
                this.hdrVarianceTotalCost});
            this.VarianceListView.FullRowSelect = true;
            this.VarianceListView.GridLines = true;
            this.VarianceListView.HideSelection = false;
            this.VarianceListView.Location = new Point(12, 11);
            this.VarianceListView.MultiSelect = false;
            this.VarianceListView.Name = "VarianceListView";
            this.VarianceListView.Size = new Size(1187, 438);
            this.VarianceListView.TabIndex = 0;
            this.VarianceListView.UseCompatibleStateImageBehavior = false;
            this.VarianceListView.View = View.Details;
            this.VarianceListView.Scroll += new EventHandler(this.VarianceListView_Scroll);
            this.VarianceListView.ColumnClick += new ColumnClickEventHandler(this.VarianceListView_ColumnClick);
            this.VarianceListView.SelectedIndexChanged += new EventHandler(this.VarianceListView_SelectedIndexChanged);
            this.VarianceListView.MouseClick += new MouseEventHandler(this.VarianceListView_MouseClick);
            this.VarianceListView.MouseDown += new MouseEventHandler(this.VarianceListView_MouseDown);
            // 
            // hdrProduct
            // 
            this.hdrProduct.Text = "Product";
            this.hdrProduct.Width = 100;
            // 
            // hdrProductDescription
            // 
            this.hdrProductDescription.Text = "Product Description";
            this.hdrProductDescription.Width = 116;
            // 
            // hdrDate
            // 
            this.hdrDate.Text = "Date";
            this.hdrDate.Width = 76;
            // 
            // hdrBalanceAvailable
            // 
            this.hdrBalanceAvailable.Text = "On Hand";
            this.hdrBalanceAvailable.Width = 80;
            // 
            // hdrBalanceSmallerUnit
            // 
            this.hdrBalanceSmallerUnit.Text = "";
            this.hdrBalanceSmallerUnit.Width = 80;
            // 
            // hdrUnitsRecorded
            // 
            this.hdrUnitsRecorded.Text = "Recorded";
            this.hdrUnitsRecorded.Width = 80;
            // 
            // hdrSmallUnitsRecorded
            // 
            this.hdrSmallUnitsRecorded.Text = "";
            this.hdrSmallUnitsRecorded.Width = 80;
            // 
            // hdrVariance
            // 
            this.hdrVariance.Text = "Variance";
            this.hdrVariance.Width = 80;
            // 
            // hdrVarianceSmallerUnit
            // 
            this.hdrVarianceSmallerUnit.Text = "";
            this.hdrVarianceSmallerUnit.Width = 80;
            // 
            // hdrReason
            // 
            this.hdrReason.Text = "Reason";
            this.hdrReason.Width = 100;
            // 
            // hdrSale
            // 
            this.hdrSale.Text = "Sale";
            this.hdrSale.TextAlign = HorizontalAlignment.Right;
            // 
            // hdrLastCost
            // 
            this.hdrLastCost.Text = "Last Cost";
            this.hdrLastCost.TextAlign = HorizontalAlignment.Right;
            this.hdrLastCost.Width = 58;
            // 
            // hdrProfit
            // 
            this.hdrProfit.Text = "Profit";
            this.hdrProfit.TextAlign = HorizontalAlignment.Right;
            this.hdrProfit.Width = 0;
            // 
            // hdrNewCost
            // 
            this.hdrNewCost.Text = "Cost Price (Excl)";
            this.hdrNewCost.TextAlign = HorizontalAlignment.Right;
            this.hdrNewCost.Width = 134;
            // 
            // hdrVarianceTotalCost
            // 
            this.hdrVarianceTotalCost.Text = "Total Variance Cost";
            this.hdrVarianceTotalCost.TextAlign = HorizontalAlignment.Right;
            this.hdrVarianceTotalCost.Width = 120;
            // 
            // ReasonTextBox
            // 
            this.ReasonTextBox.Location = new Point(0, 0);
            this.ReasonTextBox.Name = "ReasonTextBox";
            this.ReasonTextBox.Size = new Size(0, 20);
            this.ReasonTextBox.TabIndex = 4;
            this.ReasonTextBox.TextChanged += new EventHandler(this.ReasonTextBox_TextChanged);
            this.ReasonTextBox.KeyPress += new KeyPressEventHandler(this.ReasonTextBox_KeyPress);
            this.ReasonTextBox.LostFocus += new EventHandler(this.ReasonTextBox_FocusOver);
            // 
            // CreateButton
            // 
            this.CreateButton.Location = new Point(12, 455);
            this.CreateButton.Name = "CreateButton";
            this.CreateButton.Size = new Size(115, 25);
            this.CreateButton.TabIndex = 1;
            this.CreateButton.Text = "Update Stock";
            this.CreateButton.UseVisualStyleBackColor = true;
            this.CreateButton.Click += new EventHandler(this.CreateButton_Click);
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.CloseButton.Location = new Point(1119, 455);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(80, 25);
            this.CloseButton.TabIndex = 2;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // generateButton
            // 
            this.generateButton.Location = new Point(134, 455);
            this.generateButton.Name = "generateButton";
            this.generateButton.Size = new Size(115, 25);
            this.generateButton.TabIndex = 3;
            this.generateButton.Text = "Generate Report";
            this.generateButton.UseVisualStyleBackColor = true;
            this.generateButton.Click += new EventHandler(this.generateButton_Click);
            // 
            // CopyDownButton
            // 
            this.CopyDownButton.Enabled = false;
            this.CopyDownButton.Location = new Point(733, 455);
            this.CopyDownButton.Name = "CopyDownButton";
            this.CopyDownButton.Size = new Size(114, 25);
            this.CopyDownButton.TabIndex = 5;
            this.CopyDownButton.Text = "Copy Reason Down";
            this.CopyDownButton.UseVisualStyleBackColor = true;
            this.CopyDownButton.Click += new EventHandler(this.CopyDownButton_Click);
            // 
            // SaveReasonButton
            // 
            this.SaveReasonButton.Location = new Point(853, 455);
            this.SaveReasonButton.Name = "SaveReasonButton";
            this.SaveReasonButton.Size = new Size(114, 25);
            this.SaveReasonButton.TabIndex = 6;
            this.SaveReasonButton.Text = "Save Reasons";
            this.SaveReasonButton.UseVisualStyleBackColor = true;
            this.SaveReasonButton.Click += new EventHandler(this.SaveReasonButton_Click);
            // 
            // AdjustVariancesBtn
            // 
            this.AdjustVariancesBtn.Location = new Point(255, 455);
            this.AdjustVariancesBtn.Name = "AdjustVariancesBtn";
            this.AdjustVariancesBtn.Size = new Size(115, 25);
            this.AdjustVariancesBtn.TabIndex = 7;
            this.AdjustVariancesBtn.Text = "Adjust Variances";
            this.AdjustVariancesBtn.UseVisualStyleBackColor = true;
            this.AdjustVariancesBtn.Click += new EventHandler(this.AdjustVariancesBtn_Click);
            // 
            // StockTakeVariance
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(1211, 489);
            this.Controls.Add(this.AdjustVariancesBtn);
            this.Controls.Add(this.SaveReasonButton);
            this.Controls.Add(this.CopyDownButton);
            this.Controls.Add(this.ReasonTextBox);
            this.Controls.Add(this.generateButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.CreateButton);
            this.Controls.Add(this.VarianceListView);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MaximumSize = new Size(1217, 518);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(1043, 518);
            this.Name = "StockTakeVariance";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Stock Variance";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
