/*
 * Maps one row of the SdProductTypes table to an object and back, with static helpers that delete
 * and list rows by channel or venue. Load resets the fields through initNew and then fills them
 * from one row. Save inserts when the ID is zero or below and takes the new ID from the OUTPUT
 * clause; otherwise it updates the row with that ID. LoadAll counts the matching rows first, sizes
 * an array to that count, then fills it from a second query that also reads the venue's levy
 * names, and ProductTypeExists searches that array. Load, Save, LoadAll and the delete methods
 * each open their own connection from SdlDB, log failures through SdlDB.WriteLog and rethrow them
 * wrapped in a new Exception.
 */
using System;
using System.Data;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
namespace LANREVO
{
	[Serializable]
	public class SdlProductType
	{
		/// <summary>
		/// -1 marks a type not yet stored; Save inserts a new row whenever this is zero or below.
		/// </summary>
		private int		mProductTypeID = -1;
		private int		mMaxQuantity = 1;
		private string	mType = "";
		private string	mDescription = "";
		private decimal	mPrice;
        private bool mLevy1Applied;
        private bool mLevy2Applied;
		private bool	mTaxed = true;
		private int		mChannelID	= -1;
		private int		mVenueID	= -1;
		/// <summary>
		/// Number of SdProducts rows pointing at this type, filled from a subquery by Load and
		/// LoadAll; Save never writes it back.
		/// </summary>
		private int		mProductsAllocated  = 0;
        /// <summary>
        /// The levy names are filled only by LoadAll from the venue row; Load and initNew leave
        /// them as they were.
        /// </summary>
        public string Levy1Name { get; set; }
        public string Levy2Name { get; set; }

        

		public int ProductsAllocated
		{
			get { return mProductsAllocated; }
			set { mProductsAllocated = value;}
		}
	
		public bool Levy1Applied
		{
			get { return mLevy1Applied; }
			set { mLevy1Applied = value; }
		}

        public bool Levy2Applied
        {
            get { return mLevy2Applied; }
            set { mLevy2Applied = value; }
        }

		public int MaxQuantity
		{
			get { return mMaxQuantity; }
			set { mMaxQuantity = value;}
		}
		public int ProductTypeID
		{
			get { return mProductTypeID; }
			set { mProductTypeID = value;}
		}
		public string Type
		{
			get { return mType; }
			set { mType = value;}
		}
		public string Description
		{
			get { return mDescription; }
			set { mDescription = value;}
		}
		public decimal Price
		{
			get { return mPrice; }
			set { mPrice = value;}
		}
		public bool	Taxed
		{
			get {return mTaxed;}
			set {mTaxed = value;}
		}
		public int ChannelID
		{
			get { return mChannelID; }
			set { mChannelID = value;}
		}
		public int VenueID
		{
			get { return mVenueID; }
			set { mVenueID = value;}
		}
	
		public SdlProductType()
		{
			initNew();
		}
		/// <summary>
		/// Resets every backing field, though not the levy names, to the defaults of an unsaved
		/// type. Load calls it first so that an empty or rejected lookup keeps no values from an
		/// earlier row.
		/// </summary>
		private void initNew()
		{
			mProductTypeID	= -1;
			mMaxQuantity = 1;
			mType = "";
			mDescription = "";
			mPrice = 0;
            mTaxed = true;
			mChannelID = -1;
			mVenueID  = -1;
            mLevy1Applied = false;
            mLevy2Applied = false;
            mProductsAllocated = 0;
		}

