/*
 * A Windows Forms dialog that lists the active products that have a positive scale product ID,
 * lets the user change their price and font sizes, and saves each product to the database and to
 * the shared SdlCache.Products list. It can also write the products to a timestamped CSV file for
 * a scale. The constructor builds the controls, shows the venue's EAN code, builds the grid
 * columns once and fills the rows. Save and Generate both run OK_Clicked, which first stores the
 * EAN code on the venue and then handles each grid row in turn. The form closes only when
 * OK_Clicked returns true.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    public class FennolioScales : JalvaVel.FormTemplate
    {
        /// <summary>
        /// View over mScalesDataTable with adding and deleting turned off; the grid ends up bound
        /// to it, so the rows can be edited but not added or removed.
        /// </summary>
        private DataView mScalesDataView;
        private System.ComponentModel.IContainer components = null;
        private Button CloseButton;
        private Button GenerateButton;
        private TextBox EANCodeTextBox;
        private Label EANCodeLabel;
        private DataGrid ScaleDataGrid;
        private Button SaveButton;
        /// <summary>
        /// Read in a field initializer, so it is fetched before the constructor body runs;
        /// OK_Clicked writes its ScaleEANCode back when the code changes.
        /// </summary>
        SdlVenueInfo mActiveVenue = SdlDB.DBServer.GetActiveVenue();
        /// <summary>
        /// One row per listed product, with six columns in a fixed order; OK_Clicked and getRowVal
        /// read values by the indexes 0 to 5.
        /// </summary>
        DataTable mScalesDataTable = new DataTable();
        DataGridTableStyle mScalesTableStyle = new DataGridTableStyle();
        public FennolioScales()
        {
            InitializeComponent();
            FennolioValidateText.initialise(EANCodeTextBox, 2, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", false);
            // A stored code of zero or less shows as an empty box, and OK_Clicked then refuses to
            // save until a number is entered.
            EANCodeTextBox.Text = mActiveVenue.ScaleEANCode > 0 ? mActiveVenue.ScaleEANCode.ToString() : string.Empty;
            // The columns must exist before populateDataGrid adds rows, because Rows.Add matches
            // its values to the columns by position.
            createGuestsGridColumns();
            populateDataGrid();
        }
        /// <summary>
        /// The early return keeps a second call from adding duplicate columns and a second table
        /// style. The column order here must match the value order in populateDataGrid and the
        /// indexes used in OK_Clicked.
        /// </summary>
        private void createGuestsGridColumns()
        {
            //Scales data grid
            if (mScalesDataTable.Columns.Count > 0)
                return;
            // The only int column; getRowVal compares it with the grid's first cell to find the
            // matching table row.
            mScalesDataTable.Columns.Add(new DataColumn("ProductCode", typeof(int)));
            mScalesDataTable.Columns.Add(new DataColumn("Description", typeof(string)));
            mScalesDataTable.Columns.Add(new DataColumn("Measurement", typeof(string)));
            // Price and the two font sizes are stored as text; OK_Clicked converts them with
            // Convert.ToDecimal and Convert.ToInt32, so non-numeric text throws and is handled by
            // its catch block.
            mScalesDataTable.Columns.Add(new DataColumn("Price", typeof(string)));
            mScalesDataTable.Columns.Add(new DataColumn("FontSizeLine1", typeof(string)));
            mScalesDataTable.Columns.Add(new DataColumn("FontSizeLine2", typeof(string)));
            string lColMapName;
            DataGridColumnStyle lColSty = null;
            lColMapName = "ProductCode";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = "Product Code";
                lColSty.MappingName = lColMapName;
                // The product code is the key used by getRowVal and getProductFromCache, so it is
                // read-only.
                lColSty.ReadOnly = true;
                lColSty.Width = 100;
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            lColMapName = "Description";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = lColSty.MappingName = lColMapName;
                lColSty.ReadOnly = true;
                lColSty.Width = 90;
                lColSty.NullText = "";
                // The cast is valid because lColSty was just created as a DataGridTextBoxColumn;
                // its TextBox is the editor control shown in the cell.
                DataGridTextBoxColumn lColTexBox = (DataGridTextBoxColumn)lColSty;
                FennolioValidateText.initialise(lColTexBox.TextBox, SdlCache.UIColumnLength("SdlProducts", "Description"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                lColTexBox.TextBox.ReadOnly = false;
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            lColMapName = "Measurement";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = lColSty.MappingName = lColMapName;
                lColSty.ReadOnly = true;
                lColSty.Width = 105;
                lColSty.NullText = "";
                DataGridTextBoxColumn lColTexBox = (DataGridTextBoxColumn)lColSty;
                FennolioValidateText.initialise(lColTexBox.TextBox, 20, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
                lColTexBox.TextBox.ReadOnly = false;
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            lColMapName = "Price";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = lColSty.MappingName = lColMapName;
                lColSty.ReadOnly = false;
                lColSty.Width = 110;
                lColSty.NullText = "";
                FennolioValidateText.initialise(((DataGridTextBoxColumn)lColSty).
                TextBox, 7, "a-z,A-Z,0-9,.,&,@,_,;,-", true);
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            lColMapName = "FontSizeLine1";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = "Font Size Line 1";
                lColSty.MappingName = lColMapName;
                lColSty.ReadOnly = false;
                lColSty.Width = 110;
                lColSty.NullText = "";
                FennolioValidateText.initialise(((DataGridTextBoxColumn)lColSty).
                 TextBox, 2, "a-z,A-Z,0-9,.,&,@,_,;,-", true);
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            lColMapName = "FontSizeLine2";
            lColSty = new DataGridTextBoxColumn();
            if (lColSty != null)
            {
                lColSty.HeaderText = "Font Size Line 2";
                lColSty.MappingName = lColMapName;
                lColSty.ReadOnly = false;
                lColSty.Width = 110;
                lColSty.NullText = "";
                FennolioValidateText.initialise(((DataGridTextBoxColumn)lColSty).
                 TextBox, 2, "a-z,A-Z,0-9,.,&,@,_,;,-", true);
                mScalesTableStyle.GridColumnStyles.Add(lColSty);
            }
            // The style is added only once, because the guard at the top returns on any later
            // call.
            ScaleDataGrid.TableStyles.Add(mScalesTableStyle);

            // With AllowNew and AllowDelete false, the grid shows no new-row line and allows no
            // deletions, so the rows stay the ones populateDataGrid added.
            mScalesDataView = new DataView(mScalesDataTable);
            mScalesDataView.AllowDelete = false;
            mScalesDataView.AllowNew = false;
        }
        /// <summary>
        /// Unbinds the grid before clearing the rows, then rebuilds the rows from the product cache
        /// and binds again.
        /// </summary>
        private void populateDataGrid()
        {
            //Scales data grid
            ScaleDataGrid.DataSource = null;
            ScaleDataGrid.DataBindings.Clear();
            mScalesDataTable.Rows.Clear();
            if (SdlCache.Products != null && SdlCache.Products.Count > 0)
            {
                foreach (SdhProduct lProd in SdlCache.Products)
                {
                    // Only active products with a positive scale ID are listed, so every row's
                    // code can be found by getProductFromCache.
                    if (lProd.IsActive && lProd.ScaleProductID > 0)
                    {
                        // Font sizes that are not positive show as 7 and 3. For example,
                        // ScaleFont1 = 0 and ScaleFont2 = 5 show as 7 and 5. The measurement shows
                        // as the name of the MeasurementTypes value.
                        mScalesDataTable.Rows.Add(lProd.ScaleProductID, lProd.Description, ((MeasurementTypes)lProd.MeasurementTypeID).ToString(), 
                            lProd.ScaleProductPrice, lProd.ScaleFont1 > 0 ? lProd.ScaleFont1 : 7, lProd.ScaleFont2 > 0 ? lProd.ScaleFont2 : 3); 
                    }
                }
            }
            ScaleDataGrid.DataSource = mScalesDataTable;
            // SetDataBinding replaces the DataSource set just above with the view, so the grid
            // finally shows the view and keeps its add and delete limits.
            ScaleDataGrid.SetDataBinding(mScalesDataView, "");
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Save and Generate differ only in the flag passed to OK_Clicked.
        /// </summary>
        private void SaveButton_Click(object sender, EventArgs e)
        {
            if (OK_Clicked(false))
                Close();
        }
        private void GenerateButton_Click(object sender, EventArgs e)
        {
            if (OK_Clicked(true))
                Close();
        }
        /// <summary>
        /// Returns false when the EAN code is not a number, when the venue save fails, when a price
        /// is zero, or on an exception. It returns true when the table has no rows, because nothing
        /// is done and lSaved stays true. Rows saved before a failure stay saved.
        /// </summary>
        private bool OK_Clicked(bool pGenrateCSV)
        {
            object lobVal = null;
            bool lSaved = true;
            string lCsvLine = string.Empty;
            string lIndFileName = string.Empty;
            FileStream lcSVFileStream = null;
            StreamWriter lcSWriter = null;
            string lFolderPath = string.Empty;
            int lEANCode;
            // An empty or non-numeric EAN code stops the whole save before anything is stored.
            if (!int.TryParse(EANCodeTextBox.Text, out lEANCode))
            {
                MessageBox.Show("Please specify EAN code", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The venue is saved only when the code changed, and before any product, so a later
            // product failure does not undo it.
            if (mActiveVenue.ScaleEANCode != lEANCode)
            {
                mActiveVenue.ScaleEANCode = lEANCode;
                if (!SdlDB.DBServer.SaveVenueInfo(ref mActiveVenue))
                {
                    MessageBox.Show("Error saving venue details, please try again", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
            }
            try
            {
                if (mScalesDataTable.Rows != null && mScalesDataTable.Rows.Count > 0)
                {
                    if (pGenrateCSV)
                    {
                        // The header has 18 fields, matching the 18 values written for each
                        // product below.
                        lCsvLine = "Ind,PLU #,Department,Bar Format,EAN #,Price,Shelf Life,Best By,Wt/Qty,CDV,Font Line 1,Description Line 1,Font Line 2,Description Line 2,Font Line 3,Description Line 3,Font Line 4,Description Line 4";
                        lFolderPath = Application.StartupPath + "\\Scales";
                        if (!Directory.Exists(lFolderPath))
                            Directory.CreateDirectory(lFolderPath);
                        // The name uses UTC time to the second in yyyyMMddHHmmss form. Two
                        // generations in the same second share a name, and FileMode.Append then
                        // adds to that file instead of replacing it.
                        lIndFileName = lFolderPath + "\\scale_" + DateTime.UtcNow.ToString("yyyyMMddHHmmss");
                        lcSVFileStream = new FileStream(lIndFileName + ".csv", FileMode.Append, FileAccess.Write);
                        lcSWriter = new StreamWriter(lcSVFileStream);
                        lcSWriter.WriteLine(lCsvLine);
                    }
                    // Cnt is used as a grid row position, which getRowVal turns back into a table
                    // row.
                    for (int Cnt = 0; Cnt < mScalesDataTable.Rows.Count; Cnt++)
                    {
                        SdhProduct lProdItm;
                        // Returns null when no table row has the product code shown in that grid
                        // row.
                        lobVal = getRowVal(0, Cnt);                  //Scale product id
                        if (lobVal != null && lobVal != System.DBNull.Value)
                        {
                            // The cached object itself is returned, so the changes below apply to
                            // the cache entry even before SaveProduct runs.
                            lProdItm = getProductFromCache(Convert.ToInt32(lobVal));
                            lobVal = getRowVal(1, Cnt);                  //Description
                            if (lobVal != null && lobVal != System.DBNull.Value)
                            {
                                lProdItm.Description = lobVal.ToString();
                            }
                            lobVal = getRowVal(3, Cnt);                  //Price
                            lProdItm.ScaleProductPrice = lobVal != null && lobVal != System.DBNull.Value ? Convert.ToDecimal(lobVal) : 0;
                            // The price is compared after formatting to two decimals, so 0.004
                            // becomes "0.00" and is rejected like zero.
                            if (lProdItm.ScaleProductPrice.ToString("0.00") == "0.00")
                            {
                                MessageBox.Show("No price present. Please correct rate table", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return false;
                            }
                            lobVal = getRowVal(4, Cnt);                 //Font size Line 1
                            // Empty font cells fall back to 7 and 3, the same defaults
                            // populateDataGrid shows.
                            lProdItm.ScaleFont1 = lobVal != null && lobVal != System.DBNull.Value ? Convert.ToInt32(lobVal) : 7;
                            lobVal = getRowVal(5, Cnt);                 //Font size Line 2
                            lProdItm.ScaleFont2 = lobVal != null && lobVal != System.DBNull.Value ? Convert.ToInt32(lobVal) : 3;
                            // SaveProduct takes the product by ref. The cache entry with the same
                            // ProductID is then replaced with the result, or the result is
                            // appended when no entry matches.
                            if (SdlDB.DBServer.SaveProduct(ref lProdItm))
                            {
                                bool lUpdated = false;
                                for (int Cnt1 = 0; Cnt1 < SdlCache.Products.Count; Cnt1++)
                                {
                                    if (SdlCache.Products[Cnt1].ProductID == lProdItm.ProductID)
                                    {
                                        SdlCache.Products[Cnt1] = lProdItm;
                                        lUpdated = true;
                                        break;
                                    }
                                }
                                if (!lUpdated)
                                    SdlCache.Products.Add(lProdItm);
                            }
                            else
                            {
                                // The first failed product save stops the loop and leaves the
                                // remaining rows unsaved; lSaved then selects the error message.
                                lSaved = false;
                                break;
                            }
                            // A CSV line is written only after its product was saved.
                            if (pGenrateCSV)
                            {
                                //Ind
                                lCsvLine = "0";
                                //PLU #
                                lCsvLine = lCsvLine + "," + lProdItm.ScaleProductID.ToString();
                                //"Department"
                                lCsvLine = lCsvLine + "," + "all";
                                //"Bar Format"
                                lCsvLine = lCsvLine + "," + "F1F2 CCCC XXXXXX CD";
                                //"EAN #"
                                lCsvLine = lCsvLine + "," + EANCodeTextBox.Text + lProdItm.ScaleProductID.ToString();
                                //"Price"
                                lCsvLine = lCsvLine + "," + lProdItm.ScaleProductPrice.ToString("0.00");
                                //"Shelf Life"
                                lCsvLine = lCsvLine + "," + "0";
                                //"Best By"
                                lCsvLine = lCsvLine + "," + "0";
                                //"Wt/Qty"
                                lCsvLine = lCsvLine + "," + (lProdItm.MeasurementTypeID == (int)MeasurementTypes.Weight ? 0 : 1).ToString();
                                //"CDV"
                                lCsvLine = lCsvLine + "," + "0";
                                //"Font Line 1"
                                lCsvLine = lCsvLine + "," + lProdItm.ScaleFont1.ToString();
                                //"Description Line 1", quoted with its quotes doubled when it holds a comma, a quote or a line break
                                lCsvLine = lCsvLine + "," + (lProdItm.Description != null && lProdItm.Description.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) >= 0 ? "\"" + lProdItm.Description.Replace("\"", "\"\"") + "\"" : lProdItm.Description);
                                //"Font Line 2"
                                lCsvLine = lCsvLine + "," + lProdItm.ScaleFont2.ToString();
                                //"Description Line 2"
                                lCsvLine = lCsvLine + "," + "";
                                //"Font Line 3"
                                lCsvLine = lCsvLine + "," + "0";
                                //"Description Line 3"
                                lCsvLine = lCsvLine + "," + "";
                                //"Font Line 4"
                                lCsvLine = lCsvLine + "," + "0";
                                //"Description Line 4"
                                lCsvLine = lCsvLine + "," + "";
                                // The EAN field joins the text box digits and the scale ID; for
                                // example, text "21" and ID 345 give "21345". Wt/Qty is 0 for
                                // weight-measured products and 1 otherwise.
                                lcSWriter.WriteLine(lCsvLine);
                            }
                        }
                    }
                    if (pGenrateCSV)
                    {
                        // Closing the writer flushes its buffered lines to the stream before the
                        // file is checked below.
                        lcSWriter.Close();
                        lcSVFileStream.Close();

                        // Success is reported only when every save succeeded and the file exists.
                        if (lSaved && File.Exists(lIndFileName + ".csv"))
                            MessageBox.Show("Scale CSV Successfully generated", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                        else
                            MessageBox.Show("error generating Scale CSV, Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        if (lSaved)
                            MessageBox.Show("Scale setup Successfully saved", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                        else
                            MessageBox.Show("error saving Scale setup, Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad price text, is logged. The file is closed if it was
                // opened, and the method returns false, so the form stays open.
                SdlDB.WriteLog(ex, SdlDB.LogType.Error);
                lSaved = false;
                if (lcSWriter != null)
                    lcSWriter.Close();
                if (lcSVFileStream != null)
                    lcSVFileStream.Close();
                MessageBox.Show("error saving Scale setup, Please try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return lSaved;
        }
        /// <summary>
        /// Finds the table row whose product code equals the code shown in grid row `row`, and
        /// returns its value in column `col`, or null when none matches. Matching by code still
        /// works when the grid shows rows in a different order from the table.
        /// </summary>
        private object getRowVal(int col, int row) 
        {
            object lobVal = null;            
            for (int Cnt = 0; Cnt < mScalesDataTable.Rows.Count; Cnt++)
            {
                if (Convert.ToInt32(mScalesDataTable.Rows[Cnt].ItemArray[0]) == Convert.ToInt32(ScaleDataGrid[row, 0]))
                {
                    lobVal = mScalesDataTable.Rows[Cnt].ItemArray[col];
                    break;
                }
            }
            return lobVal;
        }
        /// <summary>
        /// Opens the product dialog for the current grid row's product. Errors are only logged, so
        /// a failed lookup does nothing visible.
        /// </summary>
        private void ScaleDataGrid_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                SdhProduct lProdItm = getProductFromCache(Convert.ToInt32(ScaleDataGrid[ScaleDataGrid.CurrentRowIndex, 0]));
                if (lProdItm != null)
                {
                    SuhProduct lForm = new SuhProduct(lProdItm);
                    lForm.ShowDialog();
                }
            }
            catch (Exception ex) { SdlDB.WriteLog(ex, SdlDB.LogType.Error); }
        }
        /// <summary>
        /// Returns the first cached product with this scale ID. It returns null for an ID of zero
        /// or less, a missing cache or no match.
        /// </summary>
        private SdhProduct getProductFromCache(int pScaleProductID)
        {
            if (pScaleProductID <= 0 || SdlCache.Products == null)
                return null;
            foreach (SdhProduct lProdItm in SdlCache.Products)
            {
                if (lProdItm.ScaleProductID == pScaleProductID)
                    return lProdItm;
            }
            return null;
        }

        /// <summary>
        /// Disposes the components container when disposing is true and it is not null, then lets
        /// the base form dispose.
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
        /// Creates and positions the controls, sizes the form, and connects the three button
        /// handlers and the grid's double-click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.CloseButton = new Button();
            this.GenerateButton = new Button();
            this.EANCodeTextBox = new TextBox();
            this.EANCodeLabel = new Label();
            this.ScaleDataGrid = new DataGrid();
            this.SaveButton = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.ScaleDataGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // CloseButton
            // 
            this.CloseButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.CloseButton.ImeMode = ImeMode.NoControl;
            this.CloseButton.Location = new Point(622, 335);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(75, 25);
            this.CloseButton.TabIndex = 7;
            this.CloseButton.Text = "Close";
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new EventHandler(this.CloseButton_Click);
            // 
            // GenerateButton
            // 
            this.GenerateButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.GenerateButton.ImeMode = ImeMode.NoControl;
            this.GenerateButton.Location = new Point(361, 335);
            this.GenerateButton.Name = "GenerateButton";
            this.GenerateButton.Size = new Size(145, 25);
            this.GenerateButton.TabIndex = 8;
            this.GenerateButton.Text = "Generate Scale CSV";
            this.GenerateButton.UseVisualStyleBackColor = true;
            this.GenerateButton.Click += new EventHandler(this.GenerateButton_Click);
            // 
            // EANCodeTextBox
            // 
            this.EANCodeTextBox.Location = new Point(78, 332);
            this.EANCodeTextBox.Name = "EANCodeTextBox";
            this.EANCodeTextBox.Size = new Size(38, 20);
            this.EANCodeTextBox.TabIndex = 180;
            // 
            // EANCodeLabel
            // 
            this.EANCodeLabel.AutoSize = true;
            this.EANCodeLabel.Location = new Point(12, 335);
            this.EANCodeLabel.Name = "EANCodeLabel";
            this.EANCodeLabel.Size = new Size(60, 13);
            this.EANCodeLabel.TabIndex = 181;
            this.EANCodeLabel.Text = "EAN Code:";
            // 
            // ScaleDataGrid
            // 
            this.ScaleDataGrid.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.ScaleDataGrid.CaptionVisible = false;
            this.ScaleDataGrid.DataMember = "";
            this.ScaleDataGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ScaleDataGrid.HeaderForeColor = SystemColors.ControlText;
            this.ScaleDataGrid.Location = new Point(1, 12);
            this.ScaleDataGrid.MaximumSize = new Size(696, 317);
            this.ScaleDataGrid.Name = "ScaleDataGrid";
            this.ScaleDataGrid.Size = new Size(696, 317);
            this.ScaleDataGrid.TabIndex = 182;
            this.ScaleDataGrid.DoubleClick += new EventHandler(this.ScaleDataGrid_DoubleClick);
            // 
            // SaveButton
            // 
            this.SaveButton.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.SaveButton.ImeMode = ImeMode.NoControl;
            this.SaveButton.Location = new Point(512, 335);
            this.SaveButton.Name = "SaveButton";
            this.SaveButton.Size = new Size(104, 25);
            this.SaveButton.TabIndex = 183;
            this.SaveButton.Text = "Save & Close";
            this.SaveButton.UseMnemonic = false;
            this.SaveButton.UseVisualStyleBackColor = true;
            this.SaveButton.Click += new EventHandler(this.SaveButton_Click);
            // 
            // FennolioScales
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(704, 384);
            this.Controls.Add(this.SaveButton);
            this.Controls.Add(this.ScaleDataGrid);
            this.Controls.Add(this.EANCodeLabel);
            this.Controls.Add(this.EANCodeTextBox);
            this.Controls.Add(this.GenerateButton);
            this.Controls.Add(this.CloseButton);
            this.MaximizeBox = false;
            this.MaximumSize = new Size(712, 415);
            this.MinimizeBox = false;
            this.Name = "FennolioScales";
            this.Text = "Scale Setup";
            ((System.ComponentModel.ISupportInitialize)(this.ScaleDataGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
