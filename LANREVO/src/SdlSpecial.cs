/*
 * Models the special types held in the SdSpecials table, each an ID and a description, and loads
 * them all into an array with LoadAll. The two enums give the numeric meaning of a channel or
 * venue special's Value4 and Value5, which SdlChannelVenueSpecial.getDescription turns into text.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
    /// <summary>
    ///Represents a Special and handles all database functionality aswell as instances for this class
    /// </summary>
    [Serializable]
    public class SdlSpecial
    {
        #region 'Attributes'
        private int mSpecialID = -1;
        private string mDescription = "";

        #endregion

        #region 'Public Properties'

        public int SpecialID
        {
            get { return mSpecialID; }
            set { mSpecialID = value; }
        }
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        /// <summary>
        /// Stored in Value4. getDescription writes the member name, Last or First, and treats an
        /// empty Value4 as Last.
        /// </summary>
        public enum SpecialReplacementText4Type
        {
            Last = 0,
            First = 1
        }
        /// <summary>
        /// Stored in Value5. Only Hours (0) renders as "Hour(s)"; every other number renders as
        /// "Day(s)".
        /// </summary>
        public enum SpecialReplacementText5Type
        {
            Hours = 0,
            Days = 1
        }

        #endregion

        #region 'Methods'

        public SdlSpecial()
        {
            initNew();
        }

        private void initNew()
        {
            mSpecialID = -1;
            mDescription = "";
        }

        /// <summary>
        /// Counts the table, sizes the array to that count and fills it row by row, so it returns
        /// null rather than an empty array when the table is empty. Rows beyond the count are
        /// ignored, and slots not reached stay null. Any error is logged and rethrown wrapped.
        /// </summary>
        public static SdlSpecial[] LoadAll()
        {
            #region 'Local Attributes
            int _LoopCount = 0;
            int _RowCount = 0;
            SdlSpecial[] _Return = null;
            SqlDataReader _Cursor;
            SqlConnection ConnectionObject = SdlDB.newConnection();
            #endregion

            try
            {
                //Get Row Count
                _RowCount = SdlDB.countRows("SdSpecials", "", ConnectionObject);
                if (_RowCount > 0)
                {
                    _Return = new SdlSpecial[_RowCount];

                    //Select records

                    string _SQLQuery = "SELECT SpecialID,Description FROM SdSpecials";
                    ConnectionObject.Open();
                    SqlCommand _Command = new SqlCommand(_SQLQuery, ConnectionObject);

                    _Cursor = _Command.ExecuteReader();
                    _LoopCount = 0;
                    while (_Cursor.Read())
                    {
                        if (_LoopCount >= _RowCount) { break; }
                        else
                        {
                            _Return[_LoopCount] = new SdlSpecial();
                            _Return[_LoopCount].SpecialID = SdlDB.SQLGetId(_Cursor, 0);
                            _Return[_LoopCount].Description = SdlDB.SQLGetString(_Cursor, 1);

                            _LoopCount += 1;
                        }
                    }
                    _Cursor.Close();
                    ConnectionObject.Close();
                }

                //return array
            }
            catch (Exception ex)
            {
                ConnectionObject.Close();
                SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
                throw new Exception(("SdSpecials : Error in Specials table, could not load Specials..."), ex);
            }

            return _Return;
        }//end loadAll


        #endregion
    }//end class def
}//end namespace def