		public override string ToString()
		{
			return mType + " - " + mDescription;
		}
		public bool Load(int	pProductTypeID)
		{
			initNew();
			// An ID of zero or below returns false with the object already reset, and the database
			// is not queried.
			if (pProductTypeID <= 0)	return false;
			bool pbReturn = false;

			// The eleventh column is a correlated count of the products using this type, read into
			// mProductsAllocated.
			string lsSQL = "SELECT PT.ProductTypeID,PT.Type,PT.Description,PT.Price,PT.Taxed,PT.ChannelID,PT.VenueID,PT.MaxQuantity,PT.Levy1Applied,PT.Levy2Applied,(SELECT COUNT(*) FROM SdProducts AS P WHERE P.ProductTypeID = PT.ProductTypeID) "+
					"FROM SdProductTypes AS PT " +
					"WHERE PT.ProductTypeID=" + pProductTypeID.ToString() ;
			SqlConnection dbConn = SdlDB.newConnection();
			try
			{
				SqlCommand lCmd = new SqlCommand(lsSQL, dbConn);
				dbConn.Open();
				SqlDataReader lRead = lCmd.ExecuteReader();
				// Only the first row is read; when no row matches, the method returns false with
				// the initNew defaults in place.
				if (lRead.Read())
				{
					pbReturn		= true;					
					mProductTypeID	= SdlDB.SQLGetId(lRead,0);
					mType			= SdlDB.SQLGetString(lRead,1);
					mDescription	= SdlDB.SQLGetString(lRead,2);
					mPrice			= SdlDB.SQLGetDecimal(lRead,3);
					// A NULL Taxed column counts as taxed, the same as the default, while NULL
					// levy flags read as not applied.
					mTaxed			= (lRead.IsDBNull(4)) ? true : lRead.GetBoolean(4);
					mChannelID		= SdlDB.SQLGetId(lRead,5);
					mVenueID		= SdlDB.SQLGetId(lRead,6);
					// MaxQuantity is read with no NULL check, so a NULL in that column throws and
					// lands in the catch below.
					mMaxQuantity	= lRead.GetInt32(7);
					mLevy1Applied	= !lRead.IsDBNull(8) && lRead.GetBoolean(8);
					mLevy2Applied	= !lRead.IsDBNull(9) && lRead.GetBoolean(9);
					mProductsAllocated  = SdlDB.SQLGetId(lRead,10);
				}
				lRead.Close();
				dbConn.Close();
			}
			catch(Exception ex)
			{
				dbConn.Close();
				// mVenueID is whatever was read so far, so it is -1 if the failure came before the
				// row was read.
				SdlDB.WriteLog(ex,mVenueID,SdlDB.LogType.System);
				throw new Exception("SdProductTypes : Error in ProductTypes table, could not load ProductType ("+pProductTypeID.ToString()+")'s details...",ex);
			}
			return pbReturn;
		}


