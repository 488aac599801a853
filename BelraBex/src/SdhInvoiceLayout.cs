using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using System.Linq;
using SBase;

namespace BelraBex
{
    /// <summary>
    /// Holds the product and product type ids whose invoices get a summarised layout. A row keys on
    /// a product id or a product type id, with -1 in the unused slot, and Save rewrites the whole
    /// table from this list.
    /// </summary>
    public class SdhInvoiceLayout
    {
        ///-----------------------------------------------
        /// <summary>	List of invoice Layout records. </summary>
        ///-----------------------------------------------
        private List<InvoiceLayoutInfo> mInvoiceLayouts;

        ///-----------------------------------------------
        /// <summary>	Gets/Sets the invoice Layout records. </summary>
        ///-----------------------------------------------
        public List<InvoiceLayoutInfo> InvoiceLayouts
        {
            get { return mInvoiceLayouts; }
            set 
            {
                mInvoiceLayouts = value;
            }
        }

        ///-----------------------------------------------
        /// <summary>	Initialises a new instance of the <see cref="SdhInvoiceLayout"/> class. </summary>
        ///-----------------------------------------------
        public SdhInvoiceLayout()
        {
            // The field is always null when the constructor runs, so every new instance reads the
            // table straight away.
            if (mInvoiceLayouts == null)
            {
                this.LoadAll();
            }
        }

