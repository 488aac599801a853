/*
 * Maps rows of the SdRooms table to SdlRoom objects and adds static helpers for finding rooms,
 * filling a venue up to a room count, and linking rooms to channels through SxChannelRooms,
 * SxChannelRoomTypes and SxRoomCodes. An instance is usually filled by load or by setting
 * properties, then written back by save. save decides between INSERT and UPDATE from RoomID and,
 * when that is unset, from a lookup by product, type and venue. Database work opens connections
 * from SdlDB.newConnection, and failures caught in the try blocks are logged through
 * SdlDB.WriteLog with a venue ID, then rethrown wrapped in a new Exception. Several queries share
 * one channel rule: if a channel has any SxChannelRooms rows, only those products count; if it has
 * none, every room of the venue counts.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Text;

namespace LANREVO
{
    [Serializable]
    public class SdlRoom
    {
        /// <summary>
        /// A value of -1, or any value of zero or less, marks a room with no row yet. save treats
        /// such a room as a candidate for INSERT, and load leaves the value at -1 when nothing is
        /// found.
        /// </summary>
        private int mRoomID = -1;
        public int RoomID
        {
            get { return mRoomID; }
            set { mRoomID = value; }
        }
        private int mProductID = -1;
        public int ProductID
        {
            get { return mProductID; }
            set { mProductID = value; }
        }
        private int mProductTypeID = -1;
        public int ProductTypeID
        {
            get { return mProductTypeID; }
            set { mProductTypeID = value; }
        }
        /// <summary>
        /// LoadAll sorts on DispSequence first, then on ProductTypeID, then on ProductName.
        /// </summary>
        private int mDispSequence = 0;
        public int DispSequence
        {
            get { return mDispSequence; }
            set { mDispSequence = value; }
        }
        private int mVenueID = -1;
        public int VenueID
        {
            get { return mVenueID; }
            set { mVenueID = value; }
        }
        private string mProductName = "";
        public string ProductName
        {
            get { return mProductName; }
            set { mProductName = value; }
        }
        /// <summary>
        /// The three Show flags default to true, so a new room is shown on all three outlets until
        /// it is told otherwise. They are written as bit columns.
        /// </summary>
        private bool mShowCRS = true;
        public bool ShowCRS
        {
            get { return mShowCRS; }
            set { mShowCRS = value; }
        }
        private bool mShowWebsite = true;
        public bool ShowWebsite
        {
            get { return mShowWebsite; }
            set { mShowWebsite = value; }
        }
        private bool mShowIntegrator = true;
        public bool ShowIntegrator
        {
            get { return mShowIntegrator; }
            set { mShowIntegrator = value; }
        }
        private string mDescription = "";
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        /// <summary>
        /// Defaults to true, unlike a plain bool field, which would default to false.
        /// </summary>
        private bool mExcludeFromSurveys = true;
        public bool ExcludeFromSurveys
        {
            get { return mExcludeFromSurveys; }
            set { mExcludeFromSurveys = value; }
        }
        /// <summary>
        /// Room Type
        /// </summary>
        public string AllocatedTo { get; set; }

        public enum RoomFilter { All = 0, CRS = 1, Website = 2, Integrator = 3 }

        public SdlRoom()
        {

            // The field initialisers already set these values; initNew sets them again so that the
            // constructor and load start from the same state.
            initNew();
        }

        /// <summary>
        /// Puts every persisted field back to its default, so a failed or empty load leaves no
        /// values from an earlier room. AllocatedTo is not reset here.
        /// </summary>
        private void initNew()
        {
            mRoomID = -1;
            mProductID = -1;
            mProductTypeID = -1;
            mDispSequence = 0;
            mVenueID = -1;
            mProductName = "";
            mShowCRS = true;
            mShowWebsite = true;
            mShowIntegrator = true;
            mDescription = "";
            mExcludeFromSurveys = true;
        }

        /// <summary>
        /// Load
        /// </summary>
        public bool load(int roomID)
        {
            // Resets first, so the method returns false and leaves a default object when roomID is
            // zero or less, or when no row matches.
            initNew();
            if (roomID > 0)
            {
                bool res = false;
                SqlDataReader reader;
                SqlConnection cn = SdlDB.newConnection();
                try
                {
                    SqlCommand cmd
                    = new SqlCommand("SELECT RoomID,ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys " +
                        "FROM SdRooms (NOLOCK) WHERE RoomID=" + roomID.ToString(), cn);
                    cn.Open();
                    reader = cmd.ExecuteReader();                    
                    if (reader.Read())
                    {
                        res = true;
                        // The column order in the SELECT decides these ordinals: 0 to 4 are IDs
                        // read through SdlDB.SQLGetId, 5 and 9 are strings that become "" when
                        // null, and 6, 7, 8 and 10 are bits.
                        mRoomID = SdlDB.SQLGetId(reader, 0);
                        mProductID = SdlDB.SQLGetId(reader, 1);
                        mProductTypeID = SdlDB.SQLGetId(reader, 2);
                        mDispSequence = SdlDB.SQLGetId(reader, 3);
                        mVenueID = SdlDB.SQLGetId(reader, 4);
                        mProductName = (reader.IsDBNull(5)) ? "" : reader.GetString(5);
                        mShowCRS = reader.GetBoolean(6);
                        mShowWebsite = reader.GetBoolean(7);
                        mShowIntegrator = reader.GetBoolean(8);
                        mDescription = (reader.IsDBNull(9)) ? "" : reader.GetString(9);
                        mExcludeFromSurveys = reader.GetBoolean(10);
                    }//read
                    reader.Close();
                    cn.Close();
                }
                catch (Exception ex)
                {
                    cn.Close();
                    // At this point mVenueID is still -1 unless the row was read far enough to set
                    // it, so the log entry may carry no venue.
                    SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                    throw new Exception("SdlRoom : Error in Rooms table, could not load Room (" + roomID.ToString() + ")'s details...", ex);
                }
                // res becomes true only when a row was read, so a positive roomID that matches no
                // row returns false.
                return res;
            }
            return false;
        }

        /// <summary>
        ///  Save
        /// </summary>
        public bool save()
        {
            string commandstr;
            SqlCommand cmd;
            SqlConnection cn = SdlDB.newConnection();
            bool res = false;
            try
            {
                // Resolves which row to write before the SQL is built. When no ID is set, an
                // existing row with the same ProductID, ProductTypeID and VenueID is adopted, so
                // saving twice does not insert twice.
                if (mRoomID <= 0)
                {
                    mRoomID = getRoomID();
                }
                else if (SdlDB.countRows("SdRooms", " WHERE RoomID=" + mRoomID.ToString(), SdlDB.newConnection()) <= 0)
                {
                    mRoomID = -1;
                }
                if (mRoomID <= 0)
                {
                    // res is used here as the "this is an insert" flag, not as the result; the
                    // method returns true on every path that does not throw.
                    res = true;
                    commandstr = "INSERT INTO SdRooms (ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys " +
                        " ) OUTPUT inserted.RoomID VALUES (@ProductID,@ProductTypeID,@DispSequence,@VenueID,@ProductName,@ShowCRS,@ShowWebsite,@ShowIntegrator,@Description,@ExcludeFromSurveys)";
                }
                else
                {
                    commandstr = "UPDATE SdRooms SET ProductID=@ProductID,ProductTypeID=@ProductTypeID,DispSequence=@DispSequence,VenueID=@VenueID,ProductName=@ProductName,ShowCRS=@ShowCRS,ShowWebsite=@ShowWebsite,ShowIntegrator=@ShowIntegrator,Description=@Description,ExcludeFromSurveys=@ExcludeFromSurveys WHERE RoomID=@RoomID";
                }
                cn.Open();
                cmd = new SqlCommand(commandstr, cn);
                // The four int IDs pass through SdlDB.SQLSetIdParm and the two strings through
                // SdlDB.setStringPar before binding; the bit flags are bound as they are.
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductID);
                cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mProductTypeID);
                cmd.Parameters.Add("@DispSequence", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mDispSequence);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mVenueID);
                cmd.Parameters.Add("@ProductName", SqlDbType.VarChar).Value = SdlDB.setStringPar(mProductName);
                cmd.Parameters.Add("@ShowCRS", SqlDbType.Bit).Value = mShowCRS;
                cmd.Parameters.Add("@ShowWebsite", SqlDbType.Bit).Value = mShowWebsite;
                cmd.Parameters.Add("@ShowIntegrator", SqlDbType.Bit).Value = mShowIntegrator;
                cmd.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(mDescription);
                cmd.Parameters.Add("@ExcludeFromSurveys", SqlDbType.Bit).Value = mExcludeFromSurveys;
                // @RoomID is bound on both paths, but only the UPDATE text refers to it.
                cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mRoomID);
                if (res)
                {
                    // Example: a new room with ProductID 12, type 3 and venue 7, and no matching
                    // row, is inserted, and the new key (say 55) is stored in mRoomID. A later
                    // save then takes the UPDATE path for RoomID 55.
                    mRoomID = (int)cmd.ExecuteScalar();
                }
                else
                {
                    cmd.ExecuteNonQuery();
                }
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // The message carries mRoomID as resolved above, which for a failed insert is
                // still -1 or lower.
                throw new Exception("Error saving SdlRoom ID " + mRoomID.ToString(), ex);
            }
            return true;
        }

        /// <summary>
        /// Return roomID
        /// </summary>
        private int getRoomID()
        {
            int rmID = -1;
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            
            try
            {
                cn.Open();
                SqlCommand cmd
                = new SqlCommand("SELECT RoomID FROM SdRooms (NOLOCK) WHERE ProductID=" + mProductID.ToString()
                    + " AND ProductTypeID=" + mProductTypeID.ToString() + " AND VenueID=" + mVenueID.ToString(), cn);

                reader = cmd.ExecuteReader();                
                if (reader.Read())
                {
                    rmID = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, mVenueID, SdlDB.LogType.System);
                // The message quotes mRoomID, which is zero or less whenever save calls this
                // method.
                throw new Exception("SdlRooms : Error in Rooms table, could not load Room (" + mRoomID.ToString() + ")'s details...", ex);
            }
            return rmID;
        }

        /// <summary>
        /// GuestyID
        /// </summary>
        public static string GetGuestyID(int pVenueID, string pProductName)
        {
            if (string.IsNullOrEmpty(pProductName))
            {
                return string.Empty;
            }
            string response = string.Empty;
            try
            {
                string cmdString = "SELECT GuestyID FROM GuestyIDS (NOLOCK) WHERE ProductName=@ProductName AND VenueID=@VenueID";
                // The using blocks close the reader, command and connection even when an exception
                // is thrown, so the catch block has no connection to close.
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(cmdString, cn))
                    {
                        cmd.Parameters.Add("@ProductName", SqlDbType.VarChar).Value = pProductName;
                        cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Only the first matching row is read; any further rows for the
                                // same name and venue are ignored.
                                response = SdlDB.SQLGetString(reader, 0);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("GuestyIDS : Error in GuestyIDS table, could not load GuestyID (Product Name -" + pProductName.ToString()
                    + ", VenueID -" + pVenueID.ToString() + ")...", ex);
            }
            return response;
        }

        /// <summary>
        /// Delete
        /// </summary>
        public static bool delete(int pRoomID, int pVenueID)
        {
            
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                if ((pRoomID <= 0) || (pVenueID <= 0))
                {
                    return false;
                }
                string cmdString = "DELETE FROM SdRooms WHERE RoomID = " + pRoomID.ToString() + " AND VenueID = " + pVenueID.ToString();
                cn.Open();
                SqlCommand cmd = new SqlCommand(cmdString, cn);
                // The affected-row count is not checked, so the method returns true even when no
                // row matched.
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Room \n", ex);
            }
            return true;
        }

        /// <summary>
        /// deletaAll
        /// </summary>
        public static bool deletaAll(int pVenueID)
        {
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0)
                {
                    return false;
                }
                string cmdString = "DELETE FROM SdRooms WHERE VenueID = " + pVenueID.ToString();
                cn.Open();
                SqlCommand cmd = new SqlCommand(cmdString, cn);
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Rooms \n", ex);
            }
            return true;
        }

        /// <summary>
        /// LoadAll
        /// </summary>
        /// <param name="pCheckOldData"> Check For Old Data - Some Venues medhode did not have ChannelID saved</param>
        public static SdlRoom[] LoadAll(int pVenueID, int pChannelID, bool pCheckOldData = true)
        {
            SdlRoom room = null;
            List<SdlRoom> rooms = new List<SdlRoom>();
            string cmdstr;
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                cmdstr = "SELECT RoomID,ProductID,ProductTypeID,DispSequence,VenueID,ProductName,ShowCRS,ShowWebsite,ShowIntegrator,Description,ExcludeFromSurveys,"
                    + "(SELECT ProductTypeName FROM SdRoomTypes RT (NOLOCK) WHERE RT.ProductTypeId=SdRooms.ProductTypeId AND VenueId=" + pVenueID.ToString() + ") AS AllocatedTo"
                    + " FROM SdRooms (NOLOCK) WHERE VenueID="
                    + pVenueID.ToString();
                if (pChannelID > 0)
                {
                    // Keeps rooms whose ProductID is linked to the channel. The second branch
                    // keeps every room when the channel has no SxChannelRooms rows for this venue.
                    // Example: channel 5 with links for products 3 and 8 returns only those two
                    // rooms, while a channel with no links returns all rooms.
                    cmdstr += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID="
                        + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID=" 
                        + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ") = 0))";
                }
                cmdstr += " ORDER BY DispSequence,ProductTypeID,ProductName";
                cn.Open();
                SqlCommand cmd
                = new SqlCommand(cmdstr, cn);
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    room = new SdlRoom();
                    room.RoomID = SdlDB.SQLGetId(reader, 0);
                    room.ProductID = SdlDB.SQLGetId(reader, 1);
                    room.ProductTypeID = SdlDB.SQLGetId(reader, 2);
                    room.DispSequence = SdlDB.SQLGetId(reader, 3);
                    room.VenueID = SdlDB.SQLGetId(reader, 4);
                    room.ProductName = (reader.IsDBNull(5)) ? "" : reader.GetString(5);
                    room.ShowCRS = reader.GetBoolean(6);
                    room.ShowWebsite = reader.GetBoolean(7);
                    room.ShowIntegrator = reader.GetBoolean(8);
                    room.Description = (reader.IsDBNull(9)) ? "" : reader.GetString(9);
                    room.ExcludeFromSurveys = reader.GetBoolean(10);
                    room.AllocatedTo = SdlDB.SQLGetString(reader, 11);
                    rooms.Add(room);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms...", ex);
            }
            // Falls back to the unfiltered list when the channel filter left nothing, which can
            // happen when the links point to products missing from SdRooms. The recursive call
            // passes -1 as the channel, so it runs unfiltered and cannot recurse again.
            if (pCheckOldData && rooms.Count <= 0 && pChannelID > 0)
            {
                return LoadAll(pVenueID, -1);
            }
            return rooms.ToArray();
        }

        /// <summary>
        /// addProductIDToArray
        /// </summary>
        public static void addProductIDToArray(int pProductID, ref int[] pRoomIDs)
        {
            int[] rming = null;
            if (pRoomIDs == null)
            {
                pRoomIDs = new int[1];
                pRoomIDs[0] = pProductID;
            }
            else
            {
                rming = new int[pRoomIDs.Length + 1];
                for (int i = 0; i < pRoomIDs.Length; i++)
                {
                    rming[i] = pRoomIDs[i];
                }
                rming[pRoomIDs.Length] = pProductID;
            }
            // rming is only set in the else branch. In the null branch pRoomIDs was already
            // replaced directly.
            if (rming != null)
                pRoomIDs = rming;
        }


        /// <summary>
        /// getFirstAvailRoom
        /// </summary>
        public static int getFirstAvailRoom(int pProductTypeID, DateTime pArrival, DateTime pDeparture, int pVenueID, int pChannelID, string pWebRes = "")
        {
            int productID = -1;
            string cmdstr;
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                cmdstr = "SELECT TOP 1 ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" 
                    + pVenueID.ToString() + " AND ProductTypeID=" + pProductTypeID.ToString() 
                        + " AND ProductID NOT IN (SELECT ProductID FROM SdReservations (NOLOCK) "
                        + " WHERE " + SdlReservation.AvailabilityString(pVenueID) + ((string.IsNullOrEmpty(pWebRes)) ? "" : " AND WebResNumber <> @WebRes") + ")";

                if (pChannelID > 0)
                {
                    cmdstr += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID="
                        + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" 
                        + pVenueID.ToString() + " AND ChannelID= " + pChannelID.ToString() + ") <= 0))";
                }


                cmdstr += " ORDER BY ProductID ASC";
        
                cn.Open();
                SqlCommand cmd = new SqlCommand(cmdstr, cn);
                // Only the date parts are bound, so any time of day on the arrival and departure
                // values is dropped before the availability clause sees them.
                cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = pArrival.Date;
                cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = pDeparture.Date;
                // @WebRes is bound only when the clause that uses it was added above.
                if (!string.IsNullOrEmpty(pWebRes))
                {
                    cmd.Parameters.Add("@WebRes", SqlDbType.VarChar).Value = pWebRes;
                }
                reader = cmd.ExecuteReader();
                
                if (reader.Read())
                {

                    productID = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                cn.Close();                
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            return productID;
        }
        /// <summary>
        /// getProductID
        /// </summary>
        public static SdlRoom[] getProductID(int venueID)
        {
            SdlRoom[] roomtype = null;
            List<SdlRoom> rooms = new List<SdlRoom>();
            string cmdstr = "SELECT ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + venueID.ToString();
            SqlConnection cn = SdlDB.newConnection();

            SqlCommand cmd
                = new SqlCommand(cmdstr, cn);
            cmd.CommandType = CommandType.Text;
            try
            {
                cn.Open();
                SqlDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    SdlRoom room = new SdlRoom();
                    // Reads the value with GetInt32 directly, not through SdlDB.SQLGetId as the
                    // other loaders do.
                    room.ProductID = reader.GetInt32(0);
                    rooms.Add(room);
                }
                reader.Close();
                cn.Close();
                if (rooms.Count > 0)
                {
                    roomtype = rooms.ToArray();
                }
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            return roomtype;
        }

        /// <summary>
        /// getProductID
        /// </summary>
        public static int getProductID(int pProductTypeID, int pVenueID, int pChannelID)
        {
            int productID = -1;
            string cmdstr;
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                cmdstr = "SELECT TOP 1 ProductID FROM SdRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ProductTypeID = " + pProductTypeID.ToString();
                if (pChannelID > 0)
                {
                    cmdstr += " AND ((ProductID IN (SELECT SxChannelRooms.ProductID FROM SxChannelRooms (NOLOCK) WHERE SxChannelRooms.VenueID="
                        + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString() + ")) OR ((SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID="
                        + pVenueID.ToString() + " AND ChannelID= " + pChannelID.ToString() + ") <= 0))";
                }

                cmdstr += " ORDER BY ProductID ASC";

                cn.Open();
                SqlCommand cmd
                = new SqlCommand(cmdstr, cn);
                reader = cmd.ExecuteReader();

                if (reader.Read())
                {
                    productID = SdlDB.SQLGetId(reader, 0);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load ProductID...", ex);
            }
            return productID;
        }

        /// <summary>
        /// getProductDescription
        /// </summary>
        public static string getProductDescription(int productID, int venueID)
        {
            string roomdesc = "";
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                if (productID <= 0)
                {
                    return string.Empty;
                }
                cn.Open();
                SqlCommand cmd
                = new SqlCommand("SELECT Description FROM SdRooms WITH (NOLOCK) WHERE VenueID=" + venueID.ToString() + " AND ProductID = " + productID.ToString(), cn);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    roomdesc = (reader.IsDBNull(0)) ? "" : reader.GetString(0);
                }
                reader.Close();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, venueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Rooms details...", ex);
            }
            return roomdesc;
        }

        /// <summary>
        /// Get ProductTypeID
        /// </summary>
        public static int GetProductTypeID(int pProductID, int pVenueID)
        {
            int rmID = -1;
            SqlConnection cn = SdlDB.newConnection();
            SqlCommand cmd = new SqlCommand("Select ProductTypeID From SdRooms (NOLOCK) Where ProductID=@ProductID AND VenueID=@VenueID", cn);
            try
            {
                cn.Open();
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = pProductID;
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = pVenueID;
                SqlDataReader reader = cmd.ExecuteReader();
                
                if (reader.Read())
                {
                    rmID = (reader.IsDBNull(0)) ? -1 : reader.GetInt32(0);
                }
                reader.Close();
                cn.Close();
                return rmID;
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Error in Rooms table, could not load Product typeID...", ex);
            }
        }

        /// <summary>
        /// Checks a venue has enough rooms
        /// </summary>
        public static bool UpdateRooms(int pVenueID, int pRooms)
        {
            if ((pVenueID <= 0) || (pRooms <= 0))
            {
                return false;
            }
            SqlConnection cn = SdlDB.newConnection();
            // The count runs before the try block, so a failure here reaches the caller without
            // being logged. cn is passed to countRows before it is opened here.
            int crooms = SdlDB.countRows("SdRooms", "WHERE VenueID=" + pVenueID.ToString(), cn);
            if (crooms < pRooms)
            {
                // Example: 8 existing rooms and pRooms of 10 give rDiff 2, so two rooms are
                // created below.
                int rDiff = pRooms - crooms;
                SqlDataReader reader;
                int roomTypeId = -1;
                try
                {
                    cn.Open();
                    // The venue's first SdRoomTypes row is chosen. Without an ORDER BY, which row
                    // that is depends on SQL Server.
                    SqlCommand cmd = new SqlCommand("SELECT TOP 1 RoomTypeID FROM SdRoomTypes (NOLOCK) WHERE VenueID=" + pVenueID.ToString(), cn);
                    reader = cmd.ExecuteReader();
                    if(reader.Read())
                    {
                        roomTypeId = SdlDB.SQLGetId(reader, 0);
                    }
                    reader.Close();
                    cn.Close();
                    SdlRoomType pRoomType = new SdlRoomType();                    
                    // A venue with no room type gets one named "Accommodation" so that the new
                    // rooms have a type to belong to.
                    if (roomTypeId <= 0)
                    {
                        //### Need Room Type                        
                        pRoomType.VenueID = pVenueID;
                        pRoomType.ProductTypeName = "Accommodation";
                        pRoomType.ProductTypeDescription = "Accommodation";
                        pRoomType.save();                        
                    }
                    else
                    {
                        pRoomType.load(roomTypeId);
                    }
                    // A room type that failed to save or load leaves ProductTypeID at zero or
                    // less, and the method then stops before creating any rooms.
                    if (pRoomType.ProductTypeID <= 0) return false;
                    for (int i = 0; i < rDiff; i++)
                    {
                        SdlRoom pRoom = new SdlRoom();
                        pRoom.VenueID = pVenueID;
                        // Each new room takes its ProductID from SdlDB.getNextValue for the venue;
                        // a value of zero or less aborts the loop through the catch block below.
                        // Rooms already saved by earlier iterations stay.
                        pRoom.ProductID = SdlDB.getNextValue(cn, "ProductID", "SdRooms", pVenueID);
                        if (pRoom.ProductID <= 0)
                        {
                            throw new Exception("SdlRoom : Error: Rooms Sequence returned -1");
                        }
                        // The name is the ProductID as text, for example "23". The private fields
                        // of pRoom can be set because it is the same class.
                        pRoom.mProductName = pRoom.mProductID.ToString();
                        pRoom.mProductTypeID = pRoomType.ProductTypeID;                        
                        // RoomID is -1, so save first looks for an existing row with this product,
                        // type and venue, then inserts if none is found.
                        pRoom.save();
                    }
                    // Runs once after all rooms are added, so the type counts reflect the final
                    // set of rooms.
                    SdlRoomType.UpdateRoomTypesCount(pVenueID);
                }
                catch (Exception ex)
                {
                    cn.Close();                    
                    SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                    throw new Exception("Error updating rooms SdlRooms venueID " + pVenueID.ToString(), ex);
                }
            }//rooms
            return true;
        }
        /// <summary>
        /// LinkRoomToChannel
        /// </summary>
        public static bool LinkRoomToChannel(int pVenueID, int pChannelID, int pChannelPropertyID, int pRoomID, int pProductID)
        {
            
            SqlConnection cn = SdlDB.newConnection();
            try
            {
                if ((pVenueID <= 0) || (pChannelID <= 0) || (pRoomID <= 0))
                {
                    return false;
                }
                // A room already linked to the channel returns true with no insert, even if
                // pProductID or pChannelPropertyID differ from the stored link.
                if (SdlDB.countRows("SxChannelRooms", " WHERE VenueID=" + pVenueID.ToString() + " AND RoomID=" + pRoomID.ToString() + " AND ChannelID=" + pChannelID.ToString(), SdlDB.newConnection()) > 0)
                {
                    return true;
                }
                string cmdString = "INSERT INTO SxChannelRooms (VenueID,ChannelID,RoomID,ProductID,ChannelPropertyID " +
                    " ) OUTPUT inserted.LinkID VALUES (@VenueID,@ChannelID,@RoomID,@ProductID,@ChannelPropertyID)";
                cn.Open();
                SqlCommand cmd = new SqlCommand(cmdString, cn);
                cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                cmd.Parameters.Add("@RoomID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRoomID);
                cmd.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductID);
                cmd.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                // ExecuteNonQuery discards the LinkID returned by the OUTPUT clause.
                cmd.ExecuteNonQuery();
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not Link Room To Channel...", ex);
            }
            return true;
        }


        /// <summary>
        /// UpdateRoomChannelPropertyID
        /// </summary>

        public static bool UpdateRoomChannelPropertyID(int pVenueID, int pChannelID, int pChannelPropertyID, int pProductTypeID)
        {
            
            try
            {
                if ((pVenueID <= 0) || (pChannelID <= 0) || (pProductTypeID <= 0) || (pChannelPropertyID <= 0))
                {
                    return false;
                }
                SqlTransaction transaction = null;
                SqlCommand cmd;
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    try
                    {

                        cn.Open();
                        // Both updates share this transaction, so either both tables take the new
                        // property ID or neither does.
                        transaction = cn.BeginTransaction();
                        //Update SxChannelRooms
                        using (cmd = new SqlCommand("UPDATE SxChannelRooms SET ChannelPropertyID=@ChannelPropertyID WHERE VenueID=@VenueID AND ChannelID=@ChannelID AND SxChannelRooms.ProductID IN (SELECT SdRooms.ProductID FROM SdRooms WITH (NOLOCK) WHERE SdRooms.VenueID=@VenueID AND SdRooms.ProductTypeID=@ProductTypeID)", cn))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                            cmd.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            cmd.Transaction = transaction;
                            cmd.ExecuteNonQuery();
                        }
                        //Update SxRoomCodes
                        using (cmd = new SqlCommand("UPDATE SxRoomCodes SET ChannelPropertyID=@ChannelPropertyID WHERE VenueID=@VenueID AND ChannelID=@ChannelID AND ProductTypeID=@ProductTypeID", cn))
                        {
                            cmd.Parameters.Add("@VenueID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pVenueID);
                            cmd.Parameters.Add("@ChannelID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelID);
                            cmd.Parameters.Add("@ProductTypeID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pProductTypeID);
                            cmd.Parameters.Add("@ChannelPropertyID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pChannelPropertyID);
                            cmd.Transaction = transaction;
                            cmd.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // transaction is still null if Open or BeginTransaction failed, and then
                        // there is nothing to roll back.
                        if (transaction != null)
                            transaction.Rollback();
                        SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                        throw new Exception("SdlRoom : Could not Link Room To Channel...", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from the inner block was already logged there, so it is logged
                // again here and wrapped a second time.
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not Link Room To Channel...", ex);
            }
            return true;
        }

        /// <summary>
        /// RemoveWebRoomsFromChannel
        /// </summary>
        public static bool RemoveWebRoomsFromChannel(int pVenueID, int pChannelID, int pRoomID, bool pRemoveAll, bool pAllChannelRooms, int pChannelPropertyID = -1)
        {
            string cmdString;
            SqlTransaction transaction = null;
            try
            {
                string cmdString2 = string.Empty;
                string cmdStringRoomTypes = string.Empty;
                string cmdStringRoomCodes = string.Empty;
                // This mode removes every SxChannelRooms row of the venue across all channels. It
                // ignores pChannelID, pRoomID and pChannelPropertyID, and it leaves
                // SxChannelRoomTypes and SxRoomCodes untouched.
                if (pRemoveAll)
                {
                    if (pVenueID <= 0)
                    {
                        return false;
                    }
                    cmdString = "DELETE SxChannelRooms WHERE VenueID=" + pVenueID.ToString();
                }
                else if (pAllChannelRooms)
                {
                    if ((pVenueID <= 0) || (pChannelID <= 0))
                    {
                        return false;
                    }
                    cmdString = "DELETE SxChannelRooms WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString();
                    if (pChannelPropertyID > 0)
                    {
                        cmdString += " AND SxChannelRooms.ChannelPropertyID=" + pChannelPropertyID.ToString();
                    }
                    cmdStringRoomTypes = "DELETE FROM SxChannelRoomTypes WHERE SxChannelRoomTypes.VenueID=" + pVenueID.ToString() + " AND SxChannelRoomTypes.ChannelID=" + pChannelID.ToString();
                    if (pChannelPropertyID > 0)
                    {
                        cmdStringRoomTypes += " AND SxChannelRoomTypes.ChannelPropertyID=" + pChannelPropertyID.ToString();
                    }
                    //### Rooms Codes
                    cmdStringRoomCodes = "DELETE FROM SxRoomCodes WHERE SxRoomCodes.VenueID=" + pVenueID.ToString() + " AND SxRoomCodes.ChannelID=" + pChannelID.ToString();
                    if (pChannelPropertyID > 0)
                    {
                        cmdStringRoomCodes += " AND SxRoomCodes.ChannelPropertyID=" + pChannelPropertyID.ToString();
                    }
                }
                else
                {
                    // This mode removes one room's link, by RoomID.
                    if ((pVenueID <= 0) || (pChannelID <= 0) || (pRoomID <= 0))
                    {
                        return false;
                    }
                    cmdString = "DELETE SxChannelRooms WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString() + " AND RoomID=" + pRoomID.ToString();
                    // Batch run after the link delete. It counts the channel's links to other
                    // rooms of the same type as pRoomID; if there are none, it deletes the channel
                    // room type and room codes for that type. The type is looked up from SdRooms,
                    // so the room must still exist there. Example: room 40 of type 3, with two
                    // other type 3 rooms still linked, gives a count of 2 and keeps both rows.
                    cmdString2 = "DECLARE @Count AS INT; SET @Count=(SELECT COUNT(*) FROM SxChannelRooms WITH (NOLOCK) WHERE  SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString()
                        + " AND SxChannelRooms.ProductID IN (SELECT R.ProductID FROM SdRooms R WITH (NOLOCK) WHERE R.VenueID=" + pVenueID.ToString() + " AND R.RoomID<>" + pRoomID.ToString() + " AND R.ProductTypeID=(SELECT R1.ProductTypeID FROM SdRooms R1 WITH (NOLOCK) WHERE R1.RoomID=" + pRoomID.ToString() + " AND R1.VenueID=" + pVenueID.ToString() + ") )); IF (@Count = 0) BEGIN DELETE FROM SxChannelRoomTypes WHERE SxChannelRoomTypes.VenueID=" + pVenueID.ToString() + " AND SxChannelRoomTypes.ChannelID=" + pChannelID.ToString() + " AND SxChannelRoomTypes.ProductTypeID=(SELECT R1.ProductTypeID FROM SdRooms R1 WITH (NOLOCK) WHERE R1.RoomID=" + pRoomID.ToString() + " AND R1.VenueID=" + pVenueID.ToString() + "); DELETE FROM SxRoomCodes WHERE SxRoomCodes.VenueID=" + pVenueID.ToString() + " AND SxRoomCodes.ChannelID=" + pChannelID.ToString() + " AND SxRoomCodes.ProductTypeID=(SELECT R1.ProductTypeID FROM SdRooms R1 WITH (NOLOCK) WHERE R1.RoomID=" + pRoomID.ToString() + " AND R1.VenueID=" + pVenueID.ToString() + ")";

                    //### Add Channel Property ID
                    if (pChannelPropertyID > 0) { cmdString2 += " AND SxRoomCodes.ChannelPropertyID=" + pChannelPropertyID.ToString(); }
                    
                    cmdString2 += "; END;";
                }


                using (SqlConnection cn = SdlDB.newConnection())
                {
                    try
                    {
                        cn.Open();

                        transaction = cn.BeginTransaction();
                        // The commands run in order: the main delete, the single-room batch, then
                        // the room types and room codes deletes of the channel mode. Empty command
                        // strings are skipped.
                        using (SqlCommand cmd = new SqlCommand(cmdString, cn))
                        {
                            cmd.Transaction = transaction;

                            cmd.ExecuteNonQuery();
                        }


                        if (!string.IsNullOrEmpty(cmdString2))
                        {
                            using (SqlCommand cmd = new SqlCommand(cmdString2, cn))
                            {
                                cmd.Transaction = transaction;
                                cmd.ExecuteNonQuery();
                            }
                        }

                        //### Rooms Types
                        if (!string.IsNullOrEmpty(cmdStringRoomTypes))
                        {
                            using (SqlCommand cmd = new SqlCommand(cmdStringRoomTypes, cn))
                            {
                                cmd.Transaction = transaction;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        //### Rooms Codes
                        if (!string.IsNullOrEmpty(cmdStringRoomCodes))
                        {
                            using (SqlCommand cmd = new SqlCommand(cmdStringRoomCodes, cn))
                            {
                                cmd.Transaction = transaction;
                                cmd.ExecuteNonQuery();
                            }
                        }
                        transaction.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The inner catch rolls back and rethrows without logging; logging happens
                        // once, in the outer catch.
                        if (transaction != null)
                            transaction.Rollback();
                        throw new Exception("SdlRoom : Could not Remove Room/s From Web/Channel...", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not Remove Room/s From Web/Channel...", ex);
            }
            return true;
        }

        /// <summary>
        /// GetWebRoomProductIdsLinkedToChannel
        /// </summary>
        public static List<int> GetWebRoomProductIdsLinkedToChannel(int pVenueID, int pChannelID)
        {
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            List<int> response = new List<int>();
            try
            {
                if ((pVenueID <= 0) || (pChannelID <= 0))
                {
                    return response;
                }
                string cmdString = "SELECT ProductID FROM SxChannelRooms WITH (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID=" + pChannelID.ToString();
                cn.Open();
                SqlCommand cmd
                = new SqlCommand(cmdString, cn);
                reader = cmd.ExecuteReader();
                int productID;
                while (reader.Read())
                {
                    productID = SdlDB.SQLGetId(reader, 0);
                    response.Add(productID);
                }
                reader.Close();
                cn.Close();

            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not get Rooms Linked to Channel...", ex);
            }
            return response;
        }

        /// <summary>
        /// ChannelRooms
        /// </summary>
        [Serializable()]
        public struct ChannelRooms
        {
            public int ProductID;
            public int ChannelPropertyID;
            public int ProductTypeID;
        }
        /// <summary>
        /// GetChannelRoomsLinkedToChannel
        /// </summary>
        public static List<ChannelRooms> GetChannelRoomsLinkedToChannel(int pVenueID, int pChannelID)
        {
            SqlDataReader reader;
            List<ChannelRooms> response = new List<ChannelRooms>();
            try
            {
                if ((pVenueID <= 0) || (pChannelID <= 0))
                {
                    return response;
                }
                string cmdString = "SELECT SxChannelRooms.ProductID, SxChannelRooms.ChannelPropertyID, SdRooms.ProductTypeID FROM SxChannelRooms WITH (NOLOCK) INNER JOIN SdRooms WITH (NOLOCK) ON SdRooms.ProductID = SxChannelRooms.ProductID AND SdRooms.VenueID = SxChannelRooms.VenueID WHERE SxChannelRooms.VenueID=" + pVenueID.ToString() + " AND SxChannelRooms.ChannelID=" + pChannelID.ToString();
                using (SqlConnection cn = SdlDB.newConnection())
                {
                    cn.Open();
                    using (SqlCommand cmd = new SqlCommand(cmdString, cn))
                    {
                        // The reader is not in a using block; it is released when the enclosing
                        // connection is disposed.
                        reader = cmd.ExecuteReader();
                        while (reader.Read())
                        {
                            ChannelRooms channelRoom = new ChannelRooms();
                            channelRoom.ProductID = SdlDB.SQLGetId(reader, 0);
                            channelRoom.ChannelPropertyID = SdlDB.SQLGetId(reader, 1);
                            channelRoom.ProductTypeID = SdlDB.SQLGetId(reader, 2);

                            response.Add(channelRoom);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not get Rooms Linked to Channel...", ex);
            }
            return response;
        }


        /// <summary>
        /// RoomActive
        /// </summary>
        public static bool RoomActive(int pVenueID, int pChannelID, int pProductID)
        {
            SqlDataReader reader;
            SqlConnection cn = SdlDB.newConnection();
            bool response = false;
            try
            {
                if ((pVenueID <= 0) || (pChannelID <= 0) || (pProductID <= 0))
                {
                    return false;
                }
                string cmdString = "SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= " 
                    + pChannelID.ToString();
                cn.Open();
                SqlCommand cmd = new SqlCommand(cmdString, cn);
                reader = cmd.ExecuteReader();
                if (reader.Read())
                {
                    if (SdlDB.SQLGetId(reader, 0) <= 0)//If no channel rooms for this web, allow all.
                    {
                        response = true;
                    }
                }
                // The first reader is closed before the second command runs on the same
                // connection, because an open reader blocks further commands on that connection.
                reader.Close();
                // Example: channel 5 has links for products 3 and 8. Then product 8 gives true and
                // product 4 gives false; with no links at all, both would give true.
                if (!response)
                {
                    cmdString = "SELECT COUNT(*) FROM SxChannelRooms (NOLOCK) WHERE VenueID=" + pVenueID.ToString() + " AND ChannelID= " + pChannelID.ToString() + " AND ProductID= " + pProductID.ToString();
                    cmd = new SqlCommand(cmdString, cn);
                    reader = cmd.ExecuteReader();
                    if (reader.Read())
                    {
                        if (SdlDB.SQLGetId(reader, 0) > 0)
                        {
                            response = true;
                        }
                    }
                    reader.Close();
                }
                cn.Close();
            }
            catch (Exception ex)
            {
                cn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdlRoom : Could not Check if Room is active for Channel", ex);
            }
            return response;
        }
    }//class
}//namespace