	    public bool Save()
		{
			string lsSQL;
			SqlCommand lCmd;
			SqlConnection dbConn = SdlDB.newConnection();
			bool pbIsNew = false;
			try
			{
				// An ID above zero updates whichever row has it, and Save returns true even when
				// no row matched.
				if (mProductTypeID <= 0) 
//create new
					{
					pbIsNew = true;
					lsSQL = "INSERT INTO SdProductTypes "+
						"(Type,Description,Price,Taxed,ChannelID,VenueID,MaxQuantity,Levy1Applied,Levy2Applied) "+
						"OUTPUT inserted.ProductTypeID " +
						"VALUES(@Type,@Description,@Price,@Taxed,@ChannelID,@VenueID,@MaxQuantity,@Levy1Applied,@Levy2Applied)";
					}
				else
					{//update
					lsSQL = "UPDATE SdProductTypes SET "+
						"Type=@Type,Description=@Description,Price=@Price,Taxed=@Taxed,ChannelID=@ChannelID,VenueID=@VenueID,MaxQuantity=@MaxQuantity,Levy1Applied=@Levy1Applied,Levy2Applied=@Levy2Applied "+
						"WHERE ProductTypeID=@ProductTypeID";
					}
				dbConn.Open();
				lCmd = new SqlCommand(lsSQL,dbConn);
//set up parameters with current values
				SqlParameter parm = lCmd.Parameters.Add("@Type" , SqlDbType.VarChar);parm.Value = SdlDB.setStringPar(mType,false);
				parm = lCmd.Parameters.Add("@Description" , SqlDbType.VarChar); parm.Value =SdlDB.setStringPar(mDescription,false);
				parm = lCmd.Parameters.Add("@Price" , SqlDbType.Decimal); parm.Value = mPrice;
				parm = lCmd.Parameters.Add("@Taxed" , SqlDbType.Bit); parm.Value = mTaxed;
				parm = lCmd.Parameters.Add("@ChannelID" , SqlDbType.Int); parm.Value = SdlDB.SQLSetIdParm(mChannelID);
				parm = lCmd.Parameters.Add("@VenueID" , SqlDbType.Int); parm.Value = SdlDB.SQLSetIdParm(mVenueID);
				parm = lCmd.Parameters.Add("@MaxQuantity" , SqlDbType.Int); parm.Value = SdlDB.SQLSetIdParm(mMaxQuantity);
				parm = lCmd.Parameters.Add("@Levy1Applied", SqlDbType.Bit); parm.Value = mLevy1Applied;
				parm = lCmd.Parameters.Add("@Levy2Applied", SqlDbType.Bit); parm.Value = mLevy2Applied;
				// @ProductTypeID is added for the insert as well, where the statement does not
				// reference it.
				parm = lCmd.Parameters.Add("@ProductTypeID" , SqlDbType.Int); parm.Value = SdlDB.SQLSetIdParm(mProductTypeID);
				if (pbIsNew) 
					{//these ones are special as we have to return the new inserted product type id
					// ExecuteScalar returns the one value from the OUTPUT clause, the
					// ProductTypeID the database generated. Storing it makes a later Save update
					// this row rather than insert another.
					mProductTypeID = (int)lCmd.ExecuteScalar();
					}
				else
					lCmd.ExecuteNonQuery();
				
				dbConn.Close();
			}
			catch (Exception ex)			
			{
				dbConn.Close();
				SdlDB.WriteLog(ex,mVenueID,SdlDB.LogType.System);
				// After a failed insert the message still shows the unsaved ID, normally -1.
				throw new Exception("Error saving SdProductTypes ID " + mProductTypeID.ToString(),ex);
			}
			return true;
		}
		/// <summary>
		/// Deletes one type only if it belongs to the given scope, and the channel wins when both
		/// scopes are positive. For example, (5, 3, 9) deletes ID 5 only where ChannelID is 3, and
		/// venue 9 is ignored. It returns false without a query when the ID, or both scopes, are
		/// zero or below, and true otherwise, even if nothing was deleted.
		/// </summary>
		public static bool Delete(int pProductTypeID, int pChannelID, int pVenueID)
		{
			string lsSQL;
			SqlConnection dbConn = SdlDB.newConnection();
			try
			{				
				if (pProductTypeID <= 0)			return false;
				if (pChannelID <= 0 && pVenueID <= 0)		return false;
				if (pChannelID > 0)
					{
					lsSQL = "DELETE FROM SdProductTypes WHERE ProductTypeID = " + pProductTypeID.ToString() + 
						" AND ChannelID = " + pChannelID.ToString();
					}
				else
					{
					lsSQL = "DELETE FROM SdProductTypes WHERE ProductTypeID = " + pProductTypeID.ToString() + 
						" AND VenueID = " + pVenueID.ToString();
					}
				dbConn.Open();
				SqlCommand lcmd = new SqlCommand(lsSQL, dbConn);
				lcmd.ExecuteNonQuery();
				dbConn.Close();
			}
			catch (Exception ex)
			{
				dbConn.Close();
				SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
				throw new Exception("Error deleting ProductType " + "\n", ex);
			}

			return true;
		}