        ///-----------------------------------------------
        /// <summary>	Loads all invoice layout records. </summary>
        ///-----------------------------------------------
        public void LoadAll()
        {
            // The list is replaced before the query runs, so a failed load leaves an empty list
            // behind rather than the previous contents.
            this.mInvoiceLayouts = new List<InvoiceLayoutInfo>();
            try
            {
                string qrystr = "SELECT  InvoiceLayoutID,ProductID,ProductTypeID FROM SlInvoiceLayout";
                using (IDatabase iDbase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    iDbase.CreateCommand(qrystr, null);
                    using (System.Data.Common.DbDataReader cursor = (System.Data.Common.DbDataReader)iDbase.ExecuteReader())
                    {
                        while (cursor.Read())
                        {
                            InvoiceLayoutInfo insertLayout = new InvoiceLayoutInfo();
                            // Ids are read through SQLGetId rather than GetInt32, so the reader is
                            // not left to fail on a null product or product type column.
                            insertLayout.mInvoiceLayoutID = iDbase.SQLGetId(cursor, 0);
                            insertLayout.mProductID = iDbase.SQLGetId(cursor, 1);
                            insertLayout.mProductTypeID = iDbase.SQLGetId(cursor, 2);
                            this.mInvoiceLayouts.Add(insertLayout);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Could not load the Invoice Layout", exception);
            }
        }

        ///-----------------------------------------------
        /// <summary>	Delete all records and save all current Invoice Layouts. </summary>
        ///-----------------------------------------------
        public bool Save()
        {
            // Stays false if the table was emptied and then some rows were skipped or failed to
            // insert. It is set to true only once at least one record is held.
            bool result = false;
            try
            {
                string qrystr;
                using (IDatabase iDbase =DatabaseHandlers.DatabaseHandler.GetDatabaseHandler())
                {
                    DbTransaction tran = iDbase.BeginTransaction();
                    //clear the table before writing out all invoice Layours again
                    qrystr = "DELETE FROM SlInvoiceLayout";
                    // Every row is deleted before anything is inserted, in one transaction with the
                    // inserts. If an insert throws, the connection closes uncommitted and the
                    // previous rows stay.
                    iDbase.CreateCommand(qrystr, null);
                    iDbase.ExecuteNonQuery();

                    //if there are no invoice layout records then return true as there is nothing to save. If other records are
                    //already saved into table then they have been deleted
                    if (this.InvoiceLayouts == null || this.InvoiceLayouts.Count <= 0) { tran.Commit(); return true; }

                    //there are invoice layout records an these have been deleted
                    //insert them back into database.
                    result = true;

                    // Rows cleared by RemoveProductID or RemoveProductTypeID hold -1 in both ids,
                    // so the check below drops them here. That is how a removal reaches the
                    // database.
                    for (int i = 0; i < this.InvoiceLayouts.Count; i++)
                    {
                        //get an invoice layout id
                        if (InvoiceLayouts[i].mProductID <= 0 && InvoiceLayouts[i].mProductTypeID <= 0) continue;
                        InvoiceLayoutInfo info = InvoiceLayouts[i];
                        // Each saved row draws a fresh id from the sequence, so ids change on
                        // every save. The id is written back into the list so it matches the
                        // database afterwards.
                        info.mInvoiceLayoutID = SdlSequence.GetNextValue("SlInvoiceLayout");
                        InvoiceLayouts[i] = info;

                        // The insert lists no columns, so it depends on the table's column order
                        // being InvoiceLayoutID, ProductID, ProductTypeID.
                        qrystr = "INSERT INTO SlInvoiceLayout VALUES (" + InvoiceLayouts[i].mInvoiceLayoutID.ToString() + "," +
                                        Utils.SQLSetIdStr(InvoiceLayouts[i].mProductID) + "," +
                                        Utils.SQLSetIdStr(InvoiceLayouts[i].mProductTypeID) + ")";

                        iDbase.CreateCommand(qrystr, null);
                        if (iDbase.ExecuteNonQuery() < 1) result = false;

                    }
                    tran.Commit();
                }
            }
            catch (Exception exception)
            {
                throw new Exception("Could not save Invoice layout", exception);
            }
            return result;
        }

        
        
        ///-----------------------------------------------
        /// <summary>	Add new product ID. </summary>
        ///-----------------------------------------------
        /// <param name="pProductID">Identifier for the product.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        public bool AddNewProductID(int pProductID)
        {
            //check to see if this prodcut exists and javethe invoice layout
            if (!SummariseProduct(pProductID)) return false;

            // The -1 product type marks this row as keyed on the product alone.
            addToArray(pProductID, -1);
            return true;
        }

        ///-----------------------------------------------
        /// <summary>	Add new product type ID. </summary>
        ///-----------------------------------------------
        /// <param name="pProductTypeID">Identifier for the product type.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        public bool AddNewProductTypeID(int pProductTypeID)
        {
            // A type that already has a row is refused, so repeated calls never add duplicate type
            // rows.
            if (!summariseProductType(pProductTypeID)) return false;

            addToArray(-1, pProductTypeID);
            return true;
        }

        ///-----------------------------------------------
        /// <summary>	Removes the product identifier described by pProductID. </summary>
        ///-----------------------------------------------
        /// <param name="pProductID">Identifier for the product.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        public bool RemoveProductID(int pProductID)
        {
            // Every matching row is cleared, not just the first. Clearing rather than removing
            // keeps the list indexes stable until Save drops the rows.
            bool idMatch = false;
            if (this.InvoiceLayouts == null) return false;
            for (int i = 0; i < this.InvoiceLayouts.Count; i++)
            {
                if (this.InvoiceLayouts[i].mProductID == pProductID)
                {
                    InvoiceLayoutInfo info = InvoiceLayouts[i];
                    info.mProductID = -1;
                    info.mProductTypeID = -1;
                    InvoiceLayouts[i] = info;
                    idMatch = true;
                }
            }
            return idMatch;
        }

        ///-----------------------------------------------
        /// <summary>	Removes the product type identifier described by productTypeID.</summary>
        ///-----------------------------------------------
        /// <param name="productTypeID">Identifier for the product type.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        public bool RemoveProductTypeID(int productTypeID)
        {
            bool idMatch = false;
            if (this.InvoiceLayouts == null) return false;
            for (int i = 0; i < this.InvoiceLayouts.Count; i++)
            {
                if (this.InvoiceLayouts[i].mProductTypeID == productTypeID)
                {
                    InvoiceLayoutInfo info = InvoiceLayouts[i];
                    info.mProductID = -1;
                    info.mProductTypeID = -1;
                    InvoiceLayouts[i] = info;
                    idMatch = true;
                }
            }
            return idMatch;
        }

        ///-----------------------------------------------
        /// <summary>	Summarise product. </summary>
        ///-----------------------------------------------
        /// <param name="productID">	Identifier for the product.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        public bool SummariseProduct(int productID)
        {
            // With no list loaded, any product counts as new.
            if (this.InvoiceLayouts == null) return true;
            for (int i = 0; i < this.InvoiceLayouts.Count; i++)
            {
                //if that product already exists then don't add it and return false.
                if (this.InvoiceLayouts[i].mProductID == productID) return false;
            }
            //at this point the product doesn't exist. Check to see if the product type already exists
            if (!summariseProductType(SdhProducts.GetProductTypeID(productID))) return false;

            //at this point the product does not exitst and the product type doesn't exist
            return true;
        }

        ///-----------------------------------------------
        /// <summary>	Summarise product type. </summary>
        ///-----------------------------------------------
        /// <param name="productTypeID">	Identifier for the product type.</param>
        /// <returns>	true if it succeeds, false if it fails. </returns>
        private bool summariseProductType(int productTypeID)
        {
            if (this.InvoiceLayouts == null) return true;
            for (int i = 0; i < this.InvoiceLayouts.Count; i++)
            {
                //if the product type exists then an invoice layout exists for this product hype
                if (this.InvoiceLayouts[i].mProductTypeID == productTypeID) return false;
            }
            //this product is new. Add it.
            return true;
        }

        ///-----------------------------------------------
        /// <summary>
        /// 	Adds a new entry with the parameters passed to the invoice layout array.
        /// </summary>
        ///-----------------------------------------------
        /// <param name="productID">	Identifier for the product.</param>
        /// <param name="productTypeID">	Identifier for the ProductType.</param>
        private void addToArray(int productID, int productTypeID)
        {
            // Appends a row with id -1. The real id is only assigned by Save.
            InvoiceLayoutInfo[] arrInvLay = null; //the temporary array to maniplulate

            if (this.mInvoiceLayouts == null || this.mInvoiceLayouts.Count <= 0)
            {
                //no invoice layouts exist yet. Add a new one.
                //(re)declare array size
                this.mInvoiceLayouts = new List<InvoiceLayoutInfo>();
                InvoiceLayoutInfo newentry = new InvoiceLayoutInfo();
                newentry.mInvoiceLayoutID = -1;
                newentry.mProductID = productID;
                newentry.mProductTypeID = productTypeID;
                this.mInvoiceLayouts.Add(newentry);
            }
            else if (this.mInvoiceLayouts.Count > 0)
            {
                //there are invoice layout records
                arrInvLay = new InvoiceLayoutInfo[this.mInvoiceLayouts.Count + 1];
                for (int i = 0; i < this.mInvoiceLayouts.Count; i++)
                {
                    arrInvLay[i] = this.mInvoiceLayouts[i];
                }
                // InvoiceLayoutInfo is assigned field by field on an array slot, so it is a value
                // type. The new last slot starts zeroed and is then filled in place.
                arrInvLay[this.mInvoiceLayouts.Count].mInvoiceLayoutID = -1;
                arrInvLay[this.mInvoiceLayouts.Count].mProductID = productID;
                arrInvLay[this.mInvoiceLayouts.Count].mProductTypeID = productTypeID;
            }
            if (arrInvLay != null)
            {
                this.mInvoiceLayouts = arrInvLay.ToList();
            }
        }
    }
}
