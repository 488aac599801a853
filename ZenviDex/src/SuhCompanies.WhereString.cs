/*
 * Builds the SQL SELECT text for a reservation report at one venue, with one row per matching
 * reservation. Each row holds guest contact details, party sizes, the rate name and
 * per-reservation transaction totals split by kind. The form's state decides the text: mReportName
 * and BookedByContactCheckBox add or drop columns, and the checked radio button picks the date
 * filter. None of the computed columns has an alias, so position is the only thing that identifies
 * each column. Whatever runs the text must bind @DateArrival and @DateDepart.
 */
using System.Windows.Forms;
using JalvaVel;
using static BelraBex.Enums;

namespace ZenviDex
{
	public partial class SuhCompanies : FormTemplate
	{
		/// <summary>
		/// pVenueID is an int and is written into the text as digits. pOrderBy is added to the
		/// select list because SQL Server needs ORDER BY items to appear in the select list of a
		/// DISTINCT query. It is skipped when empty or when it equals ReservationID, which is
		/// already the first column.
		/// </summary>
		private string whereString(int pVenueID, string pOrderBy)
		{
			// The parentheses do not limit DISTINCT to ReservationID: DISTINCT still removes
			// duplicates across the whole row.
			string Sql = "SELECT DISTINCT(SdReservations.ReservationID),SdReservations.ProductID,SdReservations.GroupName,SdReservations.Other_AccountID,SdReservations.Agent_AccountID,SdReservations.IntTourOperatorID,SdReservations.DateCreated,SdReservations.DateArrival,SdReservations.DateDepart";
			// This column is only added for the BookedBy report with the checkbox ticked, so every
			// later column moves one position to the right in that case.
			if(mReportName == ReportName.BookedBy && BookedByContactCheckBox.Checked)
			{
				Sql += ",(SELECT SdContacts.Firstname +  ' ' + SdContacts.Lastname FROM SdContacts(NOLOCK) WHERE SdContacts.ContactID = SdReservations.Account_ContactID)";
			}
			// TOP 1 keeps the subquery scalar, as a correlated subquery in the select list must
			// return at most one value.
			Sql += ",(SELECT TOP 1 ( " + SdlCache.GetSharedTableName("SdContacts") + ".Lastname + ' ' + " + SdlCache.GetSharedTableName("SdContacts") + ".Firstname) FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID)";
			Sql += ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberWork FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL)))";
			Sql += ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".TelNumberCell FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL)))";
			Sql += ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID) AND (SdReservations.Other_AccountID IS NULL)) OR ((" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.Account_ContactID) AND (SdReservations.Other_AccountID IS NOT NULL)))";
			// Unlike the previous column, this email always comes from the reservation's own
			// ContactID, whatever Other_AccountID holds.
			Sql += ",(SELECT TOP 1 " + SdlCache.GetSharedTableName("SdContacts") + ".EmailAddress FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE (" + SdlCache.GetSharedTableName("SdContacts") + ".ContactID = SdReservations.ContactID))";
    		// Children are the sum of three counts. The rate name is NULL when RateNameID is NULL.
    		Sql += ",SdReservations.Adults,(SdReservations.Child1 + SdReservations.Child2 + SdReservations.Child3),SdReservations.IsConference,(SELECT SdlRateNames.Name FROM SdlRateNames (NOLOCK) WHERE SdlRateNames.RateNameID = SdReservations.RateNameID AND SdReservations.RateNameID IS NOT NULL)";
			// Package total: only transactions carrying a Package_RateNameID. A transaction counts
			// toward its Conf_ReservationID when that is set, and toward its ReservationID
			// otherwise. For example, ReservationID 10 with Conf_ReservationID 20 counts only for
			// 20. Cancelled transactions (those with a Cancel_TransactionID) are left out.
			Sql += ",((SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Package_RateNameID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID + "))";
			// Room total. No package filter is applied, so room items inside packages are
			// included. The closing parenthesis comes on the next line.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += " AND SdlProductTypes.ProductTypeType=" + ((int)ProductTypeType.Room).ToString() + ")";
			// Restaurant total, built the same way as the room total.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += " AND SdlProductTypes.ProductTypeType=" + ((int)ProductTypeType.Restaurant).ToString() + ")";
			// Non-package product total for every product type other than Room and Restaurant.
			// Like the other SUM columns without isnull, it is NULL rather than 0 when no rows
			// match.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Package_RateNameID IS NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += " AND (SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeType.Room).ToString() + " AND SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeType.Restaurant).ToString() + "))";
			// isnull turns an empty payment sum into 0. Without it, adding the allocation amount
			// below would give NULL for a reservation that has no payments.
			Sql += ",(SELECT isnull(SUM(SdTransactions.Amount), 0)  FROM SdTransactions AS SdTransactions (NOLOCK) WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.PaymentTypeID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += ")";
			// The debtor allocation subquery is added to the payment sum. It is given the same
			// date parameters and the outer reservation's ID.
			Sql += " + (" + JalvaVel.SdlDB.DBServer.GetDebtorAllocationsSQL(false, "@DateArrival", "@DateDepart", "SdReservations.ReservationID") + ")";
			// General expenses: all expense types except sub-account transfers and the four charge
			// types, which get their own columns.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID <> " + ((int)ExpenseType.SubAccountTransfer).ToString() + " AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseType.ServiceCharge).ToString() + " AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseType.ProductionLevyCommission).ToString() + " AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseType.CalculatedVAT).ToString() + " AND SdTransactions.ExpenseTypeID <>" + ((int)ExpenseType.CalculatedDisplayVAT).ToString() + " AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += ")";
			// These four charge types together with the previous column cover every expense type
			// except SubAccountTransfer. Sub-account transfers are totalled further down.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND (SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.ServiceCharge).ToString() + " OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.ProductionLevyCommission).ToString() + " OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.CalculatedVAT).ToString() + " OR SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.CalculatedDisplayVAT).ToString() + ") AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += ")";
			// Levy total: any non-cancelled transaction with a LevyID for this reservation.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.LevyID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += ")";
			// Sub-account transfer total, the one expense type left out of both earlier expense
			// columns.
			Sql += ",(SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ExpenseTypeID IS NOT NULL AND SdTransactions.ExpenseTypeID = " + ((int)ExpenseType.SubAccountTransfer).ToString() + " AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND SdTransactions.VenueID = " + pVenueID;
			Sql += ")";
			// Package items that are neither Room nor Restaurant, matched to the reservation by
			// the same Conf_ReservationID rule.
			Sql += ",((SELECT SUM(SdTransactions.Amount)  FROM SdTransactions AS SdTransactions (NOLOCK) INNER JOIN SdlProducts (NOLOCK) ON SdTransactions.ProductID=SdlProducts.ProductID INNER JOIN SdlProductTypes (NOLOCK) ON SdlProducts.ProductTypeID=SdlProductTypes.ProductTypeID WHERE SdTransactions.VenueID = " + pVenueID + " AND SdTransactions.Package_RateNameID IS NOT NULL AND SdTransactions.Cancel_TransactionID IS NULL AND SdTransactions.ProductID IS NOT NULL AND ((SdTransactions.Conf_ReservationID IS NULL AND SdTransactions.ReservationID = SdReservations.ReservationID) OR (SdTransactions.Conf_ReservationID IS NOT NULL AND SdTransactions.Conf_ReservationID = SdReservations.ReservationID)) AND (SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeType.Room).ToString() + " AND SdlProductTypes.ProductTypeType<>" + ((int)ProductTypeType.Restaurant).ToString() + ") AND SdTransactions.VenueID = " + pVenueID + "))";
            // Name of the user recorded on the reservation, NULL if no SdUsers row matches.
            Sql += ",(SELECT Username FROM SdUsers (NOLOCK) WHERE SdUsers.UserID = SdReservations.UserID)";
            Sql += ",(SELECT SdReservations.Voucher)";            
            // Extra columns go after all fixed columns and before the optional sort column, so the
            // fixed positions stay the same.
            Sql += getExtraFiledsSQLStr();
			if(pOrderBy != "" && pOrderBy != "SdReservations.ReservationID")
			{
				Sql += ", " + pOrderBy;
			}
			Sql += " FROM SdReservations (NOLOCK)";
			// The radio button picks which date the @DateArrival/@DateDepart range filters on, and
			// both ends of the range are inclusive.
			if(radioButtonArrival.Checked)
			{					
				Sql += " WHERE SdReservations.DateArrival>=@DateArrival AND SdReservations.DateArrival<=@DateDepart";
			}
			else if(radioButtonArrAndStayOver.Checked)
			{
				// Includes reservations that overlap the range, not only those arriving in it. For
				// a stay from the 1st to the 5th and a range from the 3rd to the 4th: 5 > 3 and 1
				// <= 4, so it is included. A reservation that departs exactly on the range start
				// is excluded because of the strict >.
				Sql += " WHERE SdReservations.DateDepart>@DateArrival AND SdReservations.DateArrival<=@DateDepart";
			}
			else if(radioButtonDeparture.Checked)
			{
				Sql += " WHERE SdReservations.DateDepart>=@DateArrival AND SdReservations.DateDepart<=@DateDepart";
			}
			else if(radioButtonCaptureDate.Checked)
			{
				// Filters on when the reservation was captured rather than on stay dates.
				Sql += " WHERE SdReservations.DateCreated>=@DateArrival AND SdReservations.DateCreated<=@DateDepart";
			}
			// Keeps only active reservations at this venue that are neither no-shows nor in
			// temporary storage. SQLBoolean supplies the literal for each flag.
			Sql += " AND SdReservations.IsActive=" + JalvaVel.SdlDB.SQLBoolean(true) + " AND SdReservations.NoShow=" + LANREVO.SdlDB.SQLBoolean(false) + " AND SdReservations.TempStorage=" + LANREVO.SdlDB.SQLBoolean(false) + " AND SdReservations.VenueID=" + pVenueID;
			// Unavailable reservations are excluded from every report except ReservationStatuses.
			if(mReportName != ReportName.ReservationStatuses)
				Sql += " AND SdReservations.ReservationStatusID <>" + ((int)ReservationStatusType.Unavailable).ToString();
			return Sql;
		}
	}
}
