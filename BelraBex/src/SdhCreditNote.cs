/*
 * Holds a credit note against an invoice and reads or writes SdCreditNotes rows with SQL built as
 * text. loadCreditNotes runs a select with a WHERE clause supplied by the caller. For each row it
 * fills this object's fields and adds a memberwise copy to the list, so afterwards this instance
 * holds the last row read. Save takes all its values as arguments, inserts or updates the note,
 * and if a row was written it passes each listed transaction ID to
 * SdhTransaction.SaveCreditNoteTransactions. The constructors only set defaults and never read the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    public class SdhCreditNote
    {
        private int mCreditNoteID = -1;
        
        private int mInvoiceID = -1;
     
        private int mUserID = -1;
        
        private int mVenueID = -1;

        private DateTime mDateCreated;

        private string mComments = "";

        /// <summary>
        /// Filled by Save for a new note, by loading the invoice with the given ID.
        /// </summary>
        private SdhInvoice mInvoice;

        /// <summary>
        /// Recreated on each Save as an income transaction helper, and used to record the
        /// transactions against the note.
        /// </summary>
        private SdhTransaction mTrans;

        public int CreditNoteID { get { return mCreditNoteID; } set { mCreditNoteID = value; } }

        public int InvoiceID    {   get { return mInvoiceID;    } set { mInvoiceID = value; }   }

        public int UserID       {   get { return mUserID;       } set { mUserID = value;    }   }

        public int VenueID      {   get { return mVenueID;      } set { mVenueID = value;   }   }

        public DateTime DateCreated {   get { return mDateCreated;  } set { mDateCreated = value; } }

        public string Comments { get { return mComments; } set { mComments = value; } }
        
        public SdhCreditNote()
        {
            initialise(-1);
        }

        /// <summary>
        /// Only stores the ID; the row is not read until load is called.
        /// </summary>
        public SdhCreditNote(int pCreditNoteID)
        {
            initialise(pCreditNoteID);
        }
        
        /// <summary>
        /// Resets every field to its default except the ID, which takes the argument, and stamps
        /// DateCreated with the current time.
        /// </summary>
        public void initialise(int pCreditNoteID)
        {
            mCreditNoteID = pCreditNoteID;
            mInvoiceID = -1;
            mUserID = -1;
            mVenueID = -1;
            mDateCreated = DateTime.Now;
            mComments = "";
        }

        /// <summary>
        /// Fills this object from the matching row and discards the returned list. When no row
        /// matches, the fields are left unchanged.
        /// </summary>
        public void load(int pCreditNoteID)
        {
            loadCreditNotes(" WHERE CreditNoteID=" + pCreditNoteID.ToString());
        }

        /// <summary>
        /// The clause is appended directly after the table name, so it must include WHERE with a
        /// leading space. A null or empty clause returns an empty list without querying.
        /// </summary>
        public List<SdhCreditNote> loadCreditNotes(string pWhereString)
        {
            string qrystr;
            SdhCreditNote retrCredNote;
            List<SdhCreditNote> retval = new List<SdhCreditNote>();

            if (string.IsNullOrEmpty(pWhereString))
                return retval;

            try
            {
                qrystr = "SELECT CreditNoteID,InvoiceID,DateCreated,UserID,VenueID,Comments FROM SdCreditNotes "
                        + pWhereString;
                using (DatabaseHandlers.DatabaseInterface.IDatabase cnn
                        = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(qrystr);
                    using (DbDataReader reader = cnn.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row overwrites this instance's fields before the copy is taken.
                            // For example, two matching rows give a list of two distinct copies
                            // and leave this object holding the second.
                            mCreditNoteID = cnn.SQLGetId(reader, 0);
                            mInvoiceID = cnn.SQLGetId(reader, 1);
                            mDateCreated = reader.GetDateTime(2);
                            mUserID = cnn.SQLGetId(reader, 3);
                            mVenueID = cnn.SQLGetId(reader, 4);
                            // A null comment becomes an empty string.
                            mComments = reader.IsDBNull(5) ? "" : reader.GetString(5);
                            retrCredNote = new SdhCreditNote();
                            // MemberwiseClone makes a shallow copy, so each copy shares the
                            // mInvoice and mTrans references with this object. The clone is what
                            // goes into the list.
                            retrCredNote = (SdhCreditNote)MemberwiseClone();
                            retval.Add(retrCredNote);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load AR Transactions", ex);
            }
            return retval;
        }
        
        /// <summary>
        /// Returns without writing when the list of transaction IDs is empty or the invoice ID is
        /// not positive. A non-positive user ID falls back to pActiveUserID, and a non-positive
        /// venue ID falls back to the active venue.
        /// </summary>
        public void Save(int pCreditNoteID, int pInvoiceID, 
            DateTime pDate, int pUserID, int pVenueID,string pComments,List<int> pTrans, int pActiveUserID)
        {
            mTrans = new SdhTransaction(Enums.TransactionTypes.Income);
            string sqlstr;
            int rowCount = 0;

            if (pTrans.Count <= 0)
                return;
            if(pInvoiceID <= 0)
                return;

            mInvoiceID = pInvoiceID;
            mDateCreated = pDate;
            
            if(pUserID <= 0)
                mUserID = pActiveUserID;
            else
                mUserID = pUserID;
                        
            if (pVenueID <= 0)
                mVenueID = SdlCache.ActiveVenue.VenueID;
            else
                mVenueID = pVenueID;
            // For a new note the invoice is loaded before the try, so exceptions from that load
            // are not wrapped.
            if (pCreditNoteID <= 0)
            {
                mInvoice = new SdhInvoice();
                mInvoice.Load(pInvoiceID);
            }
            
            
            try
            {
                // A positive note ID updates that row. Otherwise a new ID is drawn from the
                // SdReceipts sequence and a row is inserted.
                if (pCreditNoteID > 0)
                {
                    sqlstr = "UPDATE SdCreditNotes SET " +
                        "InvoiceID=" + SBase.Utils.SQLSetIdStr(pInvoiceID) + "," +
                        "DateCreated=?" + "," +
                        "UserID=" + SBase.Utils.SQLSetIdStr(pUserID) + "," +
                        "VenueID=" + SBase.Utils.SQLSetIdStr(pVenueID) + "," +
                        "Comments=" + SBase.Utils.SQLString(pComments,true) + " " +
                        "WHERE  CreditNoteID=" + pCreditNoteID.ToString();
                }
                else
                {
                    mCreditNoteID = SdlSequence.GetNextValue("SdReceipts");

                    sqlstr = "INSERT INTO SdCreditNotes (CreditNoteID," +
                        "InvoiceID," +
                        "DateCreated," +
                        "UserID," +
                        "VenueID," +
                        "Comments) " +
                        "VALUES (" +
                        SBase.Utils.SQLSetIdStr(mCreditNoteID) + "," +
                        SBase.Utils.SQLSetIdStr(mInvoiceID) + "," +
                        "@DateCreated," +
                        SBase.Utils.SQLSetIdStr(mUserID) + "," +
                        SBase.Utils.SQLSetIdStr(mVenueID) + "," +
                        SBase.Utils.SQLString(pComments, true) + ")";
                }

                using (DatabaseHandlers.DatabaseInterface.IDatabase cnn
                    = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    cnn.CreateCommand(sqlstr);
                    cnn.AddParameter("@DateCreated", System.Data.DbType.DateTime, mDateCreated,
                        System.Data.ParameterDirection.Input);
                    rowCount = cnn.ExecuteNonQuery();
                }
                // Transactions are recorded only when the note row was written, with one call per
                // ID in list order, each carrying the note's ID.
                if (rowCount > 0)
                {
                    for (int i=0; i < pTrans.Count; i++)
                    {
                        mTrans.SaveCreditNoteTransactions(mCreditNoteID, pTrans[i], pActiveUserID);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load AR Transactions", ex);
            }
        }
    }
}
