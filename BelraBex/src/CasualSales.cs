/*
 * Supplies the pick-list for a casual sale. Depending on the sale type it returns active in-house
 * reservations with their guest, product and agent account; or active debtor accounts that are not
 * blocked for point of sale; or nothing for a free-typed sale. Each list comes from one query,
 * read row by row into CasualSaleOption values. In the account list the reservation, contact and
 * product fields are set to -1 or empty. Database errors are wrapped in a new exception whose
 * message names the list, then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DatabaseHandlers.DatabaseInterface;
using DatabaseHandlers;
using System.Data.Common;

namespace BelraBex
{
    public class CasualSales
    {
        #region Public

        #region Structs

        /// <summary>
        /// Class is used to store selectable list data for casual sales
        /// </summary>
        public struct CasualSaleOption
        {
            public int ReservationID;
            public int ContactID;
            /// <summary>
            /// Reservations only: first and last name joined by a space and trimmed.
            /// </summary>
            public string ContactName;
            public int ProductID;
            /// <summary>
            /// Reservations only: product name and product description joined with " - ".
            /// </summary>
            public string ProductName;
            /// <summary>
            /// For a reservation this holds its Agent_AccountID; for an account option, the
            /// account's own ID.
            /// </summary>
            public int AccountID;
            /// <summary>
            /// Accounts only. This and AccountName keep the struct default of null in reservation
            /// options.
            /// </summary>
            public string AccountNumber;
            public string AccountName;
            public int ReservationRateNameID;
        }

        /// <summary>
        /// Chooses which list GetCasualSalesOptions loads; CasualSale loads none.
        /// </summary>
        public enum CasualSalesType
        {
            InHouseGuests,
            Account,
            CasualSale
        };

        #endregion Structs

        /// <summary>
        /// Gets a list of casual sale options (ComboBox Items/list)
        /// </summary>
        /// <param name="pType">Type of casual sale</param>
        /// <returns>List of casual sale options</returns>
        public static List<CasualSaleOption> GetCasualSalesOptions(CasualSalesType pType)
        {
            List<CasualSaleOption> items = new List<CasualSaleOption>();

            // The switch has no default, so CasualSale and any value not listed return the empty
            // list created above. Exceptions from the loaders are not caught and pass to the
            // caller.
            switch (pType)
            {
                //In-house reservations
                case CasualSalesType.InHouseGuests:
                    items = getInHouseReservationItems();
                    break;

                //Accounts
                case CasualSalesType.Account:
                    items = getAccountItems();
                    break;
                //Freetype
                case CasualSalesType.CasualSale:
                    break;
            }

            return items;
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Loads a list of checked-in/outed reservations
        /// </summary>
        /// <returns>List of active reservations</returns>
        private static List<CasualSaleOption> getInHouseReservationItems()
        {
            List<CasualSaleOption> items = new List<CasualSaleOption>();
            StringBuilder sb = new StringBuilder();
            // The contacts table name is resolved through SdlCache. The same name qualifies
            // ContactID in the SELECT and in the join condition.
            string contactTable = SdlCache.GetSharedTableName("SdContacts");

            try
            {
                sb.Append("SELECT");
                sb.AppendLine(" ReservationID");
                // AppendLine writes a line break after its text, so the comma ends one line and
                // the qualified column starts the next. The column order here fixes the reader
                // indexes 0 to 6 used below.
                sb.AppendLine(",").Append(contactTable).Append(".ContactID");
                sb.AppendLine(",Firstname");
                sb.AppendLine(",Lastname");
                sb.AppendLine(",ProductID");
                sb.AppendLine(",Agent_AccountID");
                sb.AppendLine(",RateNameID");

                //Main tables
                sb.AppendLine(" FROM SdReservations");
                sb.AppendLine(" INNER JOIN ").Append(contactTable);
                sb.AppendLine(" ON SdReservations.ContactID=").Append(contactTable).Append(".ContactID");

                //Filter
                sb.AppendLine(" WHERE SdReservations.IsActive=").Append(DatabaseHandler.SQLBoolean(true));
                sb.AppendLine(" AND SdReservations.IsConfRoom=").Append(DatabaseHandler.SQLBoolean(false));

                //Checked-in/out reservations
                if (SdlCache.ActiveVenueFromDB.ActiveOutsInPOS)
                {
                    sb.AppendLine(" AND (SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString() + " OR SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.CheckedOut).ToString() + ")");
                }
                else
                {
                    sb.AppendLine(" AND SdReservations.ReservationStatusID=" + ((int)Enums.ReservationStatusConsts.InHouse).ToString());
                }
                
                //Order
                sb.AppendLine(" ORDER BY Lastname");
                
                using (IDatabase dba = DatabaseHandler.GetDatabaseHandler())
                {
                    dba.CreateCommand(sb.ToString(), null);
                    using (DbDataReader reader = dba.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            CasualSaleOption option = new CasualSaleOption();

                            option.ReservationID = dba.SQLGetId(reader, 0);
                            option.ContactID = dba.SQLGetId(reader, 1);
                            // An empty first name would leave a leading space, which Trim removes:
                            // "" + " " + "Smith" gives "Smith".
                            option.ContactName = dba.SQLGetString(reader, 2) + " " + dba.SQLGetString(reader, 3);
                            option.ContactName = option.ContactName.Trim();
                            option.ProductID = dba.SQLGetId(reader, 4);
                            // Two product lookups run for each row while the reader is still open.
                            option.ProductName = SdhProducts.GetProductName(dba.SQLGetId(reader, 4)) + " - " + SdhProducts.GetProductDescription(dba.SQLGetId(reader, 4));
                            option.AccountID = dba.SQLGetId(reader, 5);
                            option.ReservationRateNameID = dba.SQLGetId(reader, 6);

                            items.Add(option);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Keeps the original error as the inner exception.
                throw new Exception("Casual Sales : Could not load in house options", ex);
            }

            return items;
        }


        /// <summary>
        /// Loads a list of accounts
        /// </summary>
        /// <returns>List of accounts</returns>
        private static List<CasualSaleOption> getAccountItems()
        {
            List<CasualSaleOption> items = new List<CasualSaleOption>();
            StringBuilder sb = new StringBuilder();
            string accountTable = SdlCache.GetSharedTableName("SdAccounts");

            try
            {
                sb.Append("SELECT");
                sb.AppendLine(" AccountID");
                sb.AppendLine(",AccountNumber");
                sb.AppendLine(",Name");

                // AppendLine puts a line break after FROM, which keeps it apart from the appended
                // table name.
                sb.AppendLine(" FROM").Append(accountTable);
                // Lists only accounts that are not blocked for POS, are marked as debtors and are
                // active, ordered by name.
                sb.AppendLine(" WHERE BlockPos=").Append(DatabaseHandler.SQLBoolean(false));
                sb.AppendLine(" AND IsDebtor=").Append(DatabaseHandler.SQLBoolean(true));
                sb.AppendLine(" AND IsActive=").Append(DatabaseHandler.SQLBoolean(true));
                
                sb.AppendLine(" ORDER BY Name");

                using (IDatabase dba = DatabaseHandler.GetDatabaseHandler())
                {
                    dba.CreateCommand(sb.ToString(), null);
                    using (DbDataReader reader = dba.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            CasualSaleOption option = new CasualSaleOption();

                            // The value -1 marks the reservation, contact, product and rate fields
                            // as not applicable to an account option.
                            option.ReservationID = -1;
                            option.AccountID = dba.SQLGetId(reader, 0);
                            option.AccountNumber = dba.SQLGetString(reader, 1);
                            option.AccountName = dba.SQLGetString(reader, 2);
                            option.ContactID = -1;
                            option.ContactName = string.Empty;
                            option.ProductID = -1;
                            option.ProductName = string.Empty;
                            option.ReservationRateNameID = -1;

                            items.Add(option);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                throw new Exception("Casual Sales : Could not load account options", ex);
            }

            return items;
        }
        #endregion Private
    }
}
