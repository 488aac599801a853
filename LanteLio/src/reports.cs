/*
 * Builds report rows for tickets, sales channels, invoices, income splits, client join and cancel
 * dates, and annual increases. Each report queries the database through OleDb and copies every
 * result row into a serializable struct, which is boxed into an untyped ArrayList for the caller.
 * Each public method gets its own connection from DBCommands, binds parameters in the order their
 * placeholders appear, reads columns by ordinal position, and closes the reader and then the
 * connection when it succeeds. On an exception it closes the connection, logs through
 * DBCommands.WriteLog and rethrows wrapped in a new Exception with a short message. The methods
 * share no state; TicketsReport is the only caller of EscapeSqlLiteral.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using Exception = System.Exception;

namespace LanteLio
{
    #region Reports
    /// <summary>
    /// Reports
    /// </summary>

    public class Reports
    {
        #region report struct
        /// <summary>
        /// TicketDetails - This is here to contain data for Ticket reports
        /// </summary>

        [Serializable]
        public struct TicketDetails
        {
            /// <summary>
            /// One row of TicketsReport. Fields are filled from result columns 0 to 14. The product
            /// list comes from column 10 and is read before description, comments, solution and
            /// time, which come from columns 11 to 14.
            /// </summary>
            public int TicketID;
            public string clientName;
            /// <summary>
            /// Each of these dates is DateTime.MinValue when its column is null, so a null date can
            /// be told apart from a real one.
            /// </summary>
            public DateTime dateCreated, dateAmended;
            public string status;
            public string priority;
            public string userDisplayName;
            public string clientContactFirstname, clientContactLastname, clientContactTel;
            public string description;
            public string comments;
            public string solution;
            /// <summary>
            /// Holds the TimeSpent column as text, exactly as the database returned it; it is not
            /// parsed into a number or duration.
            /// </summary>
            public string time;
            /// <summary>
            /// TicketsReport always assigns a list here. It is empty when the stored value is null
            /// or empty, so readers of a TicketsReport row need no null check.
            /// </summary>
            public List<string> handledproducts;
        }
        #endregion

        #region SRS Struct Class

        /// <summary>
        /// One row per sales channel returned by SRSReport. Counts and sums cover the calendar
        /// month that contains the requested date, and venues that are switched off are left out.
        /// </summary>
        [Serializable]
        public struct SRSDetails
        {
            public string channel;
            public string integrator;
            /// <summary>
            /// Read through SQLGetFloat, while the two commission amounts below are read as
            /// decimals.
            /// </summary>
            public float commissionPerc;
            public decimal commissionAmount;
            public decimal commissionFixedAmount;
            /// <summary>
            /// Read through SQLGetId, so it holds an integer currency code rather than a symbol.
            /// </summary>
            public int currency;
            public string postalAddress;
            public string postalProv;
            public string postalCode;
            public string postalCity;
            /// <summary>
            /// Holds the country name looked up from the stored country id. It stays an empty
            /// string when the id is not positive or the lookup returns null.
            /// </summary>
            public string postalCountry;
            public string adminFirstname;
            public string adminLastName;
            public string adminCell;
            public string adminTel;
            public string adminEmail;
            /// <summary>
            /// Reservations created in the month for this channel, counted by DateCreated whatever
            /// their active flag.
            /// </summary>
            public int resers;
            /// <summary>
            /// Same count as resers, restricted to reservations whose IsActive flag is true.
            /// </summary>
            public int activeResers;
            /// <summary>
            /// Counted by CancelAmendedDate rather than DateCreated, and only for inactive
            /// reservations that have a CancelUser set.
            /// </summary>
            public int cancelledResers;
            /// <summary>
            /// Sum of AccommodationTotal over active reservations created in the month.
            /// </summary>
            public decimal accomAmount;
        }
        #endregion

        #region Report classes
        /// <summary>
        /// One detail row from the ClientsByDate stored procedure, filled from columns 0 to 9 in
        /// field order.
        /// </summary>
        [Serializable]
        public struct ClientByDate {
            public string Name;
            public string Area;
            public int Rooms;
            public int Tickets;
            public decimal Amount;
            public string Status;
            public DateTime Joined;
            /// <summary>
            /// DateTime.MinValue when the procedure returns null for a client that has not
            /// cancelled.
            /// </summary>
            public DateTime Cancelled;
            public string Period;
            public string Reason;
        };

        /// <summary>
        /// One area row from the ClientsByDateSummary stored procedure, filled from columns 0 to 4.
        /// Difference is taken as returned and is not computed from Joined and Cancelled here.
        /// </summary>
        [Serializable]
        public struct ClientByDateSummary {
            public string Area;
            public int Joined;
            public int Cancelled;
            public int Difference;
            public decimal Value;
        };

        /// <summary>
        /// InvoiceReport compares its integer report type against these values cast to int. Any
        /// other value makes it return null.
        /// </summary>
        public enum InvoiceReportType
        {
            PMS =1,
            CRS =2,
            OW =3
        }

        /// <summary>
        /// One client row of InvoiceReport. The invoice-date, payment and agent fields come from
        /// the column set (PMS, CRS or OW) that matches the chosen report type.
        /// </summary>
        [Serializable]
        public struct InvoiceDetails
        {
            public int ClientID;
            public string ClientName;
            public DateTime DueDate;
            public int PaymentMethodID;
            /// <summary>
            /// Taken from the SupportAmount column for PMS reports and set to 0 for CRS and OW
            /// reports.
            /// </summary>
            public decimal AmountDue;
            public string AgentName;
            public decimal AgentAmountDue;
            /// <summary>
            /// Read with GetInt16, so the agent percentage column is read as a 16-bit integer.
            /// </summary>
            public Int16 AgentDuePerc;
            public string VenueStatus;
            /// <summary>
            /// Number of SMS rows for the client whose DateSend lies between the first and last day
            /// of the current calendar month.
            /// </summary>
            public int SmsCount;
            public decimal CompanyAmount;
            public bool ExportInvoice;
            /// <summary>
            /// For CRS and OW reports this is set to the time the row was read, not to a stored
            /// join date.
            /// </summary>
            public DateTime Joined;
            /// <summary>
            /// Frequency and companyGroup are filled only for PMS reports. In other reports they
            /// keep their initial null.
            /// </summary>
            public string Frequency;
            public string companyGroup;
        }

        /// <summary>
        /// Row type shared by AccountReport and ProductSalesReport. ProductSalesReport leaves
        /// Frequency, companyGroup and the three agent fields at their defaults.
        /// </summary>
        [Serializable]
        public struct AccountsDetails
        {
            public int ClientID;
            public string ClientName;
            public DateTime EffDate;
            public string ProductCode;
            public string VenueStatus;
            /// <summary>
            /// In AccountReport this receives the Description of the client's PMS payment method,
            /// not a billing frequency column.
            /// </summary>
            public string Frequency;
            public string companyGroup;
            public string Currency;
            /// <summary>
            /// The three agent fields receive the Agent1Perc, Agent2Perc and Agent3Perc subquery
            /// values, which SQL isnull turns into 0 when missing.
            /// </summary>
            public decimal Agent1Amount;
            public decimal Agent2Amount;
            public decimal Agent3Amount;
            public decimal Amount;
            
        }

        /// <summary>
        /// One row of the AgentsAnnualIncreases stored procedure, filled from columns 0 to 11 in
        /// field order.
        /// </summary>
        [Serializable]
        public struct AnnualIncreaseStruct {
            public string AreaName;
            public int ClientID;
            public string ClientName;
            public int Rooms;
            public string Products;
            public int Tickets;
            public DateTime DateJoined;
            public string Period;
            public decimal Amount;
            public string Remarks;
            public string Emails;
            public string FirstEmailContact;
        }
        #endregion

        #region TicketsReport(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, DateTime pDateAmended, bool pHasDateAmended, DateTime pDateCreatedStart, DateTime pDateCreatedEnd, bool pHasDateCreated, List<string> pHandledProducts)
        /// <summary>
        /// TicketsReport - Return all the details of the selected tickets
        /// </summary>

        public static ArrayList TicketsReport(int pClientID, int pActiveUserID, int pResponsibleUserID, int pCreatedUserID, int pTicketPriorityID, int pTicketStatusID, int pContactMethodID, DateTime pDateAmended, bool pHasDateAmended, DateTime pDateCreatedStart, DateTime pDateCreatedEnd, bool pHasDateCreated, List<string> pHandledProducts)
        {
            // Collects boxed TicketDetails values in the database order, which is by creation
            // date.
            ArrayList rReportDetails = new ArrayList();
            TicketDetails ticketDetails;
            // Created before the try block so the catch can close it; it is opened only after the
            // SQL text is complete.
            OleDbConnection conn = DBCommands.newConnection();
            string sql = "";
            string criteria = "";

            try
            {
                
                // Selects fifteen columns, and the reading loop depends on their order: 0 id, 1
                // client, 2 created, 3 amended, 4 status, 5 priority, 6 responsible user, 7 to 9
                // contact, 10 products, 11 to 14 text fields. Each TOP 1 subquery gives a single
                // value, or null when no row matches.
                sql = "SELECT Tickets.TicketID,"
                    + "(SELECT TOP 1 Name FROM Clients WHERE Clients.ClientID=Tickets.ClientID),"
                    + "Tickets.DateCreated,"
                    + "Tickets.DateAmended,"
                    + "(SELECT TOP 1 Name FROM TicketStatuses WHERE TicketStatuses.TicketStatusID=Tickets.TicketStatusID),"
                    + "(SELECT TOP 1 Name FROM TicketPriorities WHERE TicketPriorities.TicketPriorityID=Tickets.TicketPriorityID),"
                    + "(SELECT TOP 1 FirstName + ' ' + LastName FROM Users WHERE Users.UserID=Tickets.Responsible_UserID),"
                    + "(SELECT TOP 1 FirstName FROM Contacts WHERE Contacts.ContactID=Tickets.ContactID),"
                    + "(SELECT TOP 1 LastName FROM Contacts WHERE Contacts.ContactID=Tickets.ContactID),"
                    + "(SELECT TOP 1 Tel FROM Contacts WHERE Contacts.ContactID=Tickets.ContactID),"
                    + "Tickets.HandledProducts,"
                    + "Tickets.Description,"
                    + "Tickets.Remarks,"
                    + "Tickets.Solution,"
                    + "Tickets.TimeSpent "
                    + "FROM Tickets";

                // For non-administrators, Tickets is inner-joined to Clients. The join drops
                // tickets without a matching client and lets the area clause below refer to
                // Clients.SupportAreaID.
                if (User.getUserType(pActiveUserID) != (int)DBCommands.UserTypes.Administrator)
                {
                    criteria += " INNER JOIN Clients ON Tickets.ClientID=Clients.ClientID";
                }

                //some concrete criteria should already be supplied-stop it from breaking the sql
                criteria += " WHERE TicketID IS NOT NULL";

                // Each id filter applies only when the id is positive, so 0 or a negative value
                // means no restriction. The integers are put straight into the text.
                if (pClientID > 0)
                {
                    criteria += " AND Tickets.ClientID=" + pClientID;
                }
                if (pResponsibleUserID > 0)
                {
                    criteria += " AND Tickets.Responsible_UserID=" + pResponsibleUserID;
                }
                if (pCreatedUserID > 0)
                {
                    criteria += " AND CreatedUserID=" + pCreatedUserID;
                }
                if (pTicketPriorityID > 0)
                {
                    criteria += " AND TicketPriorityID=" + pTicketPriorityID;
                }
                if (pTicketStatusID > 0)
                {
                    criteria += " AND TicketStatusID=" + pTicketStatusID;
                }
                if (pContactMethodID > 0)
                {
                    criteria += " AND ContactMethodID=" + pContactMethodID;
                }

                //also, if this is a support user, he/she should only see stuff revolving around their area.
                if (!User.isAdministrator(pActiveUserID))
                {
                    // Example: areas 3 and 5 produce " AND (Clients.SupportAreaID=3 OR
                    // Clients.SupportAreaID=5)". A null or empty area list adds no area
                    // restriction at all.
                    ArrayList userAreas = Users.getUser(pActiveUserID).UserAreas;
                    if (userAreas != null && userAreas.Count > 0)
                    {
                        // Marks the first area so that it is written without a leading OR.
                        bool first = true;

                        criteria += " AND (";

                        foreach (User.UserAreasStruct userArea in userAreas)
                        {
                            if (first)
                            {
                                first = false;
                                criteria = criteria + "Clients.SupportAreaID=" + userArea.SupportAreaID;
                            }
                            else
                            {
                                criteria = criteria + " OR Clients.SupportAreaID=" + userArea.SupportAreaID;
                            }
                        }

                        criteria += ")";
                    }
                }

                // Builds the date clause in one of three forms. When both flags are set, a ticket
                // passes if it was amended on or after the amended date, or created inside the
                // created range. When neither flag is set, no date clause is added.
                if (pHasDateAmended & pHasDateCreated)
                {
                    criteria += " AND (DateAmended>=? OR (DateCreated>=? AND DateCreated<=?))";
                }
                else if (pHasDateAmended && !pHasDateCreated)
                {
                    criteria += " AND DateAmended>=?";
                }
                else if (pHasDateCreated && !pHasDateAmended)
                {
                    criteria += " AND DateCreated>=? AND DateCreated<=?";
                }

                // Product codes are stored comma-separated with a trailing comma. Each requested
                // code X adds two patterns, '%X,%' and '%,X,%', and all patterns are ORed inside
                // one parenthesis. Example: for ["A","B"], a stored "C,B," matches through
                // '%,B,%'.
                if (pHandledProducts != null && pHandledProducts.Count > 0)
                {
                    criteria = criteria
                        + " AND Tickets.HandledProducts IS NOT NULL AND (Tickets.HandledProducts LIKE '%" + EscapeSqlLiteral(pHandledProducts[0]) + ",%' OR Tickets.HandledProducts LIKE '%," + EscapeSqlLiteral(pHandledProducts[0]) + ",%'";
                    if (pHandledProducts.Count >= 0)
                    {
                        // Starts at index 1 because the first code was written before the loop
                        // without a leading OR.
                        for (int i = 1; i < pHandledProducts.Count; i++)
                        {
                            criteria = criteria + " OR Tickets.HandledProducts LIKE '%" + EscapeSqlLiteral(pHandledProducts[i]) + ",%' OR Tickets.HandledProducts LIKE '%," + EscapeSqlLiteral(pHandledProducts[i]) + ",%'";
                        }
                    }

                    criteria += ")";
                }

                // Ordering is appended last, after every WHERE term, so the statement stays valid.
                criteria += " ORDER BY Tickets.DateCreated";

                sql+=criteria;

                conn.Open();
                OleDbCommand comm = new OleDbCommand(sql, conn);

                //parameters must be added in order as they appear in our sql string-{we are not using names :( }
                if (pHasDateAmended)
                {
                    // Traced for both flags: parameter 1 is the amended date cut to midnight, and
                    // parameters 2 and 3 are the created start and end, passed with their time
                    // parts. The names are labels only; OleDb binds question marks by position.
                    comm.Parameters.Add("DateAmended", OleDbType.Date).Value = pDateAmended.Date;
                }
                if (pHasDateCreated)
                {
                    comm.Parameters.Add("DateCreated", OleDbType.Date).Value = pDateCreatedStart;
                    comm.Parameters.Add("DateCreated", OleDbType.Date).Value = pDateCreatedEnd;
                }

                OleDbDataReader rd = comm.ExecuteReader();

                while (rd.Read())
                {
                    ticketDetails = new TicketDetails();
                    ticketDetails.TicketID = DBCommands.SQLGetId(rd, 0);
                    ticketDetails.clientName = DBCommands.SQLGetString(rd, 1);
                    // Null dates become DateTime.MinValue instead of raising an exception from
                    // GetDateTime.
                    ticketDetails.dateCreated = rd.IsDBNull(2) ? System.DateTime.MinValue : rd.GetDateTime(2);
                    ticketDetails.dateAmended = rd.IsDBNull(3) ? System.DateTime.MinValue : rd.GetDateTime(3);
                    ticketDetails.status = DBCommands.SQLGetString(rd, 4);
                    ticketDetails.priority = DBCommands.SQLGetString(rd, 5);
                    ticketDetails.userDisplayName = DBCommands.SQLGetString(rd, 6);
                    ticketDetails.clientContactFirstname = DBCommands.SQLGetString(rd, 7);
                    ticketDetails.clientContactLastname = DBCommands.SQLGetString(rd, 8);
                    ticketDetails.clientContactTel = DBCommands.SQLGetString(rd, 9);
                    // Column 10 is read here, before the text columns 11 to 14, because it needs
                    // parsing into a list.
                    string tickethandledproducts = DBCommands.SQLGetString(rd, 10);

                    // Drops the last character and splits on commas. Example: "A,B," becomes
                    // "A,B", which gives ["A","B"].
                    if (!string.IsNullOrEmpty(tickethandledproducts))
                    {
                        //the string will, more than likley, have a trailing comma(,)-remove it.
                        tickethandledproducts = tickethandledproducts.Remove(tickethandledproducts.Length - 1);
                        ticketDetails.handledproducts = new List<string>(tickethandledproducts.Split(','));
                    }
                    else
                    {
                        // An empty list instead of null keeps handledproducts non-null for every
                        // row.
                        ticketDetails.handledproducts = new List<string>();
                    }

                    ticketDetails.description = DBCommands.SQLGetString(rd, 11);
                    ticketDetails.comments = DBCommands.SQLGetString(rd, 12);
                    ticketDetails.solution = DBCommands.SQLGetString(rd, 13);
                    ticketDetails.time = DBCommands.SQLGetString(rd, 14);

                    // Adding a struct to an ArrayList boxes a copy, so the list entry does not
                    // change when the local variable is reset on the next row.
                    rReportDetails.Add(ticketDetails);
                }

                // The reader is closed before its connection.
                rd.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                // Closes the connection first, then logs the error with the requested client id,
                // then wraps the original exception as the inner exception for the caller.
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not load Tickets", e);
            }

            return rReportDetails;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal; for example,
        /// O'Neil becomes O''Neil. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion


        #region SRSReport(DateTime pStart)

        /// <summary>
        /// Reports per sales channel for the calendar month that contains pStart. The results are
        /// ordered by channel name and include only channels linked to at least one venue that is
        /// not switched off.
        /// </summary>
        public static ArrayList SRSReport(DateTime pStart) {
            ArrayList rReportDetails = new ArrayList();
            SRSDetails srsDetails;
            OleDbConnection conn;
            string sql;
            OleDbDataReader rd;

            // Uses the CRS connection. Venue status is read from LordaliaWebHD.dbo.Clients through
            // a three-part name inside the same statement.
            conn = DBCommands.newCRSConnection();

            // Selects 21 columns in the order the reading loop expects. There are eight
            // question-mark placeholders, a start and end pair in each of the four reservation
            // subqueries. The final venue-channel count (column 20) takes no parameter.
            // SQLSetBoolean supplies the IsActive literals.
            sql = "SELECT "
                + " Name, "
                + " (SELECT Name FROM SdIntegrators WHERE IntegratorID=SdChannels.IntegratorID), "
                + " LordaliaCommPerc, "
                + " LordaliaCommAmount, "
                + " LordaliaCommMontlyAmount, "
                + " LordaliaCurrency, "
                + " PostalAddress, "
                + " PostalProv, "
                + " PostalCode, "
                + " PostalCity, "
                + " PostalCountryID, "
                + " AdminFirstname, "
                + " AdminLastname, "
                + " AdminCell, "
                + " AdminTell, "
                + " AdminEmail, "
                + " (SELECT COUNT(*) "
                + "  FROM SdReservations "
                + "  WHERE SdReservations.DateCreated>=? "
                + "  AND SdReservations.DateCreated<=? "
                + "  AND SdReservations.ChannelID=SdChannels.ChannelID "
                + "  AND SdReservations.VenueID IN (SELECT V.ClientID FROM LordaliaWebHD.dbo.Clients as V WHERE V.ClientID=SdReservations.VenueID AND V.VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff + ")), "
                + " (SELECT COUNT(*) "
                + "  FROM SdReservations "
                + "  WHERE SdReservations.DateCreated>=? "
                + "  AND SdReservations.DateCreated<=? "
                + "  AND SdReservations.ChannelID=SdChannels.ChannelID "
                + "  AND SdReservations.IsActive=" + DBCommands.SQLSetBoolean(true)
                + "  AND SdReservations.VenueID IN (SELECT V.ClientID FROM LordaliaWebHD.dbo.Clients as V WHERE V.ClientID=SdReservations.VenueID AND V.VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff + ")), "
                + " (SELECT COUNT(*) "
                + "  FROM SdReservations "
                + "  WHERE SdReservations.CancelAmendedDate>=? "
                + "  AND SdReservations.CancelAmendedDate<=? "
                + "  AND SdReservations.ChannelID=SdChannels.ChannelID "
                + "  AND SdReservations.CancelUser IS NOT NULL "
                + "  AND SdReservations.IsActive=" + DBCommands.SQLSetBoolean(false)
                + "  AND SdReservations.VenueID IN (SELECT V.ClientID FROM LordaliaWebHD.dbo.Clients as V WHERE V.ClientID=SdReservations.VenueID AND V.VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff + ")), "
                + " (SELECT SUM(AccommodationTotal) "
                + "  FROM SdReservations "
                + "  WHERE SdReservations.DateCreated>=? "
                + "  AND SdReservations.DateCreated<=? "
                + "  AND SdReservations.ChannelID=SdChannels.ChannelID "
                + "  AND SdReservations.IsActive=" + DBCommands.SQLSetBoolean(true)
                + "  AND SdReservations.VenueID IN (SELECT V.ClientID FROM LordaliaWebHD.dbo.Clients as V WHERE V.ClientID=SdReservations.VenueID AND V.VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff + ")), "
                + " (SELECT COUNT(*) "
                + "  FROM SdVenueChannels AS VC "
                + "  WHERE VC.ChannelID=SdChannels.ChannelID "
                + "  AND VC.VenueID IN (SELECT V.ClientID FROM LordaliaWebHD.dbo.Clients as V WHERE V.ClientID=VC.VenueID AND V.VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff + ")) "
                + "FROM SdChannels "
                + "ORDER BY Name";

            try
            {
                // Example: pStart of 15 March gives start 1 March 00:00:00 and end 31 March
                // 23:59:59. The parameters below receive the date parts of these values.
                DateTime start = new DateTime(pStart.Year, pStart.Month, 1);
                DateTime end = start.AddMonths(1).AddSeconds(-1);
                
                conn.Open();
                // Parameters are added as four start and end pairs, matching the placeholder order
                // of the subqueries: all created, active created, cancelled, then the
                // accommodation sum.
                OleDbCommand comm = new OleDbCommand(sql, conn);             
                //OCRESERVATIONS
                comm.Parameters.Add("DateStart", OleDbType.Date).Value = start.Date;
                comm.Parameters.Add("DateEnd", OleDbType.Date).Value = end.Date;                
                //OCTOTRESERVTIONS
                comm.Parameters.Add("DateStart", OleDbType.Date).Value = start.Date;
                comm.Parameters.Add("DateEnd", OleDbType.Date).Value = end.Date;                
                //CANCELLED
                comm.Parameters.Add("DateStart", OleDbType.Date).Value = start.Date;
                comm.Parameters.Add("DateEnd", OleDbType.Date).Value = end.Date;                
                //AMOUNT
                comm.Parameters.Add("DateStart", OleDbType.Date).Value = start.Date;
                comm.Parameters.Add("DateEnd", OleDbType.Date).Value = end.Date;

                rd = comm.ExecuteReader();

                while (rd.Read())
                {
                    srsDetails = new SRSDetails();
                    srsDetails.channel = DBCommands.SQLGetString(rd, 0);
                    srsDetails.integrator = DBCommands.SQLGetString(rd, 1);
                    srsDetails.commissionPerc = DBCommands.SQLGetFloat(rd, 2);
                    srsDetails.commissionAmount = DBCommands.SQLGetDecimal(rd, 3);
                    srsDetails.commissionFixedAmount = DBCommands.SQLGetDecimal(rd, 4);
                    // The currency column is read as an integer id through SQLGetId.
                    srsDetails.currency = DBCommands.SQLGetId(rd, 5);
                    srsDetails.postalAddress = DBCommands.SQLGetString(rd, 6);
                    srsDetails.postalProv = DBCommands.SQLGetString(rd, 7);
                    srsDetails.postalCode = DBCommands.SQLGetString(rd, 8);
                    srsDetails.postalCity = DBCommands.SQLGetString(rd, 9);
                    // Starts as an empty string so the field is never null, even when no country
                    // is found.
                    srsDetails.postalCountry = "";
                    int countryid = DBCommands.SQLGetId(rd, 10);

                    // The country is looked up only for positive ids, and a null lookup result
                    // leaves the empty string in place.
                    if (countryid > 0)
                    {
                        SdlCountry country = SdlCountries.CountryGet(countryid);
                        if (country != null)
                        {
                            srsDetails.postalCountry = country.Name;
                        }
                    }

                    srsDetails.adminFirstname = DBCommands.SQLGetString(rd, 11);
                    srsDetails.adminLastName = DBCommands.SQLGetString(rd, 12);
                    srsDetails.adminCell = DBCommands.SQLGetString(rd, 13);
                    srsDetails.adminTel = DBCommands.SQLGetString(rd, 14);
                    srsDetails.adminEmail = DBCommands.SQLGetString(rd, 15);
                    // The three reservation counts come from COUNT(*) subqueries and are read
                    // through SQLGetId.
                    srsDetails.resers = DBCommands.SQLGetId(rd, 16);
                    srsDetails.activeResers = DBCommands.SQLGetId(rd, 17);
                    srsDetails.cancelledResers = DBCommands.SQLGetId(rd, 18);
                    srsDetails.accomAmount = DBCommands.SQLGetDecimal(rd, 19);
                    // Column 20 counts venue links to this channel for venues not switched off. A
                    // channel with a count of 0 or null is read but left out of the result.
                    if ((rd.IsDBNull(20) ? 0 : rd.GetInt32(20)) > 0)
                    {
                        rReportDetails.Add(srsDetails);
                    }
                }

                rd.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                // Logs with -1 because this report is not tied to a single client.
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load SRS details", e);
            }

            return rReportDetails;
        }
        #endregion


        #region InvoiceReport(int pReportType, int pClientID, string filter)
        /// <summary>
        /// InvoiceReport - Depending on the report type, will generate a list of clients and the amounts that they are due
        /// </summary>

        public static ArrayList InvoiceReport(int pReportType, int pClientID, string filter)
        {
            // A negative report type returns null before any SQL is built or any connection is
            // created. Callers must handle a null result.
            if (pReportType < 0)
            {
                return null;
            }

            ArrayList rReportDetails = new ArrayList();
            ArrayList clientGroups = new ArrayList();

            // A single struct is reused for every row. Each Add boxes a copy, and every field read
            // below is reassigned on each row, except Frequency and companyGroup in non-PMS
            // reports, which stay null.
            InvoiceDetails invoiceDetails = new InvoiceDetails();

            // The first four columns (id, name, status name, SMS count) are shared by all report
            // types. The SMS subquery holds the first two placeholders, which come before any
            // placeholder in the WHERE clause.
            string sql = "SELECT "
                    + "ClientID,"
                    + "Name,"
                    + "(SELECT Name FROM VenueStatuses V WHERE V.VenueStatusID=Clients.VenueStatusID),"
                    + "(SELECT COUNT(*) FROM SMSs S WHERE S.SMSID IN(SELECT subS.SMSID FROM SMSs subS WHERE subS.DateSend>=? AND subS.DateSend<=? AND subS.ClientID = Clients.ClientID))";

            // PMS adds eleven columns (ordinals 4 to 14). CRS and OW each add five columns
            // (ordinals 4 to 8). Any other type returns null.
            if (pReportType == (int)InvoiceReportType.PMS)
            {
                sql = sql + ",PMSNextInvoiceDate"
                + ",PMSPaymentMethodID"
                + ",PMSAgentID"
                + ",PMSAgentPerc"
                + ",PMSAgentAmount"
                + ",SupportAmount"
                + ",PMSCompanyAmount"
                + ",ExportInvoice"
                + ",Joined"
                + ",Frequency"
                + ",companygroup";
            }
            else if (pReportType == (int)InvoiceReportType.CRS)
            {
                sql = sql + ",CRSNextInvoiceDate"
                + ",CRSPaymentMethodID"
                + ",CRSAgentID"
                + ",CRSAgentPerc"
                + ",CRSAgentAmount";
            }
            else if (pReportType == (int)InvoiceReportType.OW)
            {
                sql = sql + ",OWNextInvoiceDate"
                + ",OWPaymentMethodID"
                + ",OWAgentID"
                + ",OWAgentPerc"
                + ",OWAgentAmount";
            }
            else return null;

            // Switched-off clients are always excluded.
            sql = sql + " FROM Clients WHERE VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff;

            //if a client ID was supplied, this is just a population refresh
            if (pClientID > 0)
            {
                // The client id placeholder is the third one in the statement, after the two SMS
                // dates.
                sql = sql + " AND ClientID=?";
            }

            // The filter is appended as given, after the client clause. It must start with its own
            // space and connective, and it must contain no placeholders, because only the listed
            // parameters are bound.
            sql += filter;
            
            // Created only after the early null returns, so those paths never open a connection.
            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                conn.Open();
                
                OleDbCommand comm = new OleDbCommand(sql, conn);

                // The month bounds come from the current clock, not from a parameter. In a 30-day
                // month they are day 1 and day 30, both at 00:00.
                DateTime startOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                DateTime endOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));

                // The order start, end, then client id matches the placeholder order in the SQL.
                comm.Parameters.Add("start", OleDbType.Date).Value = startOfMonth;
                comm.Parameters.Add("end", OleDbType.Date).Value = endOfMonth;

                if (pClientID > 0)
                {
                    comm.Parameters.Add("ClientID", OleDbType.Integer).Value = pClientID;
                }

                OleDbDataReader rd = comm.ExecuteReader();

                while (rd.Read())
                {
                    invoiceDetails.ClientID = DBCommands.SQLGetId(rd, 0);
                    invoiceDetails.ClientName = DBCommands.SQLGetString(rd, 1);
                    invoiceDetails.VenueStatus = DBCommands.SQLGetString(rd, 2);
                    // COUNT(*) is read with GetInt32, and null is treated as 0.
                    invoiceDetails.SmsCount = rd.IsDBNull(3) ? 0 : rd.GetInt32(3);
                    // Ordinals 4 to 8 hold the next invoice date, payment method, agent id, agent
                    // percentage and agent amount for whichever report type was chosen.
                    invoiceDetails.DueDate = DBCommands.SQLGetDateTime(rd, 4);
                    invoiceDetails.PaymentMethodID = DBCommands.SQLGetId(rd, 5);
                    int agentID = DBCommands.SQLGetId(rd, 6);
                    invoiceDetails.AgentName = "";
                    // Scans the loaded users in order for the first non-null user whose id matches
                    // the agent id. The name stays an empty string when nothing matches.
                    foreach (User u in Users.mUsers)
                    {
                        if (u != null && u.UserID == agentID)
                        {
                            invoiceDetails.AgentName = u.getDisplayName();
                            break;
                        }
                    }

                    invoiceDetails.AgentDuePerc = rd.IsDBNull(7) ? Convert.ToInt16(0) : rd.GetInt16(7);
                    invoiceDetails.AgentAmountDue = DBCommands.SQLGetDecimal(rd, 8);

                    // Only PMS selects ordinals 9 to 14: SupportAmount becomes AmountDue, then
                    // come PMSCompanyAmount, ExportInvoice, Joined, Frequency and companygroup.
                    if (pReportType == (int)InvoiceReportType.PMS)
                    {
                        invoiceDetails.AmountDue = DBCommands.SQLGetDecimal(rd, 9);
                        invoiceDetails.CompanyAmount = DBCommands.SQLGetDecimal(rd, 10);
                        invoiceDetails.ExportInvoice = DBCommands.SQLGetBoolean(rd, 11);
                        invoiceDetails.Joined = DBCommands.SQLGetDateTime(rd, 12);
                        invoiceDetails.Frequency = DBCommands.SQLGetString(rd, 13);
                        invoiceDetails.companyGroup = DBCommands.SQLGetString(rd, 14);
                    }
                    else 
                    {
                        // CRS and OW do not select these columns, so fixed values are stored: zero
                        // amounts, false, and the current time.
                        invoiceDetails.AmountDue = 0;
                        invoiceDetails.CompanyAmount = 0;
                        invoiceDetails.ExportInvoice = false;
                        invoiceDetails.Joined = System.DateTime.Now;                        
                    }

                    rReportDetails.Add(invoiceDetails);
                }

                rd.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, pClientID);
                throw new Exception("Could not load invoice details", e);
            }

            return rReportDetails;
        }
        #endregion


        #region AccountReport(int pAreaID, DateTime EffectiveDate, string filter)
        /// <summary>
        /// AccountReport - Return the income splits of the clients in an area up to the effective date
        /// </summary>

        public static ArrayList AccountReport(int pAreaID, DateTime EffectiveDate, string filter)
        {
            ArrayList rReportDetails = new ArrayList();
            ArrayList clientGroups = new ArrayList();

            // Reused for every row. All twelve fields are reassigned on each row, so no value
            // carries over from the previous row.
            AccountsDetails AccountsDetails = new AccountsDetails();
            
            // Selects twelve columns read by ordinal position. The status and payment-method
            // subqueries refer to the joined Clients row, and the three agent subqueries return
            // percentages, with isnull giving 0.
            string sql = "SELECT IncomeSplits.ClientID ,(SELECT Name FROM Clients WHERE Clients.ClientID = IncomeSplits.ClientID) ,IncomeSplits.EffectiveDate ,IncomeSplits.ProductCode ,(SELECT Name FROM VenueStatuses V WHERE V.VenueStatusID=Clients.VenueStatusID) ,(SELECT Description FROM PaymentMethods WHERE Clients.PMSPaymentMethodID = PaymentMethods.PaymentMethodID) ,Clients.CompanyGroup ,Clients.CurrencySymbol ,(select isnull(I.Agent1Perc,0) from IncomeSplits I where I.ProductCode=IncomeSplits.ProductCode and I.ClientID=IncomeSplits.ClientID) ,(select isnull(I.Agent2Perc,0) from IncomeSplits I where I.ProductCode=IncomeSplits.ProductCode and I.ClientID=IncomeSplits.ClientID) ,(select isnull(I.Agent3Perc,0) from IncomeSplits I where I.ProductCode=IncomeSplits.ProductCode and I.ClientID=IncomeSplits.ClientID) , IncomeSplits.Amount ";            
            // Keeps splits effective on or before the parameter date, for clients that are not
            // switched off, cancelled or without support. This clause holds the statement's only
            // placeholder.
            sql = sql + " FROM IncomeSplits INNER JOIN Clients ON IncomeSplits.ClientID=Clients.ClientID "
                + " WHERE VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff
                + " AND VenueStatusID<>" + (int)DBCommands.VenueStatuses.Cancelled
                + " AND VenueStatusID<>" + (int)DBCommands.VenueStatuses.NoSupport
                + " AND IncomeSplits.ClientID IS NOT NULL"
                + " AND EffectiveDate <= ?";

            // The area id is put into the text as an integer, so the report covers exactly one
            // support area.
            sql = sql + " AND Clients.SupportAreaID=" + pAreaID;

            // The filter goes in before ORDER BY. It must begin with a space and a connective, and
            // it must carry no placeholders.
            sql += filter;
            sql += " ORDER BY Clients.Name";

            OleDbConnection conn = DBCommands.newConnection();

            try
            {
                conn.Open();

                OleDbCommand comm = new OleDbCommand(sql, conn);
                // Bound by position to the single question mark, with the time part dropped so the
                // comparison uses the date only.
                comm.Parameters.Add("@EffectiveDate", OleDbType.Date).Value = EffectiveDate.Date;

                OleDbDataReader rd = comm.ExecuteReader();

                while (rd.Read())
                {
                    AccountsDetails.ClientID = DBCommands.SQLGetId(rd, 0);
                    AccountsDetails.ClientName = DBCommands.SQLGetString(rd, 1);
                    AccountsDetails.EffDate = rd.IsDBNull(2) ? System.DateTime.MinValue : rd.GetDateTime(2);
                    AccountsDetails.ProductCode = DBCommands.SQLGetString(rd, 3);
                    AccountsDetails.VenueStatus = DBCommands.SQLGetString(rd, 4);
                    // Column 5 is the payment method description and is stored in Frequency.
                    AccountsDetails.Frequency = DBCommands.SQLGetString(rd, 5);
                    AccountsDetails.companyGroup = DBCommands.SQLGetString(rd, 6);
                    AccountsDetails.Currency = DBCommands.SQLGetString(rd, 7);
                    // Columns 8 to 10 are the agent percentage subqueries, stored in the amount
                    // fields.
                    AccountsDetails.Agent1Amount = DBCommands.SQLGetDecimal(rd, 8);
                    AccountsDetails.Agent2Amount = DBCommands.SQLGetDecimal(rd, 9);
                    AccountsDetails.Agent3Amount = DBCommands.SQLGetDecimal(rd, 10);
                    AccountsDetails.Amount = DBCommands.SQLGetDecimal(rd, 11);
                    
                    rReportDetails.Add(AccountsDetails);

                }

                rd.Close();
                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load Accounts details", e);
            }

            return rReportDetails;
        }
        #endregion

        #region ProductSalesReport(int pAreaID, DateTime StartDate, DateTime EndDate, string filter)
        /// <summary>
        /// ProductSalesReport - Return the income splits of the clients in an area within the date range
        /// </summary>

        public static ArrayList ProductSalesReport(int pAreaID, DateTime StartDate, DateTime EndDate, string filter)
        {
            ArrayList rReportDetails = new ArrayList();
            ArrayList clientGroups = new ArrayList();

            // Reused for every row. Only seven fields are assigned per row, so Frequency,
            // companyGroup and the agent fields keep their default values in every entry.
            AccountsDetails AccountsDetails = new AccountsDetails();

            OleDbConnection conn = DBCommands.newConnection();
            // Selects seven columns: client id, name, effective date, product code, status name,
            // currency symbol and amount.
            string sql = "SELECT IncomeSplits.ClientID ,(SELECT Name FROM Clients WHERE Clients.ClientID = IncomeSplits.ClientID) ,IncomeSplits.EffectiveDate ,IncomeSplits.ProductCode ,(SELECT Name FROM VenueStatuses V WHERE V.VenueStatusID=Clients.VenueStatusID) ,Clients.CurrencySymbol , IncomeSplits.Amount ";
            // Applies the same status exclusions as AccountReport, but keeps splits whose
            // effective date lies between the two parameters, both bounds inclusive.
            sql = sql + " FROM IncomeSplits INNER JOIN Clients ON IncomeSplits.ClientID=Clients.ClientID "
                + " WHERE VenueStatusID<>" + (int)DBCommands.VenueStatuses.SwitchOff
                + " AND VenueStatusID<>" + (int)DBCommands.VenueStatuses.Cancelled
                + " AND VenueStatusID<>" + (int)DBCommands.VenueStatuses.NoSupport
                + " AND IncomeSplits.ClientID IS NOT NULL"
                + " AND IncomeSplits.EffectiveDate>=?"
                + " AND IncomeSplits.EffectiveDate<=?";

            sql = sql + " AND Clients.SupportAreaID=" + pAreaID;

            sql += filter;
            sql += " ORDER BY Clients.Name";

            try
            {

                conn.Open();

                OleDbCommand comm = new OleDbCommand(sql, conn);
                // Start and end are bound in placeholder order, each cut to midnight. For example,
                // an EndDate of 31 March 17:00 binds as 31 March 00:00.
                comm.Parameters.Add("?", OleDbType.Date).Value = StartDate.Date;
                comm.Parameters.Add("?", OleDbType.Date).Value = EndDate.Date;

                OleDbDataReader rd = comm.ExecuteReader();

                while (rd.Read())
                {
                   
                    AccountsDetails.ClientID = DBCommands.SQLGetId(rd, 0);
                    AccountsDetails.ClientName = DBCommands.SQLGetString(rd, 1);
                    AccountsDetails.EffDate = rd.IsDBNull(2) ? System.DateTime.MinValue : rd.GetDateTime(2);
                    AccountsDetails.ProductCode = DBCommands.SQLGetString(rd, 3);
                    AccountsDetails.VenueStatus = DBCommands.SQLGetString(rd, 4);
                    // Column 5 is the client's currency symbol.
                    AccountsDetails.Currency = DBCommands.SQLGetString(rd, 5);
                    AccountsDetails.Amount = DBCommands.SQLGetDecimal(rd, 6);
                    
                    rReportDetails.Add(AccountsDetails);

                }

                rd.Close();

                conn.Close();
            }
            catch (Exception e)
            {
                conn.Close();
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load Accounts details", e);
            }

            return rReportDetails;
        }
        #endregion

        #region ClientByDateReport(bool pIsSummary, DateTime pDate)
        /// <summary>
        /// Retrieves a list of venues by the date they joined
        /// </summary>
        public static ArrayList ClientByDateReport(bool pIsSummary, DateTime pDate) {
            OleDbDataReader rd;
            // Holds ClientByDateSummary values when pIsSummary is true and ClientByDate values
            // otherwise. Callers must unbox according to the flag they passed.
            ArrayList rClientDetails = new ArrayList();
            OleDbConnection conn = DBCommands.newConnection();

            try {
                conn.Open();
                // The flag chooses which stored procedure runs. Both receive the same single date
                // parameter.
                OleDbCommand cmd = new OleDbCommand(pIsSummary ? "ClientsByDateSummary" : "ClientsByDate", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // Only the date part is sent to the procedure.
                cmd.Parameters.Add("@Date", OleDbType.Date).Value = pDate.Date;
                rd = cmd.ExecuteReader();

                while (rd.Read()) {
                    // The flag does not change between rows, so every entry in one result has the
                    // same struct type.
                    if (pIsSummary) {
                        ClientByDateSummary summary = new ClientByDateSummary();
                        summary.Area = DBCommands.SQLGetString(rd, 0);
                        summary.Joined = DBCommands.SQLGetId(rd, 1);
                        summary.Cancelled = DBCommands.SQLGetId(rd, 2);
                        summary.Difference = DBCommands.SQLGetId(rd, 3);
                        summary.Value = DBCommands.SQLGetDecimal(rd, 4);
                        rClientDetails.Add(summary);

                    } else {
                        ClientByDate client = new ClientByDate();
                        client.Name = DBCommands.SQLGetString(rd, 0);
                        client.Area = DBCommands.SQLGetString(rd, 1);
                        client.Rooms = DBCommands.SQLGetId(rd, 2);
                        client.Tickets = DBCommands.SQLGetId(rd, 3);
                        client.Amount = DBCommands.SQLGetDecimal(rd, 4);
                        client.Status = DBCommands.SQLGetString(rd, 5);
                        client.Joined = DBCommands.SQLGetDateTime(rd, 6);
                        // A null cancellation date becomes DateTime.MinValue, while Joined goes
                        // through SQLGetDateTime.
                        client.Cancelled = rd.IsDBNull(7) ? System.DateTime.MinValue : rd.GetDateTime(7);
                        client.Period = DBCommands.SQLGetString(rd, 8);
                        client.Reason = DBCommands.SQLGetString(rd, 9);
                        rClientDetails.Add(client);
                    }
                    
                }

                rd.Close();
                conn.Close();
            } catch (Exception e) {
                conn.Close();
                // Logs with -1 because no single client is involved.
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load clients", e);
            }

            return rClientDetails;
        }
        #endregion

        #region AnnualIncreaseReport(int pAreaID)

        /// <summary>
        /// Runs the AgentsAnnualIncreases stored procedure for one support area and maps each
        /// returned row to AnnualIncreaseStruct, using columns 0 to 11 in field order.
        /// </summary>
        public static ArrayList AnnualIncreaseReport(int pAreaID) {
            OleDbDataReader rd;
            ArrayList rReportDetails = new ArrayList();
            OleDbConnection conn = DBCommands.newConnection();

            try {
                conn.Open();
                OleDbCommand cmd = new OleDbCommand("AgentsAnnualIncreases", conn);
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                // The area id is the procedure's only parameter.
                cmd.Parameters.Add("@AreaID", OleDbType.Integer).Value = pAreaID;
                rd = cmd.ExecuteReader();

                while (rd.Read()) {
                    // A new struct for each row, so no field keeps a value from the previous row.
                    AnnualIncreaseStruct AnnualIncrease = new AnnualIncreaseStruct();
                    AnnualIncrease.AreaName = DBCommands.SQLGetString(rd, 0);
                    AnnualIncrease.ClientID = DBCommands.SQLGetId(rd, 1);
                    AnnualIncrease.ClientName = DBCommands.SQLGetString(rd, 2);
                    AnnualIncrease.Rooms = DBCommands.SQLGetId(rd, 3);
                    AnnualIncrease.Products = DBCommands.SQLGetString(rd, 4);
                    AnnualIncrease.Tickets = DBCommands.SQLGetId(rd, 5);
                    // The join date is read through SQLGetDateTime, unlike the null checks on raw
                    // GetDateTime used in the ticket and client reports.
                    AnnualIncrease.DateJoined = DBCommands.SQLGetDateTime(rd, 6);
                    AnnualIncrease.Period = DBCommands.SQLGetString(rd, 7);
                    AnnualIncrease.Amount = DBCommands.SQLGetDecimal(rd, 8);
                    AnnualIncrease.Remarks = DBCommands.SQLGetString(rd, 9);
                    AnnualIncrease.Emails = DBCommands.SQLGetString(rd, 10);
                    AnnualIncrease.FirstEmailContact = DBCommands.SQLGetString(rd, 11);
                    rReportDetails.Add(AnnualIncrease);
                    
                }

                rd.Close();
                conn.Close();

            } catch (Exception e) {
                conn.Close();
                // Logs with -1 and wraps the original exception, as the other reports do.
                DBCommands.WriteLog(e, -1);
                throw new Exception("Could not load annual increase data", e);
            }

            return rReportDetails;
        }

        #endregion
    }
    #endregion
}
