/*
 * Represents an extra product charged on a reservation and moves sets of them to and from the
 * SdExtraProducts table, keyed by Row_ReservationID. LoadAll counts the matching rows, sizes an
 * array to that count and fills it from a reader ordered by ProductID. SaveAll replaces a
 * reservation's whole set inside one transaction by deleting its rows and inserting the given
 * array. Both methods close their connection, log through SdlDB.WriteLog and throw a wrapping
 * exception on failure.
 */
namespace LANREVO
{
   #region Using Directives
   using System;
   using System.Data;
   using System.Data.SqlClient;
   #endregion

   [Serializable]
   public class SdlExtraProduct
   {
      #region Local Variables
      int mProductID = -1;
      int mQuantity = 1;
      int mCRSChargeNo = 1;
      DateTime mEffectiveDate = DateTime.Now;
      decimal mPrice;
      string mType = "";
      string mCode = "";
      string mDescription = "";
      #endregion


      #region Properties
      public string Type
      {
         get
         {
            return mType;
         }
         set
         {
            mType = value;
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
            mCode = value;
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
            mDescription = value;
         }
      }
      public int CRSChargeNo
      {
         get
         {
            return mCRSChargeNo;
         }
         set
         {
            mCRSChargeNo = value;
         }
      }
      public int ProductID
      {
         get
         {
            return mProductID;
         }
         set
         {
            mProductID = value;
         }
      }
      public int Quantity
      {
         get
         {
            return mQuantity;
         }
         set
         {
            mQuantity = value;
         }
      }
      public DateTime EffectiveDate
      {
         get
         {
            return mEffectiveDate;
         }
         set
         {
            mEffectiveDate = value;
         }
      }
      public decimal Price
      {
         get
         {
            return mPrice;
         }
         set
         {
            mPrice = value;
         }
      }
      #endregion


      #region Constructor
      public SdlExtraProduct()
      {
         initNew();
      }

      #endregion


      #region Code
      /// <summary>
      /// Resets to the same defaults as the field initialisers; the constructor calls it, so a new
      /// product has ProductID -1, Quantity 1, CRSChargeNo 1, price 0 and EffectiveDate set to its
      /// creation time.
      /// </summary>
      void initNew()
      {
         mProductID = -1;
         mQuantity = 1;
         mCRSChargeNo = 1;
         mEffectiveDate = DateTime.Now;
         mPrice = 0;
         mType = "";
         mCode = "";
         mDescription = "";
      }

