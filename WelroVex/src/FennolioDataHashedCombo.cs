/*
 * Keeps a combo's Items and a hashtable of integer ID to display text in step, so callers can
 * select an item by ID and read back the ID of the shown text. Entries come from a database query
 * or from a list of cached structs, and each one is added to both stores. Text-to-ID lookup scans
 * the hashtable and returns the first match, so a repeated display text resolves to whichever ID
 * is enumerated first, and unknown text gives -1. When mayEdit is false the style becomes
 * DropDownList, so no free text can be entered.
 */
using System.Windows.Forms;
using SW = SuhVingCardInterface.stripeWriter;
using JalvaVel;
using System;
using System.Data;
using System.Collections;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Diagnostics;
namespace WelroVex
{
    /// <summary>
    /// Combo box backed by a hashtable of IDs and display values.
    /// 
    /// Use this one for datagrid display only
    /// </summary>
    public class FennolioDataHashedCombo : ComboBox
    {
        private string mLuTable;
        private string mLuIDField;
        private string mLuDisplayField;

        /// <summary>
        /// Created at declaration so it already exists when any constructor calls initialize or
        /// adds entries.
        /// </summary>
        private Hashtable mHashtable = new Hashtable();

        public void initialize(string luTable, string luIDField, string luDisplayField, string luFilter, bool mayEdit)
        {
            Trace.WriteLine("Building Combo for Table " + luTable + " ID " + luIDField + " Disp " + luDisplayField);
            DataTable lltable;
            // Same query shape as the other lookups: the ID field, the display field, then the
            // table and a trailing SQL clause.
            lltable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT " + luIDField + "," + luDisplayField + " FROM " + luTable + " " + luFilter));
            Items.Clear();
            // Both stores are cleared together so a repeated initialize does not stack entries; a
            // duplicate ID throws from Add.
            mHashtable.Clear();
            foreach (DataRow i in lltable.Rows)
            {
                int id;
                string val;
                id = Convert.ToInt32(i[0]);
                val = SdlDB.SQLGetString(i[1]);

                mHashtable.Add(id, val);
                Items.Add(val);
            }
            // Only ever sets DropDownList and never switches back, so a true mayEdit leaves the
            // current style as it is.
            if (!mayEdit)
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        public FennolioDataHashedCombo()
        {
        }
        public FennolioDataHashedCombo(string luTable, string luIDField, string luDisplayField, string pSQLWhere)
        {
            mLuTable = luTable;
            mLuIDField = luIDField;
            mLuDisplayField = luDisplayField;
            // The four-argument constructor always allows editing.
            initialize(mLuTable, mLuIDField, mLuDisplayField, pSQLWhere, true);
        }
        public FennolioDataHashedCombo(string luTable, string luIDField, string luDisplayField, string pSQLWhere, bool mayEdit)
        {
            mLuTable = luTable;
            mLuIDField = luIDField;
            mLuDisplayField = luDisplayField;
            initialize(mLuTable, mLuIDField, mLuDisplayField, pSQLWhere, mayEdit);
        }
        /// <summary>
        /// Fills the combo from the list without a query and leaves the lookup fields unset.
        /// </summary>
        public FennolioDataHashedCombo(List<SdlCache.ComboStruct> pComboboxItems, bool mayEdit)
        {
            Items.Clear();
            mHashtable.Clear();
            
            foreach (SdlCache.ComboStruct i in pComboboxItems)
            {
                int id;
                string val;
                id = i.mID;
                val = i.mDesc;

                mHashtable.Add(id, val);
                Items.Add(val);
            }

            if (!mayEdit)
            {
                DropDownStyle = ComboBoxStyle.DropDownList;
            }
        }

        public string findVal(int key)
        {
            // An unknown key returns null and not an exception.
            return (string)mHashtable[key];
        }

        public void add(int key, string val)
        {
            // Add throws on a duplicate key before the item is added, which keeps Items and the
            // hashtable in step.
            mHashtable.Add(key, val);
            Items.Add(val);
        }

        /// <summary>
        /// Get the value of the combo.  Look up the value in the display member and return the ID
        /// </summary>
        /// <returns></returns>
        public int getVal()
        {
            // Uses the visible text, so typed text that matches no entry gives -1.
            return findKey(this.Text);
        }
        public int findKey(string val)
        {
            foreach (DictionaryEntry de in mHashtable)
            {
                if ((string)de.Value == val)
                {
                    return (int)de.Key;
                }
            }
            return -1;
        }

        public void setSelectedItem(int val)
        {
            // Turns an ID into its text and then into that text's position in Items, which works
            // only while every stored text is also an item.
            SelectedIndex = FindStringExact(findVal(val));
        }

        public object currentValue
        {
            get
            {
                // Returns a boxed int, which is -1 when the text has no matching ID.
                return getVal();
            }
            set
            {
                try
                {
                    // A null or DBNull value clears the selection; other numbers are converted to int.
                    if (value == null || value == DBNull.Value)
                    {
                        SelectedIndex = -1;
                        // Text is cleared as well, because an editable combo can keep typed text
                        // with no item selected.
                        Text = string.Empty;
                    }
                    else
                    {
                        // Convert.ToInt32 also accepts other numeric types and numeric strings;
                        // any failure is traced and leaves the selection unchanged.
                        setSelectedItem(Convert.ToInt32(value));
                    }
                }
                catch
                {
                    Trace.WriteLine("Exception ergert");
                }
            }
        }
    }
}
