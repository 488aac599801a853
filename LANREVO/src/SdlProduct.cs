/*
 * Maps rows of the SdProducts table to SdlProduct objects and runs the static lookups, deletes and
 * add-on helpers that work on that table. Load and Save work on one instance: Load fills it from
 * one row by ProductID, and Save inserts it when it has no positive ID or updates it otherwise.
 * The static methods open their own connection per call, build their SQL from the given IDs, and
 * on failure log through SdlDB.WriteLog and rethrow wrapped; GetChargeOnArrival alone logs and
 * returns false instead. GetAddOnProductID chains the lookups: it finds a product by code, type
 * and venue, and if none exists it finds or creates the matching product type and then saves a new
 * product.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace LANREVO
{
    /// <summary>
    /// Serializable so whole instances, including the ImagesLoaded list, can be serialized by the
    /// runtime's serializers.
    /// </summary>
    [Serializable]
    public class SdlProduct
    {
        /// <summary>
        /// -1 marks an instance not yet stored; Save inserts whenever this is zero or less and then
        /// replaces it with the database-generated ID.
        /// </summary>
        private int mProductID = -1;
        private int mPMSProductID = -1;
        private int mProductTypeID = -1;
        private int mMaxQuantity = 1;
        private string mType = "";
        private string mCode = "";
        private string mDescription = "";
        private decimal mPrice;
        private bool mTaxed = true;
        private int mChannelID = -1;
        private int mVenueID = -1;
        /// <summary>
        /// Holds the slot numbers 1 to 4 of the Image1 to Image4 columns that are non-null, not
        /// image data or IDs.
        /// </summary>
        private List<int> mImagesLoaded = new List<int>();
        private bool mDisplayOnWeb = true;
        private bool mLevy1Applied = false;
        private bool mLevy2Applied = false;
        /// <summary>
        /// Set only by Load from the FromPMS column and written back by Save; it has no public
        /// property.
        /// </summary>
        private bool mFromPMS = false;

        #region public properties
        public bool DisplayOnWeb { get { return mDisplayOnWeb; } set { mDisplayOnWeb = value; } }
        public int ProductTypeID { get { return mProductTypeID; } set { mProductTypeID = value; } }
        public List<int> ImagesLoaded { get { return mImagesLoaded; } set { mImagesLoaded = value; } }
        public int MaxQuantity { get { return mMaxQuantity; } set { mMaxQuantity = value; } }
        public int ProductID { get { return mProductID; } set { mProductID = value; } }
        public int PMSProductID { get { return mPMSProductID; } set { mPMSProductID = value; } }
        public string Type { get { return mType; } set { mType = value; } }
        public string Code { get { return mCode; } set { mCode = value; } }
        public string Description { get { return mDescription; } set { mDescription = value; } }
        public decimal Price { get { return mPrice; } set { mPrice = value; } }
        public int ChannelID { get { return mChannelID; } set { mChannelID = value; } }
        public int VenueID { get { return mVenueID; } set { mVenueID = value; } }
        /// <summary>
        /// Unlike the other properties this one has no backing field, so initNew does not reset it
        /// and a new instance starts at false.
        /// </summary>
        public bool ChargeOnArrival { get; set; }

        #endregion

        public SdlProduct( ) { initNew( ); }

        /// <summary>
        /// Resets most fields to the same values as their initializers, so Load can reuse an
        /// instance and a row that is not found leaves defaults rather than older data;
        /// mPMSProductID and ChargeOnArrival are not reset here.
        /// </summary>
        private void initNew( )
        {
            mProductID = -1;
            mMaxQuantity = 1;
            mType = "";
            mCode = "";
            mDescription = "";
            mPrice = 0;
            mTaxed = true;
            mChannelID = -1;
            mVenueID = -1;
            mImagesLoaded = new List<int>();
            mDisplayOnWeb = true;
            mLevy1Applied = false;
            mLevy2Applied = false;
            mProductTypeID = -1;
            mFromPMS = false;
        }

        public override string ToString( )
        {
            // Example: Type "Internet", Code "WIFI", Description "Wi-Fi" gives "Internet - WIFI
            // Wi-Fi".
            return mType + " - " + mCode + " " + mDescription;
        }

        /// <summary>
        /// Returns true only when a row with this ProductID was read; false means either a
        /// non-positive ID, in which case no query runs, or no matching row, with the instance left
        /// as initNew set it.
        /// </summary>
        public bool Load( int pProductID )
        {
            initNew( );
            if( pProductID <= 0 )
                return false;

            SqlDataReader wR;
            SqlConnection wCN = SdlDB.newConnection( );
            bool wFound = false;

            try
            {
                // The reader indexes below follow the order of this column list, so a column added
                // or moved here must be matched in every GetXxx index.
                SqlCommand wCMD = new SqlCommand( "SELECT ProductID,Type,Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Image1,Image2,Image3,Image4,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,PMSProductID,ChargeOnArrival,FromPMS " +
                    "FROM SdProducts WHERE ProductID=" + pProductID.ToString( ) , wCN );

                wCN.Open( );

                wR = wCMD.ExecuteReader( );

                if( wR.Read( ) )
                {
                    wFound = true;

                    mProductID = SdlDB.SQLGetId( wR , 0 );
                    mType = SdlDB.SQLGetString( wR , 1 );
                    mCode = SdlDB.SQLGetString( wR , 2 );
                    mDescription = SdlDB.SQLGetString( wR , 3 );
                    // Null defaults differ per column: Price becomes 0, Taxed, DisplayOnWeb and
                    // ChargeOnArrival become true, the levy flags and FromPMS become false.
                    mPrice = wR.IsDBNull( 4 ) ? 0 : wR.GetDecimal( 4 );
                    mTaxed = ( wR.IsDBNull( 5 ) ) ? true : wR.GetBoolean( 5 );
                    mChannelID = SdlDB.SQLGetId( wR , 6 );
                    mVenueID = SdlDB.SQLGetId( wR , 7 );
                    mMaxQuantity = wR.GetInt32( 8 );
                    mImagesLoaded = new List<int>();
                    // Example: Image1 and Image3 set, Image2 and Image4 null, gives ImagesLoaded
                    // [1, 3].
                    if (!wR.IsDBNull(9))
                        mImagesLoaded.Add(1);
                    if(!wR.IsDBNull(10))
                        mImagesLoaded.Add(2);
                    if (!wR.IsDBNull(11))
                        mImagesLoaded.Add(3);
                    if (!wR.IsDBNull(12))
                        mImagesLoaded.Add(4);
                    mLevy1Applied = (!wR.IsDBNull(13) && wR.GetBoolean( 13 ) ) ;
                    mLevy2Applied = (!wR.IsDBNull( 14 ) && wR.GetBoolean( 14 ));
                    mProductTypeID = SdlDB.SQLGetId(wR , 15);
                    mDisplayOnWeb = (wR.IsDBNull(16) ? true : wR.GetBoolean(16));
                    mPMSProductID = SdlDB.SQLGetId(wR, 17);
                    ChargeOnArrival = ( wR.IsDBNull( 18 ) ? true : wR.GetBoolean( 18 ) );
                    mFromPMS = ( !wR.IsDBNull( 19 ) && wR.GetBoolean( 19 ) );
                }

                wR.Close( );
                wCN.Close( );
            }
            catch( Exception wDBError )
            {
                // The venue written to the log is -1 if the failure came before column 7 was read,
                // otherwise the venue of the row being loaded.
                wCN.Close( );
                SdlDB.WriteLog( wDBError , mVenueID , SdlDB.LogType.System );
                throw new Exception( "SdProducts : Error in Products table, could not load Product (" + pProductID.ToString( ) + ")'s details...", wDBError );
            }

            return wFound;
        }

        /// <summary>
        /// Returns true on success and throws on any database failure, so callers that test the
        /// result only see false if an exception is caught elsewhere.
        /// </summary>
        public bool Save( bool pFromPMS = false )
        {
            String wCmdStr;
            bool wIsNew = false;

            SqlConnection wCN = SdlDB.newConnection( );

            try
            {
                // The INSERT text returns the new identity via OUTPUT, which ExecuteScalar reads
                // below; the UPDATE text is keyed on @ProductID.
                if( mProductID <= 0 )
                {
                    wIsNew = true;
                    wCmdStr = "INSERT INTO SdProducts (Type,Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,FromPMS,PMSProductID,ChargeOnArrival) " +
                        "OUTPUT inserted.ProductID " +
                        "VALUES (@Type,@Code,@Description,@Price,@Taxed,@ChannelID,@VenueID,@MaxQuantity,@Levy1Applied,@Levy2Applied,@ProductTypeID,@DisplayOnWeb,@FromPMS,@PMSProductID,@ChargeOnArrival)";
                }
                else
                    wCmdStr = "UPDATE SdProducts SET Type=@Type,Code=@Code,Description=@Description,Price=@Price,Taxed=@Taxed,ChannelID=@ChannelID,VenueID=@VenueID,MaxQuantity=@MaxQuantity,Levy1Applied=@Levy1Applied,Levy2Applied=@Levy2Applied,ProductTypeID=@ProductTypeID,DisplayOnWeb=@DisplayOnWeb,FromPMS=@FromPMS,PMSProductID=@PMSProductID,ChargeOnArrival=@ChargeOnArrival " +
                        "WHERE ProductID=@ProductID";

                wCN.Open( );

                SqlCommand wCmd = new SqlCommand( wCmdStr , wCN );

                // An empty Type is filled from the linked product type before the @Type parameter
                // is built; it takes that type's Description, and mType keeps that value after
                // Save.
                if(string.IsNullOrEmpty(mType))
                { 
                    SdlProductType wProductType = new SdlProductType();
                    wProductType.Load(mProductTypeID);
                    mType = wProductType.Description;
                }
                wCmd.Parameters.Add( "@Type" , System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar( mType , false );
                wCmd.Parameters.Add( "@Code" , System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar( mCode , false );
                wCmd.Parameters.Add( "@Description" , System.Data.SqlDbType.VarChar ).Value = SdlDB.setStringPar( mDescription , false );
                wCmd.Parameters.Add( "@Price" , System.Data.SqlDbType.Decimal ).Value = mPrice;
                wCmd.Parameters.Add( "@Taxed" , System.Data.SqlDbType.Bit ).Value = mTaxed;
                wCmd.Parameters.Add( "@ChannelID" , System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( mChannelID );
                wCmd.Parameters.Add( "@VenueID" , System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( mVenueID );
                // MaxQuantity is stored as its plain value, never NULL. Load reads column 8 with
                // GetInt32 and no null check, so a NULL stored here would make Load throw.
                wCmd.Parameters.Add( "@MaxQuantity" , System.Data.SqlDbType.Int ).Value = mMaxQuantity;
                wCmd.Parameters.Add( "@Levy1Applied" , System.Data.SqlDbType.Bit ).Value = mLevy1Applied;
                wCmd.Parameters.Add( "@Levy2Applied" , System.Data.SqlDbType.Bit ).Value = mLevy2Applied;
                wCmd.Parameters.Add( "@ProductTypeID" , System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( mProductTypeID );
                wCmd.Parameters.Add( "@DisplayOnWeb" , System.Data.SqlDbType.Bit ).Value = mDisplayOnWeb;
                // A product loaded as imported from the PMS keeps the flag when saved with the
                // default false. DeleteVenueAll filters on this flag.
                wCmd.Parameters.Add("@FromPMS", System.Data.SqlDbType.Bit).Value = pFromPMS || mFromPMS;
                wCmd.Parameters.Add("@PMSProductID", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(mPMSProductID);
                wCmd.Parameters.Add( "@ChargeOnArrival", System.Data.SqlDbType.Bit ).Value = ChargeOnArrival;
                // Added for both statements; the INSERT text does not reference it.
                wCmd.Parameters.Add( "@ProductID" , System.Data.SqlDbType.Int ).Value = SdlDB.SQLSetIdParm( mProductID );

                if( wIsNew )
                {
                    // Copying the returned ID back means a second Save on the same instance
                    // updates the row just inserted instead of inserting again.
                    mProductID = (int)wCmd.ExecuteScalar();
                }
                else
                    wCmd.ExecuteNonQuery( );

                wCN.Close( );
            }
            catch( Exception wDBError )
            {
                wCN.Close( );
                SdlDB.WriteLog( wDBError , mVenueID , SdlDB.LogType.System );
                throw new Exception( "Error saving SdProducts ID " + mProductID.ToString( ) , wDBError );
            }

            return true;
        }

        /// <summary>
        /// Returns false without touching the database when the product ID is not positive or when
        /// neither scope ID is positive; true means the DELETE ran, even if it matched no row.
        /// </summary>
        public static bool Delete( int pProductID , int pChannelID , int pVenueID )
        {
            String wCmdStr;
            SqlConnection wCN = SdlDB.newConnection( );

            try
            {
                if( pProductID <= 0 )
                    return false;
                if( pChannelID <= 0 && pVenueID <= 0 )
                    return false;
                // A positive channel takes precedence over the venue: Delete(10, 5, 7) removes
                // product 10 only if its ChannelID is 5 and ignores venue 7.
                if( pChannelID > 0 )
                    wCmdStr = "DELETE FROM SdProducts WHERE ProductID = " + pProductID.ToString( ) + " AND ChannelID = " + pChannelID.ToString();
                else
                    wCmdStr = "DELETE FROM SdProducts WHERE ProductID = " + pProductID.ToString( ) + " AND VenueID = " + pVenueID.ToString();

                wCN.Open( );

                SqlCommand wCmd = new SqlCommand( wCmdStr , wCN );
                wCmd.ExecuteNonQuery( );

                wCN.Close( );
            }
            catch( Exception wDBError )
            {
                wCN.Close( );
                SdlDB.WriteLog( wDBError , pVenueID , SdlDB.LogType.System );
                throw new Exception( "Error deleting Product \n" , wDBError );
            }

            return true;
        }

        /// <summary>
        /// Removes every product of one channel, or of one venue when the channel is not positive;
        /// the channel again wins when both are positive.
        /// </summary>
        public static bool DeleteAll( int pChannelID , int pVenueID )
        {
            String wCmdStr;
            SqlConnection wCN = SdlDB.newConnection( );

            try
            {
                if( pChannelID <= 0 && pVenueID <= 0 )
                    return false;
                if( pChannelID > 0 )
                    wCmdStr = "DELETE FROM SdProducts WHERE ChannelID = " + pChannelID.ToString( );
                else
                    wCmdStr = "DELETE FROM SdProducts WHERE VenueID = " + pVenueID.ToString( );

                wCN.Open( );

                SqlCommand wCmd = new SqlCommand( wCmdStr , wCN );
                wCmd.ExecuteNonQuery( );

                wCN.Close( );
            }
            catch( Exception wDBError )
            {
                wCN.Close( );
                SdlDB.WriteLog( wDBError , pVenueID , SdlDB.LogType.System );
                throw new Exception( "Error deleting Products \n" , wDBError );
            }

            return true;
        }

        /// <summary>
        /// Deletes only the venue's products whose FromPMS matches the flag, so the default call
        /// leaves products saved as imported from the PMS in place, and passing true removes only
        /// those.
        /// </summary>
        public static bool DeleteVenueAll(int pVenueID, bool pFromPMS = false)
        {
            String wCmdStr;
            SqlConnection wCN = SdlDB.newConnection();

            try
            {
                if (pVenueID <= 0)
                    return false;
                
                wCmdStr = "DELETE FROM SdProducts WHERE VenueID = " + pVenueID.ToString() + " AND FromPMS = " + SdlDB.SQLBoolean(pFromPMS);
                

                wCN.Open();

                SqlCommand wCmd = new SqlCommand(wCmdStr, wCN);
                wCmd.ExecuteNonQuery();

                wCN.Close();
            }
            catch (Exception wDBError)
            {
                wCN.Close();
                SdlDB.WriteLog(wDBError, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting Products \n", wDBError);
            }

            return true;
        }

        /// <summary>
        /// Channel-only form; the -1 venue makes the two-argument overload filter on ChannelID.
        /// </summary>
        public static SdlProduct[] LoadAll( int pChannelID )
        {
            return LoadAll( pChannelID , -1 );
        }

        /// <summary>
        /// Returns null when neither ID is positive or the count is zero, otherwise an array sized
        /// by a separate count query; the venue filter wins when both IDs are positive.
        /// </summary>
        public static SdlProduct[] LoadAll( int pChannelID , int pVenueID )
        {
            int wIndex = 0;
            int wMaxRow = 0;
            SdlProduct[] wList = null;
            string wCmdStr;
            SqlDataReader wR;
            SqlConnection wCN = SdlDB.newConnection( );

            if( pChannelID <= 0 && pVenueID <= 0 )
                return null;

            try
            {
                // The count and the SELECT below use the same filter, so their row totals agree
                // unless the table changes between the two queries.
                if( pVenueID > 0 )
                    wMaxRow = SdlDB.countRows( "SdProducts" , "WHERE VenueID=" + pVenueID.ToString( ) , wCN );
                else if( pChannelID > 0 )
                    wMaxRow = SdlDB.countRows( "SdProducts" , "WHERE ChannelID=" + pChannelID.ToString( ) , wCN );

                if( wMaxRow > 0 )
                {
                    wList = new SdlProduct[wMaxRow];

                    // Column 1 is the Type of the linked product type from SdProductTypes, not
                    // SdProducts.Type, so Type here can differ from what Load returns for the same
                    // product.
                    wCmdStr = "SELECT ProductID,(SELECT PT.Type FROM SdProductTypes PT WITH (NOLOCK) WHERE PT.ProductTypeId = P.ProductTypeId),Code,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Image1,Image2,Image3,Image4,Levy1Applied,Levy2Applied,ProductTypeID,DisplayOnWeb,PMSProductID,ChargeOnArrival " +
                        "FROM SdProducts P WITH (NOLOCK) " +
                        "WHERE";
                    if( pVenueID > 0 )
                        wCmdStr += " VenueID=" + pVenueID.ToString( );
                    else if( pChannelID > 0 )
                        wCmdStr += " ChannelID=" + pChannelID.ToString( );
                    wCmdStr +=" ORDER BY ProductID";
                    wCN.Open( );
                    SqlCommand wCmd = new SqlCommand( wCmdStr , wCN );
                    wR = wCmd.ExecuteReader( );
                    wIndex = 0;
                    while( wR.Read( ) )
                    {
                        // Stops at the counted size so extra rows that appeared after the count
                        // cannot overflow the array; if rows vanished instead, the trailing
                        // elements stay null.
                        if( wIndex >= wMaxRow )
                            break;

                        wList[wIndex] = new SdlProduct( );

                        wList[wIndex].ProductID = SdlDB.SQLGetId( wR , 0 );
                        wList[wIndex].Type = SdlDB.SQLGetString( wR , 1 );
                        wList[wIndex].Code = SdlDB.SQLGetString( wR , 2 );
                        wList[wIndex].Description = SdlDB.SQLGetString( wR , 3 );
                        wList[wIndex].Price = wR.IsDBNull( 4 ) ? 0 : wR.GetDecimal( 4 );
                        // Taxed, the levy flags and FromPMS are not read here, so each element
                        // keeps the defaults set by its constructor for those fields.
                        wList[wIndex].ChannelID = SdlDB.SQLGetId( wR , 6 );
                        wList[wIndex].VenueID = SdlDB.SQLGetId( wR , 7 );
                        wList[wIndex].MaxQuantity = wR.GetInt32( 8 );
                        wList[wIndex].ImagesLoaded = new List<int>();
                        if (!wR.IsDBNull(9))
                            wList[wIndex].ImagesLoaded.Add(1);
                        if (!wR.IsDBNull(10))
                            wList[wIndex].ImagesLoaded.Add(2);
                        if (!wR.IsDBNull(11))
                            wList[wIndex].ImagesLoaded.Add(3);
                        if (!wR.IsDBNull(12))
                            wList[wIndex].ImagesLoaded.Add(4);
                        wList[wIndex].ProductTypeID = SdlDB.SQLGetId(wR, 15);
                        wList[wIndex].DisplayOnWeb = (wR.IsDBNull(16) ? true : wR.GetBoolean(16));
                        wList[wIndex].PMSProductID = SdlDB.SQLGetId(wR, 17);
                        wList[wIndex].ChargeOnArrival = ( wR.IsDBNull( 18 ) ? true : wR.GetBoolean( 18 ) );
                        wIndex++;
                    }

                    wR.Close( );
                    wCN.Close( );
                }
            }
            catch( Exception wDBError )
            {
                wCN.Close( );
                SdlDB.WriteLog( wDBError , pVenueID , SdlDB.LogType.System );
                throw new Exception( "SdProducts : Error in Products table, could not load Products..." , wDBError );
            }

            return wList;
        }

        /// <summary>
        /// Returns the product's description together with the Taxed and levy flags of its product
        /// type, not the product's own columns; a non-positive or unknown ID returns the default
        /// struct, with a null Description and all flags false.
        /// </summary>
        public static PackageProduct GetPackageProduct(  int pProductID )
        {
            PackageProduct wPP = new PackageProduct();
            if( pProductID <= 0 )
                return wPP;

            SqlDataReader wR;
            SqlConnection wCN = SdlDB.newConnection( );

            try
            {
                SqlCommand wCMD = new SqlCommand( "SELECT p.Description,(SELECT pt.Taxed FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID)," +
                    "(SELECT pt.Levy1Applied FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID)," +
                    "(SELECT pt.Levy2Applied FROM SdProductTypes AS pt WHERE pt.ProductTypeID = p.ProductTypeID) " +
                    "FROM SdProducts AS p WHERE p.ProductID=" + pProductID.ToString( ) , wCN );

                wCN.Open( );

                wR = wCMD.ExecuteReader( );

                if( wR.Read( ) )
                {
                    wPP.Description = SdlDB.SQLGetString( wR , 0 );
                    // Here a null or missing type flag becomes false, whereas Load turns a null
                    // product Taxed into true.
                    wPP.Taxed = ( wR.IsDBNull( 1 ) ) ? false : wR.GetBoolean( 1 );
                    wPP.Levy1Applied = ( wR.IsDBNull( 2 ) ) ? false : wR.GetBoolean( 2 );
                    wPP.Levy2Applied = ( wR.IsDBNull( 3 ) ) ? false : wR.GetBoolean( 3 );

                }

                wR.Close( );
                wCN.Close( );
            }
            catch( Exception wDBError )
            {
                wCN.Close( );
                SdlDB.WriteLog( wDBError , -1 , SdlDB.LogType.System );
                throw new Exception( "SdProducts : Error in Products table, could not load Product (" + pProductID.ToString( ) + ")'s details...", wDBError );
            }
            
            return wPP;
        }

        /// <summary>
        /// A plain value holder filled only by GetPackageProduct.
        /// </summary>
        public struct PackageProduct
        {
            public string Description;
            public bool Taxed;
            public bool Levy1Applied;
            public bool Levy2Applied;
        }

        /// <summary>
        /// Maps a PMS product ID within one venue to the local ProductID, taking the first row read
        /// if several match; -1 when the PMS ID is not positive or no row matches.
        /// </summary>
        public static int GetCRSPackageProductID(  int pPMSProductID , int pVenueID)
        {
            int wCRSProductID = -1;
            if (pPMSProductID <= 0)
                return wCRSProductID;

            SqlDataReader wR;
            SqlConnection wCN = SdlDB.newConnection();

            try
            {
                SqlCommand wCMD = new SqlCommand("SELECT p.ProductID FROM SdProducts AS p (NOLOCK) " +
                    "WHERE p.PMSProductID=" + pPMSProductID.ToString() + " AND p.VenueID=" + pVenueID.ToString(), wCN);

                wCN.Open();

                wR = wCMD.ExecuteReader();

                if (wR.Read())
                {
                    wCRSProductID = SdlDB.SQLGetId(wR, 0);
                }

                wR.Close();
                wCN.Close();
            }
            catch (Exception wDBError)
            {
                wCN.Close();
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not get CRSProductID from PMSProductID (" + pPMSProductID.ToString() + ")...", wDBError);
            }

            return wCRSProductID;
        }

        /// <summary>
        /// Reverse of GetCRSPackageProductID: returns the PMSProductID stored on a local product,
        /// -1 when the ID is not positive or no row is found.
        /// </summary>
        public static int GetPMSPackageProductID(int pCSRProductID)
        {
            int wPMSProductID = -1;
            if (pCSRProductID <= 0)
                return wPMSProductID;

            SqlDataReader wR;
            SqlConnection wCN = SdlDB.newConnection();

            try
            {
                SqlCommand wCMD = new SqlCommand("SELECT p.PMSProductID FROM SdProducts AS p WHERE p.ProductID=" + pCSRProductID.ToString(), wCN);

                wCN.Open();

                wR = wCMD.ExecuteReader();

                if (wR.Read())
                {
                    wPMSProductID = SdlDB.SQLGetId(wR, 0);
                }

                wR.Close();
                wCN.Close();
            }
            catch (Exception wDBError)
            {
                wCN.Close();
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not get PMSProductID from CRSProductID (" + pCSRProductID.ToString() + ")...", wDBError);
            }

            return wPMSProductID;
        }

        /// <summary>
        /// Returns the ID of the venue's add-on product whose code is the given name, creating the
        /// product and, if needed, its product type when none exists; -1 for a null or empty name
        /// or when no type ID could be found or made.
        /// </summary>
        public static int GetAddOnProductID(string pName, int pVenueID)
        {
            int wProductID = -1;
            if (String.IsNullOrEmpty(pName))
                return wProductID;

            int wTypeID = -1;
            String wType;
            String wCmdStr;
            SqlCommand wCmd;
            SqlDataReader wResults;

            try
            {
                // Trimmed before both the lookup and the insert, so a longer name always resolves
                // to the product stored under its first 32 characters.
                if (pName.Length > 32)
                    pName = pName.Substring(0, 32);
                wType = "Internet";
                // The name test ignores case, so "Cancellation Fee" and "cancellation fee" both go
                // to the System type and the others go to Internet.
                if (pName.ToLower() == "cancellation fee")
                    wType = "System";

                // Find add on product by code; add it if not existing.
                wCmdStr = "SELECT p.ProductID FROM SdProducts AS p (NOLOCK) WHERE p.Code=" + SdlDB.setString(pName, true) + " AND p.Type='" + wType + "' AND VenueID=" + pVenueID.ToString();
                using (SqlConnection wCN = SdlDB.newConnection())
                {
                    wCN.Open();
                    using (wCmd = new SqlCommand(wCmdStr, wCN))
                    {
                        using (wResults = wCmd.ExecuteReader())
                        {
                            if (wResults.Read())
                                wProductID = SdlDB.SQLGetId(wResults, 0);
                        }
                    }
                }
                // The type is resolved only when the lookup missed, because only the insert below
                // needs it.
                if (wProductID <= 0)
                {
                    if (pName.ToLower() == "cancellation fee")
                        wTypeID = GetSystemProductTypeID(pVenueID);
                    else
                        wTypeID = GetAddOnProductTypeID(pVenueID);
                    if (wTypeID <= 0)
                        return wProductID;
                }

                if (wProductID <= 0)
                {
                    // The new product is hidden from the web, uses the name as both code and
                    // description, and is saved with FromPMS false since Save is called without an
                    // argument.
                    SdlProduct wInsItem = new SdlProduct();
                    wInsItem.Type = wType;
                    wInsItem.Code = pName;
                    if (pName.ToLower() == "cancellation fee")
                        wInsItem.PMSProductID = 3;
                    wInsItem.Description = pName;
                    wInsItem.ProductTypeID = wTypeID;
                    wInsItem.VenueID = pVenueID;
                    wInsItem.DisplayOnWeb = false;
                    if (wInsItem.Save())
                        wProductID = wInsItem.ProductID;
                }
            }
            catch (Exception wDBError)
            {
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product (" + pName + ")\'s details...", wDBError);
            }

            return wProductID;
        }

        /// <summary>
        /// Finds the venue's product type whose Type is Internet and creates one, taxed and without
        /// levies, when none exists; -1 only if the lookup misses and the new type yields no
        /// positive ID.
        /// </summary>
        public static int GetAddOnProductTypeID(int pVenueID)
        {
            int wTypeID = -1;
            SqlDataReader wResults;
            SqlConnection wCN = SdlDB.newConnection();
            try
            {
                wCN.Open();
                SqlCommand wCMD = new SqlCommand("SELECT p.ProductTypeID FROM SdProductTypes AS p WHERE p.Type=" + SdlDB.setString("Internet", true) + " AND VenueID=" + pVenueID.ToString(), wCN);

                wResults = wCMD.ExecuteReader();

                if (wResults.Read())
                    wTypeID = SdlDB.SQLGetId(wResults, 0);

                wResults.Close();
                // The connection is closed before the new type is saved, since that save runs
                // through SdlProductType.
                wCN.Close();
                if (wTypeID <= 0)
                {
                    SdlProductType wPType = new SdlProductType();
                    wPType.Type = "Internet";
                    wPType.Description = "Internet";
                    wPType.VenueID = pVenueID;
                    wPType.ChannelID = -1;
                    wPType.Taxed = true;
                    wPType.Levy1Applied = false;
                    wPType.Levy2Applied = false;
                    if (wPType.Save())
                        wTypeID = wPType.ProductTypeID;
                }
            }
            catch (Exception wDBError)
            {
                wCN.Close();
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product Type (Internet)'s details...", wDBError);
            }

            return wTypeID;
        }

        /// <summary>
        /// Returns the Type column of the product only if it belongs to the given venue, or an
        /// empty string when no such row exists.
        /// </summary>
        public static String GetAddOnProductType(int pProductID, int pVenueID)
        {
            String wProductType = "";
            try
            {
                // Fund add on product with ID
                using (SqlConnection wCN = SdlDB.newConnection())
                {
                    wCN.Open();
                    using (SqlCommand wCMD = new SqlCommand("SELECT p.Type FROM SdProducts AS p WHERE p.ProductID=" + pProductID.ToString() + " AND VenueID=" + pVenueID.ToString(), wCN))
                    {
                        using (SqlDataReader wResults = wCMD.ExecuteReader())
                        {
                            if (wResults.Read())
                                wProductType = SdlDB.SQLGetString(wResults, 0);
                        }
                    }
                }
            }
            catch (Exception wDBError)
            {
                SdlDB.WriteLog(wDBError, pVenueID, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product Type's details...", wDBError);
            }

            return wProductType;
        }

        /// <summary>
        /// Same find-or-create flow as GetAddOnProductTypeID but for the System type, which is
        /// created untaxed.
        /// </summary>
        public static int GetSystemProductTypeID(int pVenueID)
        {
            int wTypeID = -1;
            SqlDataReader wResults;
            SqlConnection wCN = SdlDB.newConnection();
            try
            {
                wCN.Open();
                SqlCommand wCMD = new SqlCommand("SELECT p.ProductTypeID FROM SdProductTypes AS p WHERE p.Type=" + SdlDB.setString("System", true) + " AND VenueID=" + pVenueID.ToString(), wCN);

                wResults = wCMD.ExecuteReader();

                if (wResults.Read())
                    wTypeID = SdlDB.SQLGetId(wResults, 0);

                wResults.Close();
                wCN.Close();
                if (wTypeID <= 0)
                {
                    SdlProductType wPType = new SdlProductType();
                    wPType.Type = "System";
                    wPType.Description = "System";
                    wPType.VenueID = pVenueID;
                    wPType.ChannelID = -1;
                    wPType.Taxed = false;
                    wPType.Levy1Applied = false;
                    wPType.Levy2Applied = false;
                    if (wPType.Save())
                        wTypeID = wPType.ProductTypeID;
                }
            }
            catch (Exception wDBError)
            {
                wCN.Close();
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product Type (Internet)'s details...", wDBError);
            }

            return wTypeID;
        }

        /// <summary>
        /// Returns the product's Code, not its Description, only when the product belongs to the
        /// venue; an empty string when no row matches.
        /// </summary>
        public static String GetAddOnProductName(int pProductID, int pVenueID)
        {
            String wCode = String.Empty;
            try
            {
                // Fund add on product with ID
                using (SqlConnection wCN = SdlDB.newConnection())
                {
                    wCN.Open();
                    using (SqlCommand wCMD = new SqlCommand("SELECT p.Code FROM SdProducts AS p (NOLOCK) WHERE p.ProductID=" + pProductID.ToString() + " AND VenueID=" + pVenueID.ToString(), wCN))
                    {
                        using (SqlDataReader wResults = wCMD.ExecuteReader())
                        {
                            if (wResults.Read())
                                wCode = SdlDB.SQLGetString(wResults, 0);
                        }
                    }
                }
            }
            catch (Exception wDBError)
            {
                SdlDB.WriteLog(wDBError, -1, SdlDB.LogType.System);
                throw new Exception("SdProducts : Error in Products table, could not load Product name...", wDBError);
            }

            return wCode;
        }

        /// <summary>
        /// Note the argument order: venue first, then product. False when no row matches, and on
        /// any database error, which is logged here and not rethrown.
        /// </summary>
        public static bool GetChargeOnArrival( int pVenueID , int pProductID )
        {
            bool wResult = false;
            try
            {
                using( SqlConnection wCN = SdlDB.newConnection( ) )
                {
                    wCN.Open( );
                    using( SqlCommand wCMD = new SqlCommand( 
                        "SELECT p.ChargeOnArrival FROM SdProducts AS p (NOLOCK) "+
                        "WHERE p.ProductID=" + pProductID.ToString( ) + " AND VenueID=" + pVenueID.ToString( ) , wCN ) )
                    {
                        using( SqlDataReader wResults = wCMD.ExecuteReader( ) )
                        {
                            if( wResults.Read( ) )
                                wResult = SdlDB.SQLGetBoolean( wResults , 0 );
                        }
                    }
                }
            }
            catch( Exception wDBError )
            {
                SdlDB.WriteLog( wDBError , pVenueID , SdlDB.LogType.System );
            }

            return wResult;
        }
    }
}
