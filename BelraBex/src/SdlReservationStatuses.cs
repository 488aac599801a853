/*
 * Holds reservation status definitions, each with a code, a description, and font and fill colours
 * stored as separate red, green and blue bytes. SdlReservationStatus turns those bytes into Color
 * values and HTML colour strings for display. It saves itself with literal SQL and then rebuilds
 * SdlCache.ReservationStatuses from the table. SdlReservationStatuses reads every status and finds
 * one by ID in that cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Data;
using System.Data.Common;

namespace BelraBex
{
    public class SdlReservationStatus
    {
        private int mReservationStatusID;
        /// <summary>
        /// A new status starts active, with a white font (255, 255, 255) on a black fill, because
        /// the fill bytes default to zero.
        /// </summary>
        private bool mIsActive = true;
        private string mCode;
        private string mDescription;
        private byte mColFontR = 255;
        private byte mColFontG = 255;
        private byte mColFontB = 255;
        private byte mColFillR;
        private byte mColFillG;
        private byte mColFillB;

        #region properties

        public int ReservationStatusID
        {
            get
            {
                return mReservationStatusID;
            }
            set
            {
                mReservationStatusID = value;
            }
        }
        public bool IsActive
        {
            get
            {
                return mIsActive;
            }
            set 
            {
                mIsActive = value;
            }
        }
        public string Code
        {
            get
            {
                return mCode;
            }
            set
            {
                // Code and Description trim on assignment and keep null as null.
                mCode = value == null ? value : value.Trim();
            }
        }
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                mDescription = value == null ? value : value.Trim();
            }
        }
        /// <summary>
        /// The six colour bytes are plain fields. FontColor and FillColor write the same fields, so
        /// whichever assignment comes last wins.
        /// </summary>
        public byte ColFontR
        {
            get
            {
                return mColFontR;
            }
            set
            {
                mColFontR = value;
            }
        }
        public byte ColFontG
        {
            get
            {
                return mColFontG;
            }
            set
            {
                mColFontG = value;
            }
        }
        public byte ColFontB
        {
            get
            {
                return mColFontB;
            }
            set
            {
                mColFontB = value;
            }
        }
        public byte ColFillR
        {
            get
            {
                return mColFillR;
            }
            set
            {
                mColFillR = value;
            }
        }
        public byte ColFillG
        {
            get
            {
                return mColFillG;
            }
            set
            {
                mColFillG = value;
            }
        }
        public byte ColFillB
        {
            get
            {
                return mColFillB;
            }
            set
            {
                mColFillB = value;
            }
        }
        /// <summary>
        /// Builds an opaque colour from the three font bytes; the setter keeps R, G and B and drops
        /// alpha.
        /// </summary>
        public Color FontColor
        {
            get
            {
                return Color.FromArgb(mColFontR, mColFontG, mColFontB);
            }
            set
            {
                mColFontR = value.R;
                mColFontG = value.G;
                mColFontB = value.B;
            }
        }
        public string HTMLFontColor
        {
            get
            {
                // ColorTranslator returns a hex string, such as #FFFFFF for the default white
                // font.
                return System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(mColFontR, mColFontG, mColFontB));
            }
        }
        /// <summary>
        /// Fill counterpart of FontColor: opaque when read, alpha dropped when written.
        /// </summary>
        public Color FillColor
        {
            get
            {
                return Color.FromArgb(mColFillR, mColFillG, mColFillB);
            }
            set
            {
                mColFillR = value.R;
                mColFillG = value.G;
                mColFillB = value.B;
            }
        }
        public string HTMLFillColor
        {
            get
            {
                return System.Drawing.ColorTranslator.ToHtml(Color.FromArgb(mColFillR, mColFillG, mColFillB));
            }
        }
        #endregion
        /// <summary>
        /// Writes the status and returns true on success. Colour bytes are written as decimal
        /// numbers, for example 255 for full red, and Code and Description are formatted by
        /// Tables.SQLString. Errors are rethrown wrapped; after a successful write the status cache
        /// is rebuilt.
        /// </summary>
        public bool Save()
        {
            string SQL;

            // ID -1 inserts a new row with the next sequence value, VenueID 0 and IsActive true,
            // whatever the field holds. A fresh instance starts at 0, which takes the update path,
            // so callers must set -1 for a new status. Any other ID rewrites every column of that
            // row.
            if (mReservationStatusID == -1)
            {
                mReservationStatusID = SdlSequence.GetNextValue("SdlReservationStatuses");
                SQL = "INSERT INTO SdlReservationStatuses " + 
                    "    (ReservationStatusID,VenueID,IsActive,Code,Description," + 
                    "ColFontR,ColFontG,ColFontB,ColFillR,ColFillG,ColFillB) VALUES (" + SBase.Utils.SQLSetIdStr(mReservationStatusID) + 
                    ",0," + DatabaseHandlers.DatabaseHandler.SQLBoolean(true) + 
                    "," + Tables.SQLString("SdlReservationStatuses","Code",mCode,false) + 
                    "," + Tables.SQLString("SdlReservationStatuses","Description",mDescription,true) +
                    "," + mColFontR.ToString() + 
                    "," + mColFontG.ToString() + 
                    "," + mColFontB.ToString() +
                    "," + mColFillR.ToString() + 
                    "," + mColFillG.ToString() +
                    "," + mColFillB.ToString() + ")";
            }
            else
            {
                SQL = "UPDATE SdlReservationStatuses SET " + 
                        " VenueID=0" +
                        ",IsActive=" + DatabaseHandlers.DatabaseHandler.SQLBoolean(mIsActive) +
                        ",Code=" + Tables.SQLString("SdlReservationStatuses","Code",mCode,false) +
                        ",Description=" + Tables.SQLString("SdlReservationStatuses","Description",mDescription,true) +
                        ",ColFontR=" + mColFontR.ToString() +
                        ",ColFontG=" + mColFontG.ToString() +
                        ",ColFontB=" + mColFontB.ToString() +
                        ",ColFillR=" + mColFillR.ToString() + 
                        ",ColFillG=" + mColFillG.ToString() +
                        ",ColFillB=" + mColFillB.ToString() +
                        " WHERE ReservationStatusID =" + mReservationStatusID.ToString();
            }		
            try
            {
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    DBase.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message,ex);
            }
  
            // The whole list is reloaded so that getStatus sees the saved change.
            SdlCache.ReservationStatuses = SdlReservationStatuses.LoadAll();
            return true;
        }
    }
    public class SdlReservationStatuses
    {
        public SdlReservationStatuses()
        {
        }

        /// <summary>
        /// Reads every status ordered by ID. Description maps DBNull to an empty string but Code
        /// does not. The colour columns are read with GetByte, so they must come back as byte
        /// values. Any failure is rethrown with a fixed message.
        /// </summary>
        public static List<SdlReservationStatus> LoadAll()
        {
            string SQL;
            List<SdlReservationStatus> RetList = new List<SdlReservationStatus>();
            try
            {
                SQL = "SELECT ReservationStatusID,IsActive,Code,Description,ColFontR,ColFontG,ColFontB,ColFillR,ColFillG,ColFillB" +
                        " FROM SdlReservationStatuses ORDER BY ReservationStatusID";
                using (DatabaseHandlers.DatabaseInterface.IDatabase DBase = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    DBase.CreateCommand(SQL,null);
                    using (DbDataReader results = DBase.ExecuteReader())
                    {
                        while (results.Read())
                        {
                            SdlReservationStatus res = new SdlReservationStatus();
                            res.ReservationStatusID = DBase.SQLGetId(results,0);
                            res.IsActive = results.GetBoolean(1);
                            res.Code = results.GetString(2);
                            res.Description = results.IsDBNull(3) ? "" : results.GetString(3);
                            res.ColFontR = results.GetByte(4);
                            res.ColFontG = results.GetByte(5);
                            res.ColFontB = results.GetByte(6);
                            res.ColFillR = results.GetByte(7);
                            res.ColFillG = results.GetByte(8);
                            res.ColFillB = results.GetByte(9);
                            RetList.Add(res);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Could not load the Reservation Statuses",ex);
            }
            return RetList;
        }

        /// <summary>
        /// Linear scan of the cached list. An ID of 0 is accepted here; a negative ID, a null cache
        /// or no match gives null. The single &amp; evaluates both conditions, which has no effect
        /// because neither has side effects.
        /// </summary>
        public static SdlReservationStatus getStatus(int resStatID)
        {
            if (SdlCache.ReservationStatuses != null & resStatID >= 0)
            {
                foreach (SdlReservationStatus stat in SdlCache.ReservationStatuses)
                {
                    if (resStatID == stat.ReservationStatusID)
                    {
                        return stat;
                    }
                }
            }
            return null;

        }
    }
}