		/// <summary>
		/// Uses the same precedence as Delete: a positive channel removes all of that channel's
		/// types, and the venue is used only when the channel is zero or below.
		/// </summary>
		public static bool DeleteAll(int pChannelID, int pVenueID)
		{
			string lsSQL;
			SqlConnection dbConn = SdlDB.newConnection();
			try
			{				
				if (pChannelID <= 0 && pVenueID <= 0)		return false;
				if (pChannelID > 0)
					{
					lsSQL = "DELETE FROM SdProductTypes WHERE ChannelID = " + pChannelID.ToString();
					}
				else
					{
					lsSQL = "DELETE FROM SdProductTypes WHERE VenueID = " + pVenueID.ToString();
					}
				dbConn.Open();
				SqlCommand lcmd = new SqlCommand(lsSQL, dbConn);
				lcmd.ExecuteNonQuery();
				dbConn.Close();
			}
			catch (Exception ex)
			{
				dbConn.Close();
				SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
				throw new Exception("Error deleting ProductTypes " + "\n", ex);
			}

			return true;
		}

        /// <summary>
        /// Removes every type of the venue, whatever channel the types carry.
        /// </summary>
        public static bool DeleteVenueAll(int pVenueID)
        {
            string lsSQL;
            SqlConnection dbConn = SdlDB.newConnection();
            try
            {
                if (pVenueID <= 0) return false;
                
                lsSQL = "DELETE FROM SdProductTypes WHERE VenueID = " + pVenueID.ToString();
                dbConn.Open();
                SqlCommand lcmd = new SqlCommand(lsSQL, dbConn);
                lcmd.ExecuteNonQuery();
                dbConn.Close();
            }
            catch (Exception ex)
            {
                dbConn.Close();
                SdlDB.WriteLog(ex, pVenueID, SdlDB.LogType.System);
                throw new Exception("Error deleting ProductTypes " + "\n", ex);
            }

            return true;
        }


