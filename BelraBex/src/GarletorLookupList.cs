/*
 * Loads id and name pairs, with an active flag, from a database table into a list of
 * SdlLookupElement and binds that list to a WinForms ComboBox. The five-argument constructor
 * stores the table, column, where and order pieces and then calls load, which empties the list
 * through initialize and fills it from a data reader. insertTopValue then puts one entry first and
 * rebinds. The list property hands out the same list object that the combo box is bound to.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using BaseClasses;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using BelraBex;

namespace BelraBex
{
   public class SdlLookupList
   {
      private List<SdlLookupElement> mList;
      private string mTableName;
      private string mIDColumn;
      private string mNameColumn;
      /// <summary>
      /// mWhereClause and mOrderClause are pasted into the SELECT after the table name without any
      /// keyword added, so each must hold its own WHERE or ORDER BY text, or be empty.
      /// </summary>
      private string mOrderClause;
      private string mWhereClause;
      // End of Variables

      // Constructors
      public SdlLookupList() { }

      public SdlLookupList(string tableName, string idColumn, string nameColumn, string whereClause, string orderClause)
      {
         mTableName = tableName;
         mIDColumn = idColumn;
         mNameColumn = nameColumn;
         mOrderClause = orderClause;
         mWhereClause = whereClause;
         load();
      }

      /// <summary>
      /// listType is not used: every call replaces mList with a new empty list and returns true.
      /// The parameterless constructor leaves mList null until this method or the list setter runs.
      /// </summary>
      public bool initialize(System.Type listType)
      {
         mList = new List<SdlLookupElement>();
         return true;
      }

      /// <summary>
      /// Puts an extra entry first, such as a blank choice, then rebinds. Contains relies on
      /// GarletorLookupElement equality, so a second call may or may not add a duplicate depending
      /// on that type.
      /// </summary>
      public void insertTopValue(ComboBox cb, int ID, string name, bool IsActive)
      {

         SdlLookupElement le = new SdlLookupElement(ID, name, IsActive);

         // When the entry is already in the list, the method returns before dataBind, so the combo
         // box is not rebound.
         if (mList.Contains(le) == true)
            return;
         else
            mList.Insert(0, le);

         dataBind(cb);

      }

      private void dataBind(ComboBox cb)
      {
         // Clearing DataSource before setting it again makes the combo box read the list anew, so
         // an entry inserted into the same list object shows up.
         cb.DataSource = null;
         cb.DataSource = list;
         // "val" and "name" are looked up as property names on the bound elements, so they must
         // match SdlLookupElement's members.
         cb.ValueMember = "val";
         cb.DisplayMember = "name";
         cb.DataBindings.Clear();
      }


      public List<SdlLookupElement> list
      {
         get
         {
            return mList;
         }
         set
         {
            mList = value;
         }
      }

      protected virtual void load()
      {
         initialize(typeof(SdlLookupElement));

         string strSQL;
         // SlDependantTypes, SlTaskStatuses and SlCampaignStatuses get a two-column query. Every
         // other table, SdlTitles included, also selects IsActive as the third column, so the
         // first and last branches build the same text.
         if (mTableName == "SdlTitles")
            strSQL = "SELECT " + mIDColumn + "," + mNameColumn + ", IsActive FROM " + mTableName + " " + mWhereClause + " " + mOrderClause;
         else if (mTableName == "SlDependantTypes" || mTableName == "SlTaskStatuses" || mTableName == "SlCampaignStatuses")
            strSQL = "SELECT " + mIDColumn + "," + mNameColumn + " FROM " + mTableName + " " + mWhereClause + " " + mOrderClause;
         else
            strSQL = "SELECT " + mIDColumn + "," + mNameColumn + ", IsActive FROM " + mTableName + " " + mWhereClause + " " + mOrderClause;

         using (IDatabase oDB = DatabaseHandler.GetDatabaseHandler())
         {
            oDB.CreateCommand(strSQL);

            using (System.Data.IDataReader reader = oDB.ExecuteReader())
            {
               while (reader.Read() == true)
               {
                  // The branches here match the query shape: two-column tables get IsActive false,
                  // and the rest read column 2 as a boolean. Column 0 must be an int and column 1
                  // a non-null string.
                  if (mTableName == "SdlTitles")
                     mList.Add(new SdlLookupElement(reader.GetInt32(0), reader.GetString(1), reader.GetBoolean(2)));
                  else if (mTableName == "SlDependantTypes" || mTableName == "SlTaskStatuses" || mTableName == "SlCampaignStatuses")
                     mList.Add(new SdlLookupElement(reader.GetInt32(0), reader.GetString(1), false));
                  else
                     mList.Add(new SdlLookupElement(reader.GetInt32(0), reader.GetString(1), reader.GetBoolean(2)));
               }
            }
         }

      }

   }
}
