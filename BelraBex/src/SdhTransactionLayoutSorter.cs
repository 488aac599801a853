/*
 * Regroups a list of transaction display records into a fixed section order. Each record's public
 * fields are copied by reflection into a DataTable row whose columns carry the field names. A
 * series of DataView filters and sorts then picks out accommodation package items,
 * non-accommodation package items, products outside packages, levies, expenses and payments, each
 * ordered by effective date and then by name or category. addRow rebuilds records from each
 * filtered view into the private mTransactions list, which DoSorting then hands to the caller's
 * reference before starting a fresh list.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Data;


namespace BelraBex
{
    public class SdhTransactionLayoutSorter
    {
        /// <summary>
        /// Collects the rebuilt records across the successive addRow calls, so its contents follow
        /// the order in which DoSorting applies the filters.
        /// </summary>
        private List<SdhTransaction.sTransDispInfo> mTransactions;

        public SdhTransactionLayoutSorter()
        {
            mTransactions=new List<SdhTransaction.sTransDispInfo>();
        }
        /// <summary>
        /// The parameter is passed by ref because the caller's reference is replaced with the
        /// sorter's list. The caller's original list object is cleared, so any other holder of it
        /// sees it empty afterwards.
        /// </summary>
        public void DoSorting(ref List<SdhTransaction.sTransDispInfo> pTransactions)
        {
            // A null or empty list is left untouched; the empty check also guards the read of
            // element 0 when the field set is taken.
            if (pTransactions == null) return;
            if (pTransactions.Count == 0) return;

            DataTable transTable=new DataTable();
            DataRow row;
            transTable.TableName = "SortTable";
            // The same array is passed to addRow, so column index j and field j stay aligned when
            // rows are read back by position.
            FieldInfo[] transInfo =
                pTransactions[0].GetType().GetFields();
            for (int i = 0; i < transInfo.Length; i++)
            {
                // Columns take the field names, which is what lets the filter and sort strings
                // below refer to fields such as mPackageID and mDateEffective.
                transTable.Columns.Add(transInfo[i].Name, transInfo[i].FieldType);
            }
            for (int i = 0; i < pTransactions.Count; i++)
            {
                row = transTable.NewRow();
                object boxedTransaction = pTransactions[i];
                for (int j = 0; j < transInfo.Length; j++)
                {
                    row[j] = transInfo[j].GetValue(boxedTransaction);
                }
                transTable.Rows.Add(row);
            }

            // The list is emptied only after every record has been copied into the table, which
            // now holds the only copy of the data until addRow refills mTransactions.
            pTransactions.Clear();
            DataView view = new DataView(transTable);
            // accommodation
            view.RowFilter = "mPackageID > 0 AND mIsNonAccom = 0 AND mLevyID <= 0";
            view.Sort = "mDateEffective, mName";
            addRow(transInfo,view);
            view.RowFilter = "mPackageID > 0 AND mIsNonAccom = 1 AND mLevyID <= 0";
            view.Sort = "mDateEffective, mName";
            addRow(transInfo,view);
            //product 
            view.RowFilter = "mProductID > 0 AND mPackageID < 0";
            // Products are ordered by category within a date rather than by name.
            view.Sort = "mDateEffective, mCategoryID";
            addRow(transInfo,view);
            //levy
            view.RowFilter = "mLevyID > 0";
            view.Sort = "mDateEffective, mName";
            addRow(transInfo,view);
            //expense
            view.RowFilter = "mExpenseTypeID > 0";
            view.Sort = "mDateEffective, mName";
            addRow(transInfo,view);
            //payment
            view.RowFilter = "mPaymentTypeID > 0";
            view.Sort = "mDateEffective, mName";
            addRow(transInfo,view);

            // The reference now points at the sorter's own list, and the sorter starts a fresh
            // list so a second call on the same instance does not append to it.
            pTransactions = mTransactions;
            mTransactions = new List<SdhTransaction.sTransDispInfo>();
        }

        /// <summary>
        /// Rebuilds one record per visible row of the view, walking the view in its filtered and
        /// sorted order and matching each column to a field by name.
        /// </summary>
        private void addRow(FieldInfo[] fieldInfo,DataView dataView)
        {
            SdhTransaction.sTransDispInfo sSdhTrans = new SdhTransaction.sTransDispInfo();
            for (int i = 0; i < dataView.Count; i++)
            {
                // A fresh record per row keeps values from the previous row from carrying over
                // into fields that this row does not set.
                sSdhTrans = new SdhTransaction.sTransDispInfo();
                for (int j = 0; j < fieldInfo.Length; j++)
                {
                    // The unboxing casts must match the column types set from FieldType. Text
                    // fields go through ToString instead, and mTransacts uses as, which yields
                    // null rather than throwing when the stored value is not a list.
                    if(fieldInfo[j].Name =="mReservationID")
                        sSdhTrans.mReservationID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mOriginalReservationID")
                        sSdhTrans.mOriginalReservationID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mTransactionID")
                        sSdhTrans.mTransactionID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mAccountID")
                        sSdhTrans.mAccountID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mContactID")
                        sSdhTrans.mContactID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mProductID")
                        sSdhTrans.mProductID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mLevyID")
                        sSdhTrans.mLevyID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mPaymentTypeID")
                        sSdhTrans.mPaymentTypeID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mExpenseTypeID")
                        sSdhTrans.mExpenseTypeID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mPackageID")
                        sSdhTrans.mPackageID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mRateNameID")
                        sSdhTrans.mRateNameID = (int)dataView[i][j];
                    else if (fieldInfo[j].Name == "mDateEffective")
                        sSdhTrans.mDateEffective = (DateTime)dataView[i][j];
                    else if (fieldInfo[j].Name == "mDateCapture")
                        sSdhTrans.mDateCapture = (DateTime)dataView[i][j];
                    else if (fieldInfo[j].Name == "mBankDate")
                        sSdhTrans.mBankDate = (DateTime)dataView[i][j];
                    else if (fieldInfo[j].Name == "mBankDateShort")
                        sSdhTrans.mBankDateShort = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mBankDateLong")
                        sSdhTrans.mBankDateLong = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mDateEffectiveShort")
                        sSdhTrans.mDateEffectiveShort = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mDateCaptureShort")
                        sSdhTrans.mDateCaptureShort = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mDateEffectiveLong")
                        sSdhTrans.mDateEffectiveLong = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mDateCaptureLong")
                        sSdhTrans.mDateCaptureLong = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mRoom")
                        sSdhTrans.mRoom = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mName")
                        sSdhTrans.mName = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mDescription")
                        sSdhTrans.mDescription = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mAllocated")
                        sSdhTrans.mAllocated = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mUser")
                        sSdhTrans.mUser = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mReceipt")
                        sSdhTrans.mReceipt = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mInvoice")
                        sSdhTrans.mInvoice = dataView[i][j].ToString();
                    else if (fieldInfo[j].Name == "mQuantity")
                        sSdhTrans.mQuantity = (short)dataView[i][j];
                    else if (fieldInfo[j].Name == "mTax")
                        sSdhTrans.mTax = (decimal)dataView[i][j];
                    else if (fieldInfo[j].Name == "mAmount")
                        sSdhTrans.mAmount = (decimal)dataView[i][j];
                    else if (fieldInfo[j].Name == "mUnitPrice")
                        sSdhTrans.mUnitPrice = (decimal)dataView[i][j];
                    else if (fieldInfo[j].Name == "mLevies")
                        sSdhTrans.mLevies = (decimal)dataView[i][j];
                    else if (fieldInfo[j].Name == "mTransacts")
                        sSdhTrans.mTransacts = dataView[i][j] as List<SdhTransaction>;
                    else if(fieldInfo[j].Name =="mLevyTaxes")
                        sSdhTrans.mLevyTaxes = (decimal)dataView[i][j];
                    else if(fieldInfo[j].Name =="mLevyIDs" && !String.IsNullOrEmpty(dataView[i][j].ToString()))
                        sSdhTrans.mLevyIDs = (List<int>)dataView[i][j];
                }
                // Appending here means group order in the result is the order of the addRow calls
                // in DoSorting.
                mTransactions.Add(sSdhTrans);
            }
        }
    }
}