		/// <summary>
		/// Passing -1 as the venue makes LoadAll filter by channel alone.
		/// </summary>
		public static SdlProductType[] LoadAll(int pChannelID)
		{
		return LoadAll(pChannelID,-1);
		}

		
		/// <summary>
		/// Here the venue takes precedence over the channel, the reverse of Delete and DeleteAll.
		/// The method returns null when both scopes are zero or below and also when the count is
		/// zero, so callers get null rather than an empty array.
		/// </summary>
		public static SdlProductType[] LoadAll(int pChannelID, int pVenueID)
		{
			int lrow = 0;
			int lcount = 0;
			SdlProductType[] larr = null;
			SqlConnection dbConn = SdlDB.newConnection();

			if (pChannelID <= 0 && pVenueID <= 0) 						return null;
			
			try
			{
				if (pVenueID > 0)
					{
					lcount = SdlDB.countRows("SdProductTypes", "WHERE VenueID=" + pVenueID.ToString(),dbConn);
					}
				else if (pChannelID > 0)
					{
					lcount = SdlDB.countRows("SdProductTypes", "WHERE ChannelID=" + pChannelID.ToString(),dbConn);
					}

				// The count and the main read are separate queries. If rows are added in between,
				// the lrow < lcount check cuts them off. If rows are removed, the array keeps null
				// entries at the end, which ProductTypeExists skips.
				if (lcount > 0)
				{
					larr = new SdlProductType[lcount];

					// The levy names come from the SdVenues row whose VenueId matches the type's,
					// so a type with no such venue gets NULL from both subqueries.
					string lsSQL = "SELECT PT.ProductTypeID,PT.Type,PT.Description,PT.Price,PT.Taxed,PT.ChannelID,PT.VenueID,PT.MaxQuantity,PT.Levy1Applied,PT.Levy2Applied,(SELECT COUNT(*) FROM SdProducts AS P WHERE P.ProductTypeID = PT.ProductTypeID)," +
						//Get venue Levy names
								"(SELECT V.Levy1Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId = PT.VenueId) AS Levy1Name," +
								"(SELECT V.Levy2Name FROM SdVenues V WITH (NOLOCK) WHERE V.VenueId = PT.VenueId) AS Levy2Name " +
						"FROM SdProductTypes AS PT WHERE";
					if (pVenueID > 0)
						{
						lsSQL = lsSQL + " PT.VenueID=" + pVenueID.ToString() ;
						}
					else if (pChannelID > 0)
						{
						lsSQL = lsSQL + " PT.ChannelID=" + pChannelID.ToString() ;
						}

						// Ordering by ID keeps the array order stable from one call to the next.
						lsSQL = lsSQL + " ORDER BY PT.ProductTypeID" ;
					dbConn.Open();
					SqlCommand lCmd = new SqlCommand(lsSQL, dbConn);
					SqlDataReader lRead = lCmd.ExecuteReader();
					lrow = 0;
					while (lRead.Read())
					{
						if (lrow < lcount) 					
						{
							larr[lrow] = new SdlProductType();
							larr[lrow].ProductTypeID     = SdlDB.SQLGetId(lRead,0);
							larr[lrow].Type              = SdlDB.SQLGetString(lRead,1);
							larr[lrow].Description       = SdlDB.SQLGetString(lRead,2);
							// A NULL price becomes 0 here, read directly instead of through
							// SdlDB.SQLGetDecimal as in Load.
							larr[lrow].Price             = (lRead.IsDBNull(3)) ? 0 : lRead.GetDecimal(3);
							larr[lrow].Taxed             = (lRead.IsDBNull(4)) ? true : lRead.GetBoolean(4);
							larr[lrow].ChannelID         = SdlDB.SQLGetId(lRead,5);
							larr[lrow].VenueID           = SdlDB.SQLGetId(lRead,6);
							larr[lrow].MaxQuantity       = lRead.GetInt32(7);
							larr[lrow].Levy1Applied      = !lRead.IsDBNull(8) && lRead.GetBoolean(8);
							larr[lrow].Levy2Applied      = !lRead.IsDBNull(9) && lRead.GetBoolean(9);
							larr[lrow].ProductsAllocated = SdlDB.SQLGetId(lRead, 10);
							larr[lrow].Levy1Name = SdlDB.SQLGetString(lRead, 11);
							larr[lrow].Levy2Name = SdlDB.SQLGetString(lRead, 12);
							lrow++;
						}
						else
							break;
					}
					lRead.Close();
					dbConn.Close();
				}
			}
			catch (Exception ex)
			{
				dbConn.Close();
				SdlDB.WriteLog(ex,pVenueID,SdlDB.LogType.System);
				throw new Exception("SdProducts : Error in Products table, could not load Products...",ex);
			}
			return larr;

		}

		/// <summary>
		/// Loads the scoped list and finds a type either by ID or by a case-insensitive Type name,
		/// comparing with ToLower on both sides. For example, an ID of -1 and a name of "adult"
		/// match a type stored as "ADULT" and output its ID. The out ID stays -1 when nothing
		/// matches or when LoadAll returns null.
		/// </summary>
		public static bool ProductTypeExists(int pChannelID, int pVenueID, string ProductTypeName, int pProductTypeID, out int pOutProductTypeID)
		{
            bool retVal = false;
			pOutProductTypeID = -1;			
			SdlProductType[] lProductType = LoadAll(pChannelID, pVenueID);
			if (lProductType == null) return retVal;
			foreach (SdlProductType prodType in lProductType)
			{
				if (prodType == null) continue;
				// Any ID of zero or above switches to matching by ID, and the name is then
				// ignored; only a negative ID searches by name.
				if (pProductTypeID > -1)
				{
					if (prodType.ProductTypeID == pProductTypeID)
					{
						pOutProductTypeID = prodType.ProductTypeID;                        
                        retVal = true;
						break;
					}

				}
				else if (prodType.Type.ToLower() == ProductTypeName.ToLower())
				{
					pOutProductTypeID = prodType.ProductTypeID;                    
                    retVal = true;
                    break;
				}
			}
			return retVal;
		}
		
	}
}
