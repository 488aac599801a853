/*
 * Reads table and column metadata from INFORMATION_SCHEMA, then uses it to size string values and
 * to merge or delete records across the whole database. LoadAll lists the table names in upper
 * case for GarletorCache.Tables. TableColumns reads a cached table's columns on first use through
 * Table.ReadColumns. SQLString and SQLStringParm trim values and cut them to the length that
 * DBColumnLength finds. The merge and delete methods walk each cached table and column, choose
 * columns by name pattern, and run one UPDATE or DELETE per match through changeID or deleteID,
 * each with its own database handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using SBase;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;
using static BelraBex.Enums;
using System.Text;

namespace BelraBex
{
   public class Column
   {
      public int mColumnID;
      public string mName;
      public string mDisplayName;
      public string mDataType;      
      public Enums.KeyType mKeyType;
      public int mLength;
      public bool mIsNullable;
      public bool mReadOnly;

      /// <summary>
      /// A new Column has ID -1 and is not read-only. ReadTable later sets the ID to the column's
      /// ordinal position.
      /// </summary>
      public Column() { mColumnID = -1; mReadOnly = false; }

      //------------------------------------------------------------------------------
      public string GetCodeDataType()
      {
         // Matches exact lower-case DATA_TYPE names and returns the full .NET type name: "int"
         // gives "System.Int32" and "bit" gives "System.Boolean". Any name not listed, including a
         // differently cased one or null, falls through to "System.String".
         if (mDataType == "int") return typeof(int).ToString();
         else if (mDataType == "varchar") return typeof(String).ToString();
         else if (mDataType == "nvarchar") return typeof(String).ToString();
         else if (mDataType == "char") return typeof(String).ToString();
         else if (mDataType == "smallint") return typeof(Int16).ToString();
         else if (mDataType == "datetime") return typeof(DateTime).ToString();
         else if (mDataType == "varbinary") return typeof(byte[]).ToString();
         else if (mDataType == "money") return typeof(decimal).ToString();
         else if (mDataType == "decimal") return typeof(decimal).ToString();
         else if (mDataType == "bit") return typeof(Boolean).ToString();
         else if (mDataType == "timestamp") return typeof(byte[]).ToString();
         else if (mDataType == "binary") return typeof(byte[]).ToString();
         else if (mDataType == "numeric") return typeof(decimal).ToString();
         else if (mDataType == "smallmoney") return typeof(decimal).ToString();
         else if (mDataType == "bigint") return typeof(long).ToString();
         else if (mDataType == "float") return typeof(double).ToString();
         else if (mDataType == "real") return typeof(float).ToString();
         else if (mDataType == "text") return typeof(String).ToString();
         else if (mDataType == "tinyint") return typeof(byte).ToString();
         else if (mDataType == "smalldatetime") return typeof(DateTime).ToString();
         else if (mDataType == "image") return typeof(byte[]).ToString();
         else if (mDataType == "uniqueidentifier") return typeof(Guid).ToString();
         else if (mDataType == "sql_variant") return typeof(Object).ToString();
         else if (mDataType == "ntext") return typeof(String).ToString();
         else if (mDataType == "nchar") return typeof(String).ToString();
         else if (mDataType == "sysname") return typeof(String).ToString();
         else return typeof(String).ToString();
      }


   }

   /// <summary>
   /// Each method forwards to mColumns. This class never creates that list, so a caller must assign
   /// it before calling anything here.
   /// </summary>
   public class Columns
   {
      public List<Column> mColumns;

      //------------------------------------------------------------------------------
      public void Add(Column pValue)
      {
         mColumns.Add(pValue);
      }

      //------------------------------------------------------------------------------
      public int IndexOf(Column pValue)
      {
         return mColumns.IndexOf(pValue);
      }

      //------------------------------------------------------------------------------
      public void Insert(int index, Column pValue)
      {
         mColumns.Insert(index, pValue);
      }

      //------------------------------------------------------------------------------
      public void Remove(Column pValue)
      {
         mColumns.Remove(pValue);
      }

      //------------------------------------------------------------------------------
      public void RemoveAt(int pIndex)
      {
         mColumns.RemoveAt(pIndex);
      }

      //------------------------------------------------------------------------------
      public bool Contains(Column pValue)
      {
         return mColumns.Contains(pValue);
      }

      //------------------------------------------------------------------------------
      public void Clear()
      {
         mColumns.Clear();
      }

      //------------------------------------------------------------------------------
      public List<Column>.Enumerator GetEnumerator()
      {
         // Handing out the List struct enumerator lets foreach loop over a Columns object
         // directly.
         return mColumns.GetEnumerator();
      }

   }

   public class Tables
   {
      //--------------------------------------------------
      public static List<Column> TableColumns(string pTableName)
      {
         // Cached table names are upper case, as LoadAll stores them, so the argument is
         // upper-cased before comparing. Returns null when the table is not in the cache.
         Table t = GarletorCache.Tables.Find(delegate(Table T) { return T.mName == pTableName.ToUpper(); });
         if (t != null)
         {
            // Columns are read once per table and then kept. A table whose column list is still
            // empty is queried again on each call.
            if (t.mColumns == null || t.mColumns.Count <= 0)
               t.ReadColumns(pTableName);

            return t.mColumns;
         }

         return null;
      }

      //--------------------------------------------------
      public static string SQLStringParm(string pTableName, string pColumnName, string pString, bool pMayNull)
      {
         return (setStringPar(pTableName, pColumnName, pString, pMayNull));
      }

      /// <summary>
      /// Returns a quoted SQL literal: trimmed, cut to the column length, with single quotes
      /// doubled. Left out, pMayNull is true: an empty value is NULL (a desk reservation's web number, which the
      /// online list and the reservation's loader read as NULL), as the other writers of these columns pass.
      /// </summary>
      public static string SQLString(string pTableName, string pColumnName, string pString, bool pMayNull = true)
      {
         return (setString(true, pTableName, pColumnName, pString, pMayNull));

      }

      //--------------------------------------------------
      private static string setString(bool addQuotes, string pTableName, string pColumnName, string pString, bool pMayNull)
      {
         if (pString == null || pString.Length <= 0)
         {
            if (pMayNull)
               return ("NULL");
            else
               return ("'?'");
         }

         string s = pString.Trim();

         int i = DBColumnLength(pTableName, pColumnName);
         // DBColumnLength gives 200 for a column it cannot find. A stored length of zero or less
         // leaves the text uncut.
         if (i > 0)
         {
            if (s.Length > i)
               s = s.Substring(0, i).Trim();                  
            else
               s = s.Trim();                  
         }

         s = s.Trim().Replace("'", "''");
         if (addQuotes)
            s = "'" + s + "'";

         return (s);
      }

      private static string setStringPar(string pTableName, string pColumnName, string pString, bool pMayNull)
      {
         if (pString == null || pString.Length <= 0)
         {
            if (pMayNull)
               return (DBNull.Value.ToString());
            else
               return ("");
         }

         // Trims and cuts exactly as setString does, but it adds no surrounding quotes.
         string s = pString.Trim();

         int i = DBColumnLength(pTableName, pColumnName);
         if (i > 0)
         {
            if (s.Length > i)
               s = s.Substring(0, i).Trim();                  
            else
               s = s.Trim();                  
         }

         // Single quotes are replaced with the typographic right quote rather than doubled. The
         // result is plain text, not a quoted SQL literal.
         return (s.Replace("'", "’"));
      }
      
      //--------------------------------------------------
      public static int DBColumnLength(string pTableName, string pColumnName)
      {
         // Column names are stored upper case by ReadTable, so the lookup upper-cases the argument
         // to match.
         Column column = TableColumns(pTableName).Find(delegate(Column C) { return C.mName == pColumnName.ToUpper(); });
         if (column != null)
            return column.mLength;
         else
            return 200;
      }

      /// <summary>
      /// Each positive product ID other than the main one is folded into the main product. Every
      /// PRODUCTID or *_PRODUCTID column, in every table whose name does not start with SV, is
      /// repointed from the old ID to the main ID. In SDLPRODUCTS only the *_PRODUCTID columns
      /// change, because its own PRODUCTID is the key of the row being removed. The method returns
      /// true whenever it finishes; a failed update or delete throws instead.
      /// </summary>
      public static bool MergeProducts(List<Structs.MergedProducts> pProducts, int pMainProductID, bool pIsAccomodation, int pActiveUserID)
      {        
         int oldID = -1;
         foreach (Structs.MergedProducts mp in pProducts)
         {
            oldID = mp.ProductID;
            if (oldID > 0)
            {
               if (oldID != pMainProductID)
               {
                  foreach (Table t in GarletorCache.Tables)
                  {
                     if (t.mName.Trim().ToUpper().Substring(0, 2) != "SV") //Not core table or util table
                     {
                        foreach (Column c in TableColumns(t.mName))
                        {
                           if (c.mName == "PRODUCTID" || c.mName.IndexOf("_PRODUCTID") >= 0)
                           {
                              if(t.mName != "SDLPRODUCTS")
                                 changeID(t.mName, c.mName, pMainProductID, oldID);
                              else if (c.mName.IndexOf("_PRODUCTID") >= 0)
                              {
                                 // An activity entry is written only when the SDLPRODUCTS
                                 // reference update changes at least one row.
                                 if(changeID(t.mName, c.mName, pMainProductID, oldID))
                                    SdlActivityLog.AddActivity("User merged two products: " + GarletorCache.Products.Find(delegate (SdhProduct PP) { return PP.ProductID == oldID; }).Name + " and " + GarletorCache.Products.Find(delegate (SdhProduct PP) { return PP.ProductID == oldID; }).Description, Enums.ActivityCategory.System, -1, pActiveUserID);
                              }
                                 
                           }
                        }
                     }
                  }
                  // The old product row is deleted only after every reference to it has been
                  // repointed.
                  deleteID("SDLPRODUCTS", "PRODUCTID", oldID);
               }
            }
         }

         return true;
      }

      /// <summary>
      /// Removes rows that refer to the contact in two passes. The first covers SX staging tables;
      /// the second covers every other table except SV tables and SDCONTACTS. Rows in SDCONTACTS
      /// are left for DeleteSDContact.
      /// </summary>
      public static void DeleteDatabaseContacts(int pContactID)
      {
         List<Table> tables = GarletorCache.Tables;
         foreach (Table t in tables)
         {
            if (t.mName.Trim().ToUpper().Substring(0, 2) == "SX") //SX - staging tables 
            {
               foreach (Column c in TableColumns(t.mName))
               {
                  if (c.mName == "CONTACTID" || c.mName.IndexOf("_CONTACTID") >= 0)
                     deleteID(t.mName, c.mName, pContactID);
               }
            }
         }

         foreach (Table t in tables)
         {            
            if (t.mName.Trim().ToUpper().Substring(0, 2) != "SX" && t.mName.Trim().ToUpper().Substring(0, 2) != "SV" && t.mName != "SDCONTACTS") //Not core table or util table
            {
               foreach (Column c in TableColumns(t.mName))
               {
                  if (c.mName == "CONTACTID" || c.mName.IndexOf("_CONTACTID") >= 0)
                     deleteID(t.mName, c.mName, pContactID);
               }
            }
         }
      }

      /// <summary>
      /// Also matches *_CONTACTID columns, so it deletes the contact's own row and any SDCONTACTS
      /// rows that point to this contact through such a column.
      /// </summary>
      public static void DeleteSDContact(int pContactID)
      {
         foreach (Table t in GarletorCache.Tables)
         {
            if (t.mName == "SDCONTACTS")
            {
               foreach (Column c in TableColumns(t.mName))
               {
                  if (c.mName == "CONTACTID" || c.mName.IndexOf("_CONTACTID") >= 0)
                     deleteID(t.mName, c.mName, pContactID);
               }
            }
         }
      }


      /// <summary>
      /// Folds each positive contact ID other than the main one into the main contact, then deletes
      /// the old SDCONTACTS row. The result reflects only the last delete. It is false when the
      /// list holds no ID other than the main one.
      /// </summary>
      public static bool UpdateContactIDsAfterMerge(List<Int32> pContactIDs, int pMainContactID)
      {
         int oldID = -1;
         bool x = false;
         var cont = pContactIDs.Count;

         foreach (Int32 id in pContactIDs)
         {
            oldID = (Int32)id;
            if (oldID > 0)
            {
               if (oldID != pMainContactID)
               {
                  string name = string.Empty;
                  if (cont == 2)
                  {
                     name = SdlContact.GetNameSurname(oldID);
                  }
                  foreach (Table t in GarletorCache.Tables)
                  {
                     if (t.mName.Trim().ToUpper().Substring(0, 2) != "SV") //Not core table or util table
                     {
                        foreach (Column c in TableColumns(t.mName))
                        {
                           if (c.mName == "CONTACTID" || c.mName.IndexOf("_CONTACTID") >= 0)
                           {
                              // In SDCONTACTS itself only *_CONTACTID columns are repointed, so
                              // the old row keeps its own CONTACTID for the delete that follows.
                              if(t.mName != "SDCONTACTS")
                                 changeID(t.mName, c.mName, pMainContactID, oldID);
                              else if (c.mName.IndexOf("_CONTACTID") >= 0)
                                 changeID(t.mName, c.mName, pMainContactID, oldID);
                           }
                        }
                     }
                  }
                  x = deleteID("SDCONTACTS", "CONTACTID", oldID);

               }
            }
         }


         return x;
      }

      //Merge Accounts
      public static bool UpdateAccountIDsAfterMerge(List<Int32> pAccountIDs, int pMainAccountID)
      {
         int oldID = -1;
         bool x = false;
         foreach (Int32 id in pAccountIDs)
         {
            oldID = (Int32)id;
            if (oldID > 0)
            {
               if (oldID != pMainAccountID)
               {
                  foreach (Table t in GarletorCache.Tables)
                  {
                     if (t.mName.Trim().ToUpper().Substring(0, 2) != "SV") //Not core table or util table
                     {
                        foreach (Column c in TableColumns(t.mName))
                        {
                           if (c.mName.ToUpper() == "ACCOUNTID" || c.mName.ToUpper().IndexOf("_ACCOUNTID") >= 0 || c.mName.ToUpper() == "SUPPLIERID" || c.mName.ToUpper().IndexOf("_SUPPLIERID") >= 0)
                           {
                              // Inside SDACCOUNTS only *_ACCOUNTID columns change, so its own
                              // ACCOUNTID and any SUPPLIERID columns there keep the old value.
                              if (t.mName.ToUpper() != "SDACCOUNTS")
                                    changeID(t.mName, c.mName, pMainAccountID, oldID);
                              else if (c.mName.ToUpper().IndexOf("_ACCOUNTID") >= 0)
                                 changeID(t.mName, c.mName, pMainAccountID, oldID);
                           }
                        }
                     }
                  }
                  // x reflects the account row delete; the mapping delete result is not used.
                  x = deleteID("SDACCOUNTS", "ACCOUNTID", oldID);
                  deleteID("SDLPASTELMAPPINGS", "ACCOUNTID", oldID);
               }
            }
         }

         return x;
      }


      /// <summary>
      /// For every reservation of product oldID, sets ETA and StartTime to start, ETD and EndTime
      /// to end, and Is24Hours to false. An empty time becomes NULL through SQLString. Returns true
      /// when at least one row changed.
      /// </summary>
      private static bool changeTimes(int oldID, string start, string end)
      {
         bool success = false;
         string SQL;
         int rows = 0;

         try
         {
            SQL = "UPDATE SdReservations SET ETA=" + SQLString("SdReservations", "ETA", start, true) + ",StartTime=" + SQLString("SdReservations", "StartTime", start, true) + 
                     ",ETD=" + SQLString("SdReservations", "ETD", end, true) + ",EndTime=" + SQLString("SdReservations", "EndTime", end, true) + ",Is24Hours=" + DatabaseHandler.SQLBoolean(false) + 
                  " WHERE ProductID=" + oldID.ToString();

            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {
               oDB.CreateCommand(SQL);
               oDB.SetCommandTimeout(0);
               rows = oDB.ExecuteNonQuery();               
            }

            success = rows > 0 ? true : false;
         }
         catch (Exception ex)
         {
            throw new Exception("Could not update times", ex);
         }

         return success;
      }

      /// <summary>
      /// Copies DateDepart into DateArrival for each reservation of the product. Returns true when
      /// at least one row changed.
      /// </summary>
      private static bool changeDates(int oldID)
      {
         bool success = false;
         string SQL;
         int rows = 0;

         try
         {
            SQL = "UPDATE SdReservations SET DateArrival=DateDepart WHERE ProductID=" + oldID.ToString();

            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {
               oDB.CreateCommand(SQL);
               oDB.SetCommandTimeout(0);
               rows = oDB.ExecuteNonQuery();
            }

            success = rows > 0 ? true : false;
         }
         catch (Exception ex)
         {
            throw new Exception("Could not update dates", ex);
         }

         return success;
      }

      private static bool changeID(string tableName, string columnName, int newID, int oldID)
      {
         bool success = false;
         string SQL;
         int rows = 0;

         try
         {
            // The new ID passes through Utils.SQLSetIdStr, while the old ID is written in as a
            // plain integer.
            SQL = "UPDATE " + tableName + " SET " + columnName + "=" + Utils.SQLSetIdStr(newID) + " WHERE " + columnName + "=" + oldID.ToString();

            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {
               oDB.CreateCommand(SQL);
               oDB.SetCommandTimeout(0);
               rows = oDB.ExecuteNonQuery();
            }

            // Success means at least one row matched, so a column holding no old IDs returns false
            // without any error.
            success = rows > 0 ? true : false;
         }
         catch (Exception ex)
         {
            // Any database error is rethrown wrapped, with the original exception kept as the
            // inner exception.
            throw new Exception("Could not change ID", ex);
         }

         return success;
      }

      private static bool deleteID(string tableName, string columnName, int delID)
      {
         bool success = false;
         string SQL;
         int rows = 0;

         try
         {
            // Removes every row whose column equals the ID. Returns true when at least one row
            // went.
            SQL = "DELETE FROM " + tableName + " WHERE " + columnName + "=" + delID.ToString();

            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {
               oDB.CreateCommand(SQL);
               oDB.SetCommandTimeout(0);
               rows = oDB.ExecuteNonQuery();
            }

            success = rows > 0 ? true : false;
         }
         catch (Exception ex)
         {
            throw new Exception("Could not delete ID", ex);
         }

         return success;
      }

      //-------------------------------------------------
      public static bool ColumnExist(string pTableName, string pColumnName)
      {
         // Compares against upper-case stored names, so the argument's case does not matter.
         foreach (Column column in TableColumns(pTableName))
         {
            if (column.mName == pColumnName.ToUpper())
               return true;
         }

         return false;
      }

      public static Table GetTable(string pTableName)
      {
         // Compares Name exactly, and cached names are upper case, so a lower- or mixed-case
         // argument finds nothing and null is returned.
         return GarletorCache.Tables.Where(T => T.Name == pTableName).FirstOrDefault();
      }

      /// <summary>
      /// Lists the names from INFORMATION_SCHEMA.TABLES for the current database in the dbo or
      /// public schema. It skips dtproperties and names matching the sym_ and dba_ patterns. Each
      /// name is upper-cased, and the created and modified dates are set to the local time now.
      /// Columns are left empty for TableColumns to read on demand.
      /// </summary>
      public static List<Table> LoadAll()
      {
         int i = 0;
         List<Table> oList = null;
         string Parameters;

         oList = new List<Table>();
         try
         {
            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {
               Parameters = "SELECT DTable.TABLE_NAME AS TableName FROM INFORMATION_SCHEMA.TABLES DTable WITH (NOLOCK) " +
                  "WHERE DTable.TABLE_CATALOG = " + Utils.SQLString(oDB.Database(), true) + " AND (DTable.TABLE_SCHEMA = 'dbo' OR DTable.TABLE_SCHEMA = 'public') AND DTable.TABLE_NAME NOT LIKE 'dtproperties' " +
                  "AND DTable.TABLE_NAME NOT LIKE 'sym_%' AND DTable.TABLE_NAME NOT LIKE 'dba_%' " +
                  "ORDER BY TableName";
               oDB.CreateCommand(Parameters);
               using (IDataReader Reader = oDB.ExecuteReader())
               {
                  i = 0;
                  while (Reader.Read())
                  {                     
                     Table sTable = new Table();
                     sTable.mCreatedDate = sTable.mModifiedDate = DateTime.Now;
                     sTable.mName = oDB.SQLGetString(Reader, 0).ToUpper();
                     oList.Add(sTable);
                     i++;
                  }
               }
            }
         }
         catch (Exception Ex)
         {
            // The error is logged first, then rethrown wrapped so the caller still sees the
            // failure.
            Utils.WriteLog(Ex, Utils.LogType.TablesDataSet);
            throw new Exception("Could not load tables", Ex);
         }

         return (oList);
      }
   }

   public class Table
   {
      public string mName;
      public DateTime mCreatedDate;
      public DateTime mModifiedDate;
      public List<Column> mColumns;

      public string Name { get { return mName;} set { mName = value;} }

      /// <summary>
      /// Starts with an empty column list, which TableColumns treats as not yet read.
      /// </summary>
      public Table() { mColumns = new List<Column>(); }

      //------------------------------------------------------------------------------
      public bool ReadColumns(string pTableName)
      {
         return (ReadTable(pTableName, true));
      }

      //------------------------------------------------------------------------------
      public bool ReadTable(string pTableName, bool pColumnsOnly)
      {
         mColumns = new List<Column>();
         
         try
         {
            string Parameters;
            
            using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
            {

               Parameters = "SELECT GETDATE(),GETDATE(),DTable.TABLE_NAME AS TableName,DTColumn.ordinal_position AS ColumnID,DTColumn.column_name AS ColumnName,DTColumn.DATA_TYPE AS DataType,CAST(DTColumn.character_maximum_length AS INT) AS MaxLength FROM INFORMATION_SCHEMA.TABLES DTable WITH (NOLOCK) " +
                  "INNER JOIN INFORMATION_SCHEMA.COLUMNS DTColumn WITH (NOLOCK) ON DTable.TABLE_NAME = DTColumn.TABLE_NAME WHERE DTable.table_name != 'dtproperties' AND DTable.TABLE_NAME = "
                  + Utils.SQLString(pTableName.ToLower(), false) + " ORDER BY ColumnID";

               Utils.WriteLog("ReadTable CreateCommand", Utils.LogType.TablesDataSet);
               oDB.CreateCommand(Parameters);
               oDB.SetCommandTimeout(0);
               Utils.WriteLog("ReadTable ExecuteReader START: " + DateTime.Now.ToString(), Utils.LogType.TablesDataSet);
               using (IDataReader Reader = oDB.ExecuteReader())
               {                 
                  bool First = true;
                  Column Column;

                  while (Reader.Read())
                  {
                     if (First && pColumnsOnly == false)
                     {
                        mCreatedDate = oDB.SQLGetDateTime(Reader, 0);
                        mModifiedDate = oDB.SQLGetDateTime(Reader, 1);
                        mName = Reader.GetString(2);
                     }

                     Column = new Column();
                     Column.mColumnID = oDB.SQLGetId(Reader, 3);
                     Column.mName = Reader.GetString(4).ToUpper();
                     Column.mDataType = Reader.GetString(5);
                     Column.mLength = oDB.SQLGetId(Reader, 6);
                     // The length is halved only when DATA_TYPE reads "string" in any case. Names
                     // such as nvarchar keep the length the server reports.
                     if (Column.mDataType.ToLower() == DbType.String.ToString().ToLower() || Column.mDataType.ToLower() == DbType.String.ToString().ToLower())
                        Column.mLength = Column.mLength / 2;
                     // Every column gets KeyType.Data and is marked nullable, whatever the schema
                     // says.
                     Column.mKeyType = KeyType.Data;
                     Column.mIsNullable = true;
                     mColumns.Add(Column);
                     First = false;
                  }
               }
            }

            Utils.WriteLog("ReadTable ExecuteReader END", Utils.LogType.TablesDataSet);
            return (true);
         }
         catch (Exception Ex)
         {
            Utils.WriteLog(Ex, Utils.LogType.TablesDataSet);
            // The timestamp is added to the message, and the original exception is kept as the
            // inner exception.
            throw new Exception("Could not load tables: " + DateTime.Now.ToString(), Ex);
         }         
      }
   }
}