      /// <summary>
      /// Returns null, not an empty array, when the reservation has no extra products, so callers
      /// must check for null before iterating.
      /// </summary>
      public static SdlExtraProduct[] LoadAll(int pRow_ReservationID)
      {
         SqlConnection Myconn = SdlDB.newConnection();
         int indx = 0, cntRows;
         SdlExtraProduct[] s = null;
         SqlDataReader MyReader;

         try
         {
            // The count is taken first to size the array; the connection is opened afterwards for
            // the reader.
            cntRows = SdlDB.countRows("SdExtraProducts", "WHERE Row_ReservationID=" + pRow_ReservationID.ToString(), Myconn);
            if (cntRows > 0)
            {
               s = new SdlExtraProduct[cntRows];
               string MyCmd = "SELECT ProductID,Quantity,EffectiveDate,Price,Type,Code,Description,CRSChargeNo FROM SdExtraProducts WHERE Row_ReservationID=@Row_ReservationID ORDER BY ProductID";
               Myconn.Open();
               SqlCommand MyCommand = new SqlCommand(MyCmd, Myconn);
               MyCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;
               MyReader = MyCommand.ExecuteReader();
               indx = 0;
               while (MyReader.Read())
               {
                  // Stops at the counted size if rows appeared between the count and the read,
                  // keeping the index inside the array; if rows disappeared instead, the trailing
                  // slots stay null.
                  if (indx >= cntRows)
                     break;
                  s[indx] = new SdlExtraProduct();
                  s[indx].ProductID = SdlDB.SQLGetId(MyReader, 0);
                  // Quantity and EffectiveDate are read with no NULL check, so a NULL in either
                  // column throws and is handled by the catch block.
                  s[indx].Quantity = MyReader.GetInt32(1);
                  s[indx].EffectiveDate = MyReader.GetDateTime(2);
                  // A NULL price reads as 0.
                  s[indx].Price = (MyReader.IsDBNull(3) ? 0 : MyReader.GetDecimal(3));
                  s[indx].Type = SdlDB.SQLGetString(MyReader, 4);
                  s[indx].Code = SdlDB.SQLGetString(MyReader, 5);
                  s[indx].Description = SdlDB.SQLGetString(MyReader, 6);
                  s[indx].CRSChargeNo = SdlDB.SQLGetId(MyReader, 7);
                  indx++;
               }
               MyReader.Close();
               Myconn.Close();
            }
         }
         catch (Exception err)
         {
            Myconn.Close();
            SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            throw new Exception("SdExtraProducts : Error in Products table, could not load Products...", err);
         }
         return s;
      }
      /// <summary>
      /// Replaces the reservation's extra products with pExtraProducts; passing null or an empty
      /// array leaves the reservation with none.
      /// </summary>
      public static void SaveAll(int pRow_ReservationID, SdlExtraProduct[] pExtraProducts)
      {
         SqlConnection Myconn = SdlDB.newConnection();
         SqlTransaction MyTrans = null;
         try
         {
            Myconn.Open();
            // The delete and all inserts share one transaction, so a failed insert rolls back the
            // delete as well and the previous set remains.
            MyTrans = Myconn.BeginTransaction();
            SqlCommand MyCommand = new SqlCommand("DELETE FROM SdExtraProducts WHERE Row_ReservationID=@Row_ReservationID", Myconn, MyTrans);
            MyCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = pRow_ReservationID;
            MyCommand.ExecuteNonQuery();
            if (pExtraProducts != null)
            {
               for (int i = 0; i < pExtraProducts.Length; i++)
               {
                  // A fresh command is built for each product and bound to the same transaction;
                  // private fields are read directly, which the class may do for any of its
                  // instances.
                  MyCommand = new SqlCommand("INSERT INTO SdExtraProducts (Row_ReservationID,ProductID,Quantity,EffectiveDate,Price,Type,Code,Description,CRSChargeNo) VALUES (@Row_ReservationID,@ProductID,@Quantity,@EffectiveDate,@Price,@Type,@Code,@Description,@CRSChargeNo)", Myconn, MyTrans);
                  MyCommand.Parameters.Add("@Row_ReservationID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pRow_ReservationID);
                  MyCommand.Parameters.Add("@ProductID", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pExtraProducts[i].mProductID);
                  MyCommand.Parameters.Add("@Quantity", SqlDbType.Int).Value = pExtraProducts[i].mQuantity;
                  MyCommand.Parameters.Add("@EffectiveDate", SqlDbType.DateTime).Value = pExtraProducts[i].mEffectiveDate;
                  MyCommand.Parameters.Add("@Price", SqlDbType.Decimal).Value = pExtraProducts[i].mPrice;
                  MyCommand.Parameters.Add("@Type", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mType, false);
                  MyCommand.Parameters.Add("@Code", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mCode, false);
                  MyCommand.Parameters.Add("@Description", SqlDbType.VarChar).Value = SdlDB.setStringPar(pExtraProducts[i].mDescription, false);
                  MyCommand.Parameters.Add("@CRSChargeNo", SqlDbType.Int).Value = SdlDB.SQLSetIdParm(pExtraProducts[i].mCRSChargeNo);
                  MyCommand.ExecuteNonQuery();
               }
            }
            MyTrans.Commit();
            Myconn.Close();

         }
         catch (Exception err)
         {
            // Connection becomes null once the transaction has been committed or rolled back, so
            // rollback is skipped when the failure happened after Commit, such as during Close.
            if (MyTrans != null && MyTrans.Connection != null)
               MyTrans.Rollback();
            Myconn.Close();
            SdlDB.WriteLog(err, -1, SdlDB.LogType.System);
            throw new Exception("Could not save products", err);
         }
      }
      #endregion
   }
}
