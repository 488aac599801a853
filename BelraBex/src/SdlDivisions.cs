/*
 * Loads the divisions of one country from the provinces table, ordered by name, into a public
 * list. The loading constructor leaves the list empty without a query when the country reports no
 * divisions; otherwise it turns each row into an SdlDivision. The parameterless constructor gives
 * an empty list for callers that add items themselves.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;

namespace BelraBex
{
    public class SdlDivisions
    {
        #region attributes
        /// <summary>
        /// Public so SdlCountry can take the list right after construction.
        /// </summary>
        public List<SdlDivision> mDivisions;
        private SdlCountry mCountry;
        #endregion attributes

        #region Add to List
        public void Add(SdlDivision value)
        {
            mDivisions.Add(value);
        }
        #endregion Add to List

        public SdlCountry country
        {
            get
            {
                return mCountry;
            }
            set
            {
                mCountry = value;
            }
        }

        public SdlDivisions(SdlCountry cntry)
        {
            mDivisions = new List<SdlDivision>();
            mCountry = cntry;
            // Relies on HasDivisions, which SdlCountries.LoadAll sets from a province count; a
            // country made with the parameterless constructor has it false and loads nothing.
            if (!mCountry.HasDivisions)
            {
                return;
            }
            try
            {
                string SQLstr = "SELECT ProvinceID,Name,CountryID FROM "
                    + "SdlProvinces WHERE CountryID=" + mCountry.ID.ToString() + " ORDER BY Name";

                using (IDatabase mDatabase1 = DatabaseHandler.GetDatabaseHandler(""))
                {
                    mDatabase1.CreateCommand(SQLstr);
                    using (DbDataReader rdr = mDatabase1.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            SdlDivision p = new SdlDivision();
                            // The ids are read through SQLGetId, while the name is checked for
                            // null by hand and becomes an empty string.
                            p.ID = mDatabase1.SQLGetId(rdr, 0);
                            if (rdr.IsDBNull(1))
                            {
                                p.Name = "";
                            }
                            else
                            {
                                p.Name = rdr.GetString(1);
                            }
                            p.CountryID = mDatabase1.SQLGetId(rdr, 2);
                            mDivisions.Add(p);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The country name is put into the message so the failing country can be told
                // apart.
                throw new Exception("Error loading divisions for Country " + mCountry.Name, ex);
            }

        }

        public SdlDivisions()
        {
            mDivisions = new List<SdlDivision>();
        }

        public void RemoveDivisionAt(int pIndex)
        {
            mDivisions.RemoveAt(pIndex);
        }

        public void ClearDivisions()
        {
            mDivisions.Clear();
        }
    }
}
