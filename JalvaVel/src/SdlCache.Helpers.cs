/*
 * Static helpers and cached lookup state shared by the application. They cover structs for list
 * display and per-terminal POS settings, machine-name checks, and a serializer-based deep copy.
 * They also cover column metadata lookups that map SQL Server type names to .NET types and UI
 * field lengths, product and storage-area rules, image resizing, host resolution and a
 * tax-inclusive price formula. TableColumns loads a table's columns from the database server on
 * first request and keeps them on the table object for later calls. IsGeneralExpense reads the
 * product list field directly, so that list must be loaded before it is called.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using SdImages;
using System.Management;
using System.Net.NetworkInformation;

namespace JalvaVel
{
	public partial class SdlCache
	{
		public static int DefaultScaleProductID = 1000;

		#region UI-Callers
		/// <summary>
		/// ToString returns mDesc, so list controls that display items through ToString show the
		/// description while mID travels with the item.
		/// </summary>
		public struct
		ComboStruct
		{
			public int mID;
			public string mDesc;
			
			public override string ToString()
			{
				return mDesc;
			}
		};
	
		/// <summary>
		/// ToString returns mName, so a list of these shows names while each item keeps its
		/// mUserID.
		/// </summary>
		public struct EmployeeInfo
		{
			public string mName;
			public int mUserID;

			public override string ToString()
			{
				return mName;
			}
		}
		

		#endregion
		#region Venue Info
		private static int mActiveVenueID = -1;
		private static int mActiveVenueForceDayEndDays = 0;
		private static int mActiveVenueInterfaceUserID = 1;
		private static BelraBex.Structs.POSRemoteRes mActiveVenuePOSRemoteRes = new BelraBex.Structs.POSRemoteRes();

		private static string mAccountTableName = null;
		private static string mContactTableName = null;

		private static List<BelraBex.SdlPaymentDevices> mPaymentDevices = null;

		private static List<BelraBex.SdlUser> mUsers = null;
		private static LordaliaWCF.SdlInterfaces mInterfaces = null;
		private static List<BelraBex.SdhRateName> mRateNames = null;
		private static List<BelraBex.Structs.AccountsStruct> mAccounts = null;

		private static List<BelraBex.SdlMarketCategory> mMarketCategories = null;
		private static List<BelraBex.SdlReservationTextThree> mReservationText3s = null;
		private static List<BelraBex.SdhProductType> mProductTypes = null;
		private static List<BelraBex.SdlReservationType> mResTypes = null;
		/// <summary>
		/// Read directly by IsGeneralExpense. It starts null and must be filled before that method
		/// runs.
		/// </summary>
		private static List<BelraBex.SdhProduct> mProducts = null;
		private static List<BelraBex.SdlReservationStatus> mReservationStatuses = null;
		private static List<BelraBex.SdlContactText1> mContacText1s = null;
		private static List<BelraBex.SdlContactText2> mContacText2s = null;
		private static List<BelraBex.SdlCountry> mCountries = null;
		private static List<BelraBex.SdlReferal> mReferals = null;
		private static List<BelraBex.SdlPaymentType> mPayments = null;
		private static List<BelraBex.SdlExpenseType> mExpenseTypes = null;
		private static List<BelraBex.Structs.LevyInfo> mLevies = null;
		private static bool mMayCalculateBalance = false;

		private static List<BelraBex.SdlReservationReason> mReservationReasons = null;
		private static List<BelraBex.SdlMealCategory> mMealCategory = null;

		private static List<BelraBex.SdhProductStatus> mProductStatuses = null;

		private static List<LordaliaWCF.SdhBudget> mBudgets = null;

		private static List<CurrencyCodes.CurrencyCode> mCurrencyCodes = null;

		private static List<BelraBex.Structs.TaxInfo> mTaxes = null;

		private static List<BelraBex.Structs.AppSecurityInfo> mAppSecurities = null;
		private static BelraBex.SdhInvoiceLayout mInvoiceLayout = null;

		private static int mActiveUserRow = 0;

		private static SdImages.SdlImages mImages = null;
		private static List<BelraBex.SubCategory> mSubCategories;
		private static List<BelraBex.StorageArea> mStorageAreas;
		private static List<BelraBex.PredefinedTable> mPredefinedTables;
		private static List<BelraBex.SellingOptions> mSellingOptions;

		private static List<string> mIssueReasons;

		private static List<BelraBex.ProductVolume> mProductVolumes;
		private static List<BelraBex.ProductWeight> mProductWeights;
		private static List<BelraBex.Structs.AutomateEntry> mAutomateCorrespondence;

		private static List<BelraBex.Table> mDatabaseTables = null;

		private static List<BelraBex.SdlPOSRateRules> mPosRateRules = null;
		private static List<BelraBex.SdlModifierRules> mModifierRules = null;
		#endregion
		#region Software Analysis and Execution
		/// <summary>
		/// True only when the upper-cased machine name is one of the listed names; a failure while
		/// reading the name is logged and gives false.
		/// </summary>
		public static bool IsLordaliaDevelopmentPC()
		{
			bool lRetVal = false;
			try
			{
				string lMachineName = Environment.MachineName.ToUpper();
				switch (lMachineName)
				{
					case "DEV01-PC":
					case "DEV01-LAPTOP":
					case "DEV02-PC":
					case "DEV02-LAPTOP":
					case "DEV03-PC":
					case "DEV03-LAPTOP":
					case "DEV04-PC":
					case "DEV05-PC":
					case "DEV06-PC":
					case "DEV07-PC":
						{
							lRetVal = true;
							break;
						}
					default:
						{
							lRetVal = false;
							break;
						}
				}
			}
			catch (Exception lException)
			{
				lRetVal = false;
				SdlDB.WriteLog(lException, SdlDB.LogType.System);
			}
			return lRetVal;
		}

		/// <summary>
		/// Same check as the method above, against a separate list of names.
		/// </summary>
		public static bool IsLordaliaTestingPC()
		{
			bool lRetVal = false;
			try
			{
				string lMachineName = Environment.MachineName.ToUpper();
				switch (lMachineName)
				{
					case "TEST01-PC":
					case "TEST01-LAPTOP":
					case "TEST02-PC":
						{
							lRetVal = true;
							break;
						}
					default:
						{
							lRetVal = false;
							break;
						}
				}
			}
			catch (Exception lException)
			{
				lRetVal = false;
				SdlDB.WriteLog(lException, SdlDB.LogType.System);
			}
			return lRetVal;
		}

		/// <summary>
		/// Copies the object by writing it to memory with DataContractSerializer and reading it
		/// back. T and everything it references must therefore be serializable by that serializer,
		/// and members the serializer skips come back at their default values.
		/// </summary>
		public static T DeepCopy<T>(T pObject)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				DataContractSerializer lSerializer = new DataContractSerializer(typeof(T));
				lSerializer.WriteObject(ms, pObject);

				// Rewinds the stream; without this, ReadObject would start at the end of the
				// written data.
				ms.Position = 0;

				return (T)lSerializer.ReadObject(ms);
			}
		}
		#endregion 
		#region Software Analysis and Execution


		/// <summary>
		/// Finds the table by a case-insensitive name match and returns null when DatabaseTables
		/// holds no such table. A null or empty column list is fetched from the database server and
		/// stored on the table, so later calls reuse it.
		/// </summary>
		public static List<BelraBex.Column> TableColumns(string pTableName)
		{
			foreach (BelraBex.Table lTable in DatabaseTables)
			{
				if (lTable.mName.ToUpper() == pTableName.ToUpper())
				{
					if (lTable.mColumns == null || lTable.mColumns.Count <= 0)
					{
						lTable.mColumns = SdlDB.DBServer.TableColumns(lTable.mName);
					}
					return lTable.mColumns;
				}
			}
			return null;
		}

		/// <summary>
		/// Gives a suggested input length for a column. String types get their declared length, or
		/// 8000 when that length is negative; decimal and int get 12; every other type gets 20; an
		/// unknown table or column gets 200. For example, a varchar(50) gives 50, while a smallint
		/// maps to Int16 rather than int and so gives 20.
		/// </summary>
		public static int UIColumnLength(string pTableName, string pColumnName)
		{
			List<BelraBex.Column> lTableColumns = TableColumns(pTableName);
			if (lTableColumns != null)
			{
				foreach (BelraBex.Column lColumn in lTableColumns)
				{
					if (lColumn.mName.ToUpper() == pColumnName.ToUpper())
					{
						if (GetCodeDataType(lColumn.mDataType) == typeof(string).ToString())
						{
							return lColumn.mLength < 0 ? 8000 : lColumn.mLength;
						}
						else if (GetCodeDataType(lColumn.mDataType) == typeof(decimal).ToString())
						{
							return 12;
						}
						else if (GetCodeDataType(lColumn.mDataType) == typeof(int).ToString())
						{
							return 12;
						}
						else
						{
							return 20;
						}
					}	
				}
			}
			return 200;
		}
		/// <summary>
		/// Maps a SQL Server type name to a .NET type's full name, such as "System.Int32" or
		/// "System.Byte[]". The match is case-sensitive, and any unlisted name falls back to
		/// "System.String".
		/// </summary>
		public static string GetCodeDataType(string pDataType)
		{
			string lRetVal = "";
			switch (pDataType)
			{
				case "int":
					lRetVal = typeof(int).ToString(); break;
				case "varchar":
					lRetVal = typeof(string).ToString(); break;
				case "nvarchar":
					lRetVal = typeof(string).ToString(); break;
				case "char":
					lRetVal = typeof(string).ToString(); break;
				case "smallint":
					lRetVal = typeof(Int16).ToString(); break;
				case "datetime":
					lRetVal = typeof(DateTime).ToString(); break;
				case "varbinary":
					lRetVal = typeof(byte[]).ToString(); break;
				case "money":
					lRetVal = typeof(decimal).ToString(); break;
				case "decimal":
					lRetVal = typeof(decimal).ToString(); break;
				case "bit":
					lRetVal = typeof(bool).ToString(); break;
				case "timestamp":
					lRetVal = typeof(byte[]).ToString(); break;
				case "binary":
					lRetVal = typeof(byte[]).ToString(); break;
				case "numeric":
					lRetVal = typeof(decimal).ToString(); break;
				case "smallmoney":
					lRetVal = typeof(decimal).ToString(); break;
				case "bigint":
					lRetVal = typeof(Int64).ToString(); break;
				case "float":
					lRetVal = typeof(double).ToString(); break;
				case "real":
					lRetVal = typeof(float).ToString(); break;
				case "text":
					lRetVal = typeof(string).ToString(); break;
				case "tinyint":
					lRetVal = typeof(byte).ToString(); break;
				case "smalldatetime":
					lRetVal = typeof(DateTime).ToString(); break;
				case "image":
					lRetVal = typeof(byte[]).ToString(); break;
				case "uniqueidentifier":
					lRetVal = typeof(Guid).ToString(); break;
				case "sql_variant":
					lRetVal = typeof(object).ToString(); break;
				case "ntext":
					lRetVal = typeof(string).ToString(); break;
				case "nchar":
					lRetVal = typeof(string).ToString(); break;
				case "sysname":
					lRetVal = typeof(string).ToString(); break;
				default:
					lRetVal = typeof(string).ToString(); break;
			}
			return lRetVal;
		}

		/// <summary>
		/// True when the product is not a stock item. A small product is judged by its master
		/// product instead: for a small product with MasterProductID 5, product 5's IsStockItem
		/// decides. Ids of zero or less, unknown ids, and small products whose master is not in the
		/// list all give false.
		/// </summary>
		public static bool IsGeneralExpense(int pProductID)
		{
			if (pProductID <= 0)
			{
				return false;
			}
			for (int i = 0; i < mProducts.Count; i++)
			{
				if (mProducts[i].ProductID == pProductID)
				{
					if (!mProducts[i].IsSmallProduct)
					{
						return !mProducts[i].IsStockItem;
					}
					for (int j = 0; j < mProducts.Count; j++)
					{
						if (mProducts[j].ProductID == mProducts[i].MasterProductID)
						{
							return !mProducts[j].IsStockItem;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// True for a null list or a list with no items.
		/// </summary>
		public static bool ListIsNullOrEmpty<T>(List<T> pList)
		{
			return (pList == null || !(pList.Count > 0));
		}
		public static bool GuidIsNullOrEmpty(Guid pGuid)
		{
			return pGuid == Guid.Empty;
		}
		/// <summary>
		/// Returns a new bitmap of exactly width by height with the whole source stretched into it;
		/// the aspect ratio is not preserved.
		/// </summary>
		public static Bitmap ResizeImage(Image image, int width, int height)
		{
			Rectangle destRect = new Rectangle(0, 0, width, height);
			using (Bitmap destImage = new Bitmap(width, height))
			{
				destImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

				using (Graphics graphics = Graphics.FromImage(destImage))
				{
					graphics.CompositingMode = CompositingMode.SourceCopy;
					graphics.CompositingQuality = CompositingQuality.HighQuality;
					graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
					graphics.SmoothingMode = SmoothingMode.HighQuality;
					graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

					using (ImageAttributes wrapMode = new ImageAttributes())
					{
						// Mirrored tiling makes the resampler read reflected pixels beyond the
						// edges instead of transparent ones, which avoids a faint border around
						// the result.
						wrapMode.SetWrapMode(WrapMode.TileFlipXY);
						graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
					}
				}

				// destImage is disposed when the using block ends, so a clone is returned for the
				// caller to own and dispose.
				return (Bitmap)destImage.Clone();
			}
		}

		/// <summary>
		/// Ids 1 to 999 are always refused, with no message. Any other id, including zero and
		/// negatives, may be deactivated only when the database reports no stock in that area;
		/// otherwise the user is told why and false is returned.
		/// </summary>
		public static bool MayDeactivateStorageArea(int pStorageAreaID)
		{
			if (pStorageAreaID < 1000 && pStorageAreaID > 0)
			{
				return false;
			}
			if (SdlDB.DBServer.StorageAreaHasStock(pStorageAreaID))
			{
				MessageBox.Show("The Storage Area still has stock in it.\nFirst transfer the stock to a different storage area or Issue the stock out.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Only checks that the URL parses to an absolute URI whose host name DNS can resolve; no
		/// connection to the host is opened. Parse and lookup errors are logged and give false.
		/// </summary>
		public static bool CanConnectToHost(string pUrl)
		{
			try
			{
				if (pUrl == null || pUrl.Length <= 0)
				{
					return false;
				}
				Uri lUri = new Uri(pUrl);
				if (lUri == null || lUri.Host == null || lUri.Host.Length <= 0)
				{
					return false;
				}
				IPHostEntry lHost = Dns.GetHostEntry(lUri.Host);
			}
			catch (Exception lException)
			{
				SdlDB.WriteLog(lException, SdlDB.LogType.System);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Adds pPerc percent to an exclusive amount: dividing by 1 - p/(100+p) is the same as
		/// multiplying by (100+p)/100. For 100 at 15, 1 - 15/115 leaves 100/115, and 100 divided by
		/// that gives 115, subject to decimal rounding.
		/// </summary>
		public static decimal CalcInclAmounts(decimal pAmountExcl, float pPerc)
		{
            return pAmountExcl / (1 - (decimal)pPerc / (100 + (decimal)pPerc));
		}
		/// <summary>
		/// Runs the goods-on-hand update only when LANREVO.SdlDB.IsLordaliaPC returns true and the
		/// machine name is one of the two names listed here.
		/// </summary>
		public static void UpdateDevStock()
        {
            if (LANREVO.SdlDB.IsLordaliaPC())
            {
                string mc = System.Environment.MachineName.ToUpper();
                if (mc == "DEV02-PC" || mc == "DEV02-LAPTOP")
                {
                    SdlDB.DBServer.UpdateGoodsOnHandForPosOrders();
                }
            }
        }

        //this struct contains all the POS related settings per terminal
        public struct POSTerminal
        {
            public int RateNameID;
            public int POSTerminalID;
            public string TerminalNo;
            public bool ShowCategoryProductsOnly;
            public bool ShowProductsPrice;
            public bool ShowProductsCode;
            public bool UseWordInvoice;
            public bool AddTextMessageOnProcess;
            public bool ForceCoversOnNewTable;
            public bool CashDrawerExist;
            public bool PermitDuplicateTables;
            public bool ShowSeparator;
            public bool DisableSales;
            public bool ShowStock;
            public string CombinedPrinter;
            public int Layout;
            public bool DescendingOrder;
            public bool UsePredefinedTables;
            public int ChequeRaplacementID;
            public bool ExcludeResSystem;
            public bool IgnorePrintWarnings;
            public bool TableQuickClose;
            public bool ShowGratuityInvoice;
            public bool ShowSignatureInvoice;
            public bool ShowGratuityProForma;
            public bool ShowSignatureProForma;
            public string FooterProForma;
            public string FooterInvoice;
            public bool EnablePlateControl;
            public bool PrintRaw;
            public bool PrintLocal;
            public bool OpenCashDrawerAllPayments;
            /// <summary>
            /// Payment device this terminal uses by default; PayBayInterface.GetPaymentDeviceType
            /// maps such an id to a model.
            /// </summary>
            public int DefaultPaymentDeviceID;
            public int PosTheme;
            public bool TakeoutsRequireContactDetails;
            public long ZapperSiteID;
            public string ScalePort;
            public int FiscalDeviceID;
            public string ESDPortName;
            public bool PrintLocalCashup;
            public bool PrintLocalOrders;
        }

        //this struct contains all the calculations for a single product
        public struct CalculationType
        {
            public decimal mPriceIncl;
            public decimal mPriceExcl;
            public decimal mGpPercentage;
            public decimal mGpAmount;
            public decimal mCostPrice;
        }

        #endregion
    }
}
