/*
 * Maps a table type and a numeric tab option to a database table, its id column, display columns,
 * tab caption and filter, and uses that mapping to list, deactivate, reactivate, insert or rename
 * rows. DoDataTablesSetup chooses the mapping for a listing and passes it to LoadTableSetupList.
 * LoadTableSetupList builds a SELECT string, runs it through DatabaseHandler and turns each row
 * into a Structs.TableSetup holding an ID and text fields. Deletes and saves go through
 * GetTableInfo, a second mapping keyed by the same option numbers, so an option must point to the
 * same table in both for an edit to reach the row that was listed. Two further methods filter the
 * product types cached in SdlCache into TypeStruct lists, and no state is held between calls.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using SBase;
using static BelraBex.Enums;
using static BelraBex.Structs;
using DatabaseHandlers.DatabaseInterface;
using System.Windows.Forms;
using DatabaseHandlers;

namespace BelraBex
{
	/// <summary>
	/// Holds only static methods and no fields, so calls share nothing but SdlCache and the
	/// database handler. Row results are written as Structs.TableSetup because the bare name inside
	/// this class refers to the class itself.
	/// </summary>
	public class TableSetup
	{
		/// <summary>
		/// Turns a table type plus a tab option into the table name, id column, up to two display
		/// columns, tab caption and filter, then hands them to LoadTableSetupList. A type or option
		/// with no branch leaves those values as empty strings, and they are passed on unchanged.
		/// pRoomTypeID is read only for Housekeeping option 2 and pLastNameText only for contacts.
		/// pFirstNameText is read only for accounts, suppliers and contacts, while pIsActive and
		/// pColumns pass straight through.
		/// </summary>
		public static List<Structs.TableSetup> DoDataTablesSetup(TableType pTableType, int pSelectedOptionID, bool pIsActive,
															   int pColumns, String pFirstNameText, String pLastNameText, int pRoomTypeID)
		{
			// All eight locals start empty, so an option with no case sends empty strings onward
			// rather than null, and an empty lWhereStr adds no filter in the loader.
			String lTableName = "";
			String lIDField = "";
			String lDisplay1Field = "";
			String lDisplay2Field = "";
			String lFirstNameText = "";
			String lLastNameText = "";
			String lWhereStr = "";
			String lSelectedTabText = "";

			if (pTableType == TableType.Accounts)
			{
				// Accounts, suppliers and contacts resolve their table through
				// SdlCache.GetSharedTableName, while the other types use fixed names. Options 1
				// and 11 have no case below, so they list accounts of every type that match
				// pIsActive, with an empty tab caption.
				lTableName = SdlCache.GetSharedTableName("SdAccounts");
				lIDField = "AccountID";
				lDisplay1Field = "Name";
				lDisplay2Field = "AccountNumber";
				lFirstNameText = pFirstNameText;
				// Each option adds one AccountTypeID equality taken from the eTableId2 enum cast
				// to int; the loader later joins it to the IsActive clause with AND.
				switch (pSelectedOptionID)
				{
					case 2:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.CustomerAccountType;
						lSelectedTabText = "Patrons";
						break;
					case 3:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.TravelAgent;
						lSelectedTabText = "Travel Agents";
						break;
					case 4:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.TourOperator;
						lSelectedTabText = "Tour Operators";
						break;
					case 5:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.Company;
						lSelectedTabText = "Companies";
						break;
					case 6:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.Other;
						lSelectedTabText = "Other";
						break;
					case 7:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.EmployeeAccount;
						lSelectedTabText = "Employee Account";
						break;
					case 8:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.PCOAccount;
						lSelectedTabText = "PCO";
						break;
					case 9:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.InternetBooking;
						lSelectedTabText = "Internet Channels";
						break;
					case 10:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.Int_TourOperator;
						lSelectedTabText = "Int. Tour Operators";
						break;
					case 12:
						lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.DepositAccount;
						lSelectedTabText = "Deposit Account";
						break;
				}
			}
			else if (pTableType == TableType.Suppliers)
			{
				// Suppliers share the accounts table and display columns but filter on the
				// supplier account type; pSelectedOptionID is not read for this type.
				lTableName = SdlCache.GetSharedTableName("SdAccounts");
				lIDField = "AccountID";
				lDisplay1Field = "Name";
				lDisplay2Field = "AccountNumber";
				lFirstNameText = pFirstNameText;
				lWhereStr = "AccountTypeID=" + (int)ETableEntries.eTableId2.SupplierAccount;
				lSelectedTabText = "Suppliers";
			}
			else if (pTableType == TableType.Contacts)
			{
				lTableName = SdlCache.GetSharedTableName("SdContacts");
				lIDField = "ContactID";
				lDisplay1Field = "Firstname";
				lDisplay2Field = "Lastname";
				// Contacts are the only type that forwards both name texts. The loader applies
				// them only when the tab caption is exactly Guests, so changing the caption text
				// in case 1 would switch the name search off.
				lFirstNameText = pFirstNameText;
				lLastNameText = pLastNameText;
				switch (pSelectedOptionID)
				{
					case 1:
						// The Out of Service text is left unquoted here and is quoted later by a
						// text match in LoadTableSetupList, so changing its wording in one place
						// requires the same change in the other. Options with no case, such as 2,
						// 7 or 9, list all contacts that match pIsActive.
						lWhereStr = " Lastname != " + "Out of Service AND ContactID != 1 AND " +
									"ContactTypeID =" + (int)ETableEntries.eTableId2.GuestContactType;
						lSelectedTabText = "Guests";
						break;
					case 3:
						lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.TravelAgent;
						lSelectedTabText = "Travel Agents";
						break;
					case 4:
						lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.TourOperator;
						lSelectedTabText = "Tour Operators";
						break;
					case 5:
						lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.Company;
						lSelectedTabText = "Companies";
						break;
					case 6:
						lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.Other;
						lSelectedTabText = "Other";
						break;
					case 8:
						lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.PCOContactType;
						lSelectedTabText = "PCO";
						break;
                    case 10:
                        lWhereStr = " ContactTypeID =" + (int)ETableEntries.eTableId2.Int_TourOperator;
                        lSelectedTabText = "Int. Tour Operators";
                        break;
                }
			}
			else if (pTableType == TableType.Tables)
			{
				// Every Tables option starts with Name as the only display column, and cases
				// override this where the table uses other columns. Options 14 and 16 have no case
				// and leave the table name empty.
				lDisplay1Field = "Name";
				lDisplay2Field = "";

				switch (pSelectedOptionID)
				{
					case 0:
						lSelectedTabText = "Bussiness Source";
						lTableName = "SdlReferals";
						lIDField = "ReferalID";
						break;

					case 1: // Expense types
						lSelectedTabText = "Expense Types";
						lTableName = "SdlExpenseTypes";
						lIDField = "ExpenseTypeID";
						lDisplay2Field = "Description";
						// Expense types and refund types (option 12) read the same table with the
						// same two excluded ids and differ only in the ShowRefund value. A row
						// with ShowRefund false therefore lists here, and one with true lists
						// under refund types.
						lWhereStr = " ExpenseTypeID NOT IN (" +
									28 + "," +
									29 + ") AND ShowRefund= " + DatabaseHandler.SQLBoolean(false);
						break;
					case 2:
						lSelectedTabText = "Product Statuses";
						lTableName = "SdlProductStatuses";
						lIDField = "ProductStatusID";
						lDisplay1Field = "Code";
						lDisplay2Field = "Description";
						break;
					case 3:
						lSelectedTabText = "Reservation Statuses";
						lTableName = "SdlReservationStatuses";
						lIDField = "ReservationStatusID";
						lDisplay1Field = "Code";
						lDisplay2Field = "Description";
						break;
					case 4:
						lSelectedTabText = "Reservation Types";
						lTableName = "SdlReservationTypes";
						lIDField = "ReservationTypeID";
						lDisplay1Field = "Code";
						lDisplay2Field = "Description";
						break;
					case 5:
						lSelectedTabText = "Titles";
						lTableName = "SdlTitles";
						lIDField = "TitleID";
						break;
					case 6:
						lSelectedTabText = "Bank Account Types";
						lTableName = "SdlBankAccountTypes";
						lIDField = "BankAccountTypeID";
						break;
					case 7:
						lSelectedTabText = "Credit Card Types";
						lTableName = "SdlCCardTypes";
						lIDField = "CCardTypeID";
						break;
					case 8:
						lSelectedTabText = "Payment Types";
						lTableName = "SdlPaymentTypes";
						lIDField = "PaymentTypeID";
						lDisplay2Field = "Description";
						break;
					case 9:
						// Options 9 and 10 take their tab caption from the active venue's
						// configured text, so the caption can differ between venues.
						lSelectedTabText = SdlCache.ActiveVenue.ReservationText1;
						lTableName = "SdlMarketCategories";
						lIDField = "MarketCategoryID";
						break;
					case 10:
						lSelectedTabText = SdlCache.ActiveVenue.ReservationText3;
						lTableName = "SdlReservationText3s";
						lIDField = "ReservationText3ID";
						break;
					case 11:
						lSelectedTabText = "Reservation Reasons";
						lTableName = "SdlReservationReasons";
						lIDField = "ReservationReasonID";
						lDisplay1Field = "Description";
						break;
					case 12:
						lSelectedTabText = "Refund Types";
						lTableName = "SdlExpenseTypes";
						lIDField = "ExpenseTypeID";
						lDisplay2Field = "Description";
						lWhereStr = " ExpenseTypeID NOT IN(" +
									28 + ", " +
									29 + ") AND ShowRefund =" + DatabaseHandler.SQLBoolean(true);
						break;
					case 13:
						lSelectedTabText = "Levies";
						lTableName = "SdlLevies";
						lIDField = "LevyID";
						lDisplay2Field = "Description";
						break;
					case 15:
						lSelectedTabText = "Taxes";
						lTableName = "SdlTaxes";
						lIDField = "TaxID";
						lDisplay1Field = "Name";
						lDisplay2Field = "Description";
						break;
					case 17:
						lSelectedTabText = "Terminals Setup";
						lTableName = "SdPosTerminals";
						lIDField = "PosTerminalID";
						lDisplay1Field = "TerminalName";
						lDisplay2Field = "TerminalNo";
						break;
					case 18:
						lSelectedTabText = "Meal Category";
						lTableName = "SdlMealCategory";
						lIDField = "MealCategoryID";
						lDisplay1Field = "Description";
						break;
					case 19:
						lSelectedTabText = "Discount Reasons";
						lTableName = "SdlDiscountReasons";
						lIDField = "DiscountReasonID";
						lDisplay1Field = "DiscountReason";
						break;
                    case 20:
                        lSelectedTabText = "Payment Devices";
                        // Payment devices keep the default Name column and show ModelID second;
                        // the loader turns that id into a display name and applies no IsActive
                        // filter to this table.
                        lTableName = "PaymentDevices";
                        lIDField = "PaymentDeviceID";
                        lDisplay2Field = "ModelID";
                        break;
					case 21:
						lSelectedTabText = "Revenue Centres";
						// Revenue centres appear here and again as StockControl option 3, against
						// the same table and id column.
						lTableName = "SdlPosRevenueCentres";
						lIDField = "POSRevenueID";
						break;
				}
			}
			else if (pTableType == TableType.Housekeeping)
			{
				// Housekeeping sets no defaults before the switch, so an option other than 1 to 3
				// leaves the table, id and display columns all empty.
				switch (pSelectedOptionID)
				{
					case 1:
						lSelectedTabText = "Room Types";
						lTableName = "SdlProductTypes";
						lIDField = "ProductTypeID";
						lDisplay1Field = "Name";
						lDisplay2Field = "Description";
						// The concatenation yields the fixed text (ProductTypeType=0 OR
						// ProductTypeType=2). The parentheses keep it one term when the loader
						// joins it with AND; without them the OR would escape the IsActive
						// condition.
						lWhereStr = "(ProductTypeType=" + 0 + " OR ProductTypeType=" +
									2 + ")";
						break;

					case 2:
						lSelectedTabText = "Rooms";
						lTableName = "SdlProducts";
						lIDField = "ProductID";
						lDisplay1Field = "Name";
						lDisplay2Field = "Description";
						// Rooms are limited to one room type; for example pRoomTypeID 5 gives
						// ProductTypeID=5. This is the only place pRoomTypeID is read.
						lWhereStr = "ProductTypeID=" + pRoomTypeID;
						break;
					case 3:
						lDisplay1Field = "Name";
						lDisplay2Field = "";

						lSelectedTabText = "Housekeeping Locations";
						lTableName = "SdlHousekeepingLocations";
						lIDField = "LocationID";
						break;
				}
			}
			else if (pTableType == TableType.CRM)
			{
				// Every CRM case sets the display columns and an empty filter explicitly. With no
				// second display column, the query selects only the id and one name column.
				switch (pSelectedOptionID)
				{
					case 1:
						// Options 1 and 2 use the active venue's contact text labels as captions,
						// the same texts GetTableInfo returns as data names for these options.
						lSelectedTabText = SdlCache.ActiveVenue.ContactText1;
						lTableName = "SdlContactText1s";
						lIDField = "ContactText1ID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 2:
						lSelectedTabText = SdlCache.ActiveVenue.ContactText2;
						lTableName = "SdlContactText2s";
						lIDField = "ContactText2ID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 3:
						lSelectedTabText = "Relationships"; //Relationship Types
						lTableName = "SdlRelationshipTypes";
						lIDField = "RelationshipTypeID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 4:
						lSelectedTabText = "Specialities";
						lTableName = "SdlSpecialities";
						lIDField = "SpecialityID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 5:
						lSelectedTabText = "Requests";
						lTableName = "SdlRequests";
						lIDField = "RequestID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 6:
						lSelectedTabText = "Ethnicities";
						lTableName = "SdlEthnicities";
						lIDField = "EthnicityID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 7:
						lSelectedTabText = "Visit Reasons";
						lTableName = "SdlVisitReasons";
						lIDField = "VisitReasonID";
						lDisplay1Field = "Reason";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 8:
						lSelectedTabText = "Languages";
						lTableName = "SdlLanguages";
						lIDField = "LanguageID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 9:
						lSelectedTabText = "Religions";
						lTableName = "SdlReligions";
						lIDField = "ReligionID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

                    case 10:
                        lSelectedTabText = "Task Types";
                        lTableName = "SlTaskTypes";
                        lIDField = "TaskTypeID";
                        lDisplay1Field = "Name";
                        lDisplay2Field = "";
                        lWhereStr = "";
                        break;

                    case 11:
                        lSelectedTabText = "Person Status";
                        lTableName = "SlStatus";
                        lIDField = "StatusID";
                        lDisplay1Field = "Name";
                        lDisplay2Field = "";
                        lWhereStr = "";
                        break;
                }
			}
			else if (pTableType == TableType.StockControl)
			{
				// Each StockControl case fills every value and none sets a filter, so these lists
				// are limited by IsActive alone.
				switch (pSelectedOptionID)
				{
					case 1:
						lSelectedTabText = "Storage Areas";
						lTableName = "SdlStorageAreas";
						lIDField = "AreaID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 2:
						lSelectedTabText = "Modifiers";
						// Modifiers show Price second. The loader appends GroupID and ProductID
						// after it and fills Field3 to Field5 from them.
						lTableName = "SdlPOSComments";
						lIDField = "POSCommentID";
						lDisplay1Field = "POSComment";
						lDisplay2Field = "Price";
						lWhereStr = "";
						break;

					case 3:
						lSelectedTabText = "Revenue Centres";
						lTableName = "SdlPosRevenueCentres";
						lIDField = "POSRevenueID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 4:
						lSelectedTabText = "Terminals";
						lTableName = "SdPosTerminals";
						lIDField = "PosTerminalID";
						lDisplay1Field = "TerminalName";
						lDisplay2Field = "TerminalNo";
						lWhereStr = "";
						break;

					case 5:
						lSelectedTabText = "POS Void Reasons";
						lTableName = "SdlPOSVoidReasons";
						lIDField = "POSVoidReasonID";
						lDisplay1Field = "POSVoidReason";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 6:
						lSelectedTabText = "Pre-Defined Table";
						// The name is in square brackets because it contains a hyphen and spaces.
						// The loader compares against this exact bracketed text, so both must
						// change together.
						lTableName = "[Pre-Defined Tables]";
						lIDField = "TableID";
						lDisplay1Field = "Name";
						// IsActive is selected as the second display column and shown as Yes or No
						// in Field2 when two columns are requested.
						lDisplay2Field = "IsActive";
						lWhereStr = "";
						break;

					case 7:
						lSelectedTabText = "Discount Reasons";
						lTableName = "SdlDiscountReasons";
						lIDField = "DiscountReasonID";
						lDisplay1Field = "DiscountReason";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 8:
						lSelectedTabText = "Cash Denomination";
						lTableName = "SdlCashDenominations";
						lIDField = "CashDenominationID";
						// The first column holds a type id rather than text. The loader casts it
						// to CashDenominationType for display and reads Value as a decimal.
						lDisplay1Field = "CashDenominationType";
						lDisplay2Field = "Value";
						lWhereStr = "";
						break;

					case 9:
						lSelectedTabText = "Stock Issue Reasons";
						lTableName = "SdlIssueReasons";
						lIDField = "ReasonID";
						lDisplay1Field = "Reason";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 10:
						lSelectedTabText = "Payout Reasons";
						lTableName = "SdlPayoutReasons";
						lIDField = "PayoutID";
						lDisplay1Field = "Reason";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 11:
						lSelectedTabText = "Product Volumes";
						lTableName = "SdlProductVolumes";
						lIDField = "VolumeID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;

					case 12:
						lSelectedTabText = "Product Weights";
						lTableName = "SdlProductWeights";
						lIDField = "WeightID";
						lDisplay1Field = "Name";
						lDisplay2Field = "";
						lWhereStr = "";
						break;
				}
			}

			// LoadTableSetupList already returns a List, so ToList hands the caller a fresh copy
			// of it.
			return LoadTableSetupList(pTableType, lTableName, lIDField, lDisplay1Field, lDisplay2Field, lFirstNameText, lLastNameText,
									  lSelectedTabText, lWhereStr, pIsActive, pColumns).ToList();
		}

		/// <summary>
		/// Builds one SELECT as a string, runs it through the database handler and maps each row to
		/// a Structs.TableSetup. Column positions are fixed by the build order: id at 0, first
		/// display column at 1, second at 2, and table-specific extras from 3 on. The reading code
		/// below must therefore change with any change to this order. With pColumns other than 2,
		/// the second-column reads are skipped.
		/// </summary>
		public static List<Structs.TableSetup> LoadTableSetupList(TableType pTableType, String pTableName, String pIDFieldName,
															String pDisplay1FieldName, String pDisplay2FieldName, String pFirstNameText, String pLastNameText,
															String pSelectedTabText, String pWhereStr, bool pIsActive, int pColumns)
		{
			// These locals are declared outside the row loop, so a value set for one row stays in
			// place for the next unless that row overwrites it; lID is overwritten on every row.
			int lID = -1;
			String lField1Str = "";
			String lField2Str = "";
			String lField3Str = "";
			String lField4Str = "";
			String lField5Str = "";
			String lReturnStr = "";
			String lFirstNameText = "";
			String lLastNameText = "";

			List<Structs.TableSetup> lTableSetupList = new List<Structs.TableSetup>();

			try
			{
				// For example, Tables option 8 builds SELECT PaymentTypeID,Name,Description FROM
				// SdlPaymentTypes, then WHERE IsActive= followed by the SQLBoolean literal, then
				// ORDER BY Name.
				lReturnStr = "SELECT " + pIDFieldName + "," + pDisplay1FieldName;

				if (!string.IsNullOrEmpty(pDisplay2FieldName))
				{					
					// The extra condition only holds when the first display field is empty, which
					// no Housekeeping option here produces, so the second field is normally
					// appended after a comma.
					if (lReturnStr.Contains(",") && pTableType == TableType.Housekeeping && pDisplay1FieldName == "")
					{
						lReturnStr += pDisplay2FieldName;
					}
					else
					{
						lReturnStr += "," + pDisplay2FieldName;
					}
				}

				// Modifiers read GroupID and ProductID by position (3 and 4) further down, so
				// these two columns must stay in this order after Price.
				if( pTableName == "SdlPOSComments")
				{
					lReturnStr += "," + "GroupID";
					lReturnStr += "," + "ProductID";
				}

				// The revenue centre name comes back as column 3 and becomes Field3 for terminals;
				// SQLGetString is used on it, so a terminal without a matching centre yields
				// whatever that call returns for null.
				if (pTableName == "SdPosTerminals")
				{
					// A correlated subquery looks up the revenue centre whose POSRevenueID equals
					// the terminal's RevGroup. It must match at most one centre per terminal, as a
					// scalar subquery returning several rows makes the statement fail.
					lReturnStr += ",(SELECT P.Name FROM SdlPOSRevenueCentres P WHERE P.POSRevenueID = SdPosTerminals.RevGroup)";
				}

				// Accounts read CreditLimit at index 3 and HasCreditLimit at index 4; the limit is
				// shown only when the flag is true.
				if (pTableName == "SdAccounts")
				{
					// These columns are added only when the shared table name resolves to exactly
					// SdAccounts, because C# string equality is an ordinal, case-sensitive
					// comparison.
					lReturnStr += ",CreditLimit";
					lReturnStr += ",HasCreditLimit";
				}

				
				// The table name is appended exactly as given, so bracketed names such as
				// [Pre-Defined Tables] pass through unchanged.
				lReturnStr += " FROM " + pTableName;
				// PaymentDevices has no IsActive filter, so every device is listed whether the
				// active or inactive view is requested.
				if (pTableName != "PaymentDevices")
				{
					// SQLBoolean supplies the literal for the requested state, so for every other
					// table one call lists either active or inactive rows, not both.
					lReturnStr += " WHERE IsActive=" + DatabaseHandler.SQLBoolean(pIsActive);
				}

				// Every extra filter is joined with AND, which relies on the IsActive WHERE clause
				// above; for PaymentDevices a non-empty filter would follow the table name without
				// a WHERE.
				if (pWhereStr != null && pWhereStr.Trim() != "")
				{
					// The guest filter is built with an unquoted Out of Service literal; it is
					// wrapped in single quotes here so the comparison is against a string.
					if (pWhereStr.Contains("Out of Service"))
					{
						pWhereStr = pWhereStr.Replace("Out of Service", "'Out of Service'");
					}

					// For example, Rooms with pRoomTypeID 5 appends AND ProductTypeID=5 after the
					// IsActive clause.
					lReturnStr += " AND " + pWhereStr;
				}

				// Name searches only apply on the Guests tab; other contact tabs ignore the first
				// and last name text.
				if (pTableType == TableType.Contacts && pSelectedTabText == "Guests")
				{
					if (!String.IsNullOrEmpty(pFirstNameText))
					{
						// Straight quotes in search text are replaced with a typographic
						// apostrophe so they cannot close the SQL literal; names stored with a
						// straight apostrophe will therefore not match.
						lFirstNameText = pFirstNameText.Replace("'", "’");
						// The pattern has % on both sides, so it matches the text anywhere in the
						// name. For example, O'Neil is sent as O’Neil inside '%O’Neil%'.
						lReturnStr += " AND FirstName LIKE '%" + lFirstNameText + "%'";
					}
					if (!String.IsNullOrEmpty(pLastNameText))
					{
						lLastNameText = pLastNameText.Replace("'", "’");
						lReturnStr += " AND LastName LIKE '%" + lLastNameText + "%'";
					}
				}

				// For accounts and suppliers the first name text is searched against the Name
				// column only.
				if (pTableType == TableType.Accounts || pTableType == TableType.Suppliers)
				{
					if (!String.IsNullOrEmpty(pFirstNameText))
					{
						lFirstNameText = pFirstNameText.Replace("'", "’");
						// Suppliers reach this too, because DoDataTablesSetup passes
						// pFirstNameText for both account types.
						lReturnStr += " AND Name LIKE '%" + lFirstNameText + "%'";
					}
				}

				// The CASE key puts non-negative amounts first in ascending order and negative
				// ones after, e.g. 250, 500, 1000, then -1.
				if (pTableName == "SdlProductVolumes")
				{
					lReturnStr += " ORDER BY CASE WHEN AmountInML >= 0 THEN 1 ELSE 2 END,AmountInML";
				}
				else if (pTableName == "SdlProductWeights")
				{
					lReturnStr += " ORDER BY CASE WHEN AmountInMG >= 0 THEN 1 ELSE 2 END,AmountInMG";
				}
				else if (pTableName == "SdlCashDenominations")
				{
					// Cash denominations are grouped by type id, then sorted by value within each
					// type.
					lReturnStr += " ORDER BY CashDenominationType, Value";
				}

				else if (pTableName == "SdlPOSComments")
				{
					// Modifiers are grouped by GroupID, then sorted by their text within each
					// group.
					lReturnStr += " ORDER BY GroupID, POSComment";
				}
				else if (pTableName == "SdContacts")
				{
					lReturnStr += " ORDER BY Firstname, Lastname";
				}
				else if (pTableType == TableType.Tables || pTableType == TableType.Accounts)
				{
					// Tables and Accounts are ordered by their first display column, for example
					// Code for reservation types. Combinations that match no branch here, such as
					// CRM lists or suppliers, get no ORDER BY and come back in the database's
					// default order.
					lReturnStr += " ORDER BY " + pDisplay1FieldName;
				}
				else if (pTableType == TableType.Housekeeping)
				{
					// All three Housekeeping options select a Name column, so they share this
					// ordering.
					lReturnStr += " ORDER BY Name";
				}
				else if (pTableName == "SdPosTerminals")
				{
					// Only StockControl option 4 reaches here. Tables option 17 uses the same
					// table but is already ordered by the Tables branch above, on TerminalName as
					// its first display column.
					lReturnStr += " ORDER BY TerminalName";
				}

				// One connection is opened per call, and the using blocks close the reader before
				// the handler is disposed.
				using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
				{
					db.CreateCommand(lReturnStr);
					using (DbDataReader lReader = db.ExecuteReader())
					{
						while (lReader.Read())
						{
							Structs.TableSetup lTableSetupStruct = new Structs.TableSetup();
							// Column 0 is the id column in every query built above, because the
							// SELECT list always starts with pIDFieldName.
							lID = db.SQLGetId(lReader, 0);

							// Cash denominations store the type as an id that is cast to
							// CashDenominationType for display; a type id of 0 or less leaves
							// Field1 and Field2 holding the previous row's values.
							if (pTableName == "SdlCashDenominations")
							{
								Int32 typeId = db.SQLGetId(lReader, 1);
								if (typeId > 0)
								{
									lField1Str = ((CashDenominationType) typeId).ToString();
									lField2Str = db.SQLGetDecimal(lReader, 2).ToString();
								}
							}
							else
							{
								lField1Str = db.SQLGetString(lReader, 1);
							}

							// Second and further columns are only read in two-column mode; in
							// one-column mode Field2 still receives whatever value is left in
							// lField2Str.
							if (pColumns == 2)
							{
								try
								{
									if (pTableName == "SdlPOSComments")
									{
										// Group and product ids of 0 or less become empty strings
										// in Field3 and Field4. Price is formatted with two
										// decimals, so 2.5 becomes 2.50.
										int productId = db.SQLGetId(lReader, 4);
										int groupId = db.SQLGetId(lReader, 3);
										lField2Str = db.SQLGetDecimal(lReader, 2).ToString("0.00");

										if (groupId > 0)
										{
											lField3Str = groupId.ToString();
										}
										else
										{
											lField3Str = "";
										}

										if (productId > 0)
										{
											lField4Str = productId.ToString();
										}
										else
										{
											lField4Str = "";
										}

										// The product id at index 4 is read a second time here to
										// fetch the product's description for Field5.
										lField5Str = SdhProducts.GetProductDescription(db.SQLGetId(lReader, 4));
									}
									else if (pTableName == "SdPosTerminals")
									{
										lField2Str = db.SQLGetString(lReader, 2);
										// Field2 is the terminal number and Field3 is the revenue
										// centre name from the subquery.
										lField3Str = db.SQLGetString(lReader, 3);
									}
									else if (pTableName == "SdAccounts" && addCreditLimitCol(pTableName))
									{
										lField2Str = db.SQLGetString(lReader, 2);
										// For example, CreditLimit 5000 with HasCreditLimit true
										// gives 5000.00; with the flag false, Field3 is empty
										// whatever the limit. addCreditLimitCol returns true for
										// exactly this table name, so this branch is taken for
										// every SdAccounts row.
										lField3Str = db.SQLGetBoolean(lReader, 4) ? db.SQLGetDecimal(lReader, 3).ToString("0.00") : "";
									}
									else if (pTableName == "[Pre-Defined Tables]")
									{
										// The second column is the table's IsActive flag, shown as
										// Yes or No instead of the raw boolean.
										lField2Str = db.SQLGetBoolean(lReader, 2) ? "Yes" : "No";
									}
									else if (pTableName == "PaymentDevices")
									{
										// Device model ids are mapped to display names; any other
										// model id is shown as its number.
										lField2Str = db.SQLGetId(lReader, 2).ToString();
										if (Convert.ToInt32(lField2Str) == 1)
											lField2Str = "D220 / S920";
										else if (Convert.ToInt32(lField2Str) == 2)
											lField2Str = "S300";
										
									}
									else if (lReader.FieldCount > 3)
									{
										lField2Str = db.SQLGetString(lReader, 4);
									}
									else if ((lReader.FieldCount == 3 && (pTableType == TableType.Housekeeping || pTableType == TableType.Tables)))
									{
										// Three columns means the id plus two display columns, so
										// for these types the second display column sits at index
										// 2.
										lField2Str = db.SQLGetString(lReader, 2);
									}
									else if (lReader.FieldCount == 3 && pTableType == TableType.Contacts)
									{
										lField2Str = db.SQLGetString(lReader, 2);
									}
								}
								catch
								{
									// If any read in the branches above throws, column 2 is read
									// as text instead; a failure there leaves the row loop.
									lField2Str = db.SQLGetString(lReader, 2);
								}

							}

							lTableSetupStruct.ID = lID;
							lTableSetupStruct.Field1 = lField1Str;
							lTableSetupStruct.Field2 = lField2Str;
							// Field2 has already been assigned above, so this repeat has no
							// further effect.
							if (pColumns == 2)
							{
								lTableSetupStruct.Field2 = lField2Str;
							}

							// Only modifiers, terminals and accounts fill Field3 and beyond; other
							// tables leave them at their defaults.
							if (pTableName == "SdlPOSComments")
							{
								// Modifiers carry the group id, product id and product description
								// in Field3 to Field5.
								lTableSetupStruct.Field3 = lField3Str;
								lTableSetupStruct.Field4 = lField4Str;
								lTableSetupStruct.Field5 = lField5Str;
							}
							else if (pTableName == "SdPosTerminals")
							{
								lTableSetupStruct.Field3 = lField3Str;
							}
							else if (pTableName == "SdAccounts" && addCreditLimitCol(pTableName))
							{
								lTableSetupStruct.Field3 = lField3Str;
							}

							// Rows are kept in reader order, so the ORDER BY built above decides
							// the order of the returned list.
							lTableSetupList.Add(lTableSetupStruct);
						}
					}
				}
			}
			catch (Exception e)
			{
				// Any failure, including SQL errors, is rethrown with the original as the inner
				// exception so callers see a single message.
				throw new Exception("Could not load data", e);
			}

			// A query that returns no rows gives an empty list, not null.
			return lTableSetupList;
		}


		/// <summary>
		/// Despite the name, this toggles the row's IsActive flag rather than removing it, except
		/// for payment devices and revenue-centre budgets.
		/// </summary>
		public static ResponseStruct DoDataTablesDelete(TableType pTableType, int pSelectedOptionID, int pRowItemID, bool pIsActive)
		{
			// GetTableInfo provides the table name, id column and data name. The id column is
			// passed on both separately and inside the struct.
			TableData lTableStruct = GetTableInfo(pSelectedOptionID, pTableType);

			return DeleteDataTableListRow(lTableStruct.mTableName, pRowItemID, pTableType, pIsActive, lTableStruct.mFieldNameID, lTableStruct);
		}

		/// <summary>
		/// Returns Result false with empty text when nothing was changed, a check blocked the
		/// change, or the table is protected.
		/// </summary>
		public static ResponseStruct DeleteDataTableListRow(String pTableName, int pSelectedID, TableType pTableType, bool pIsActive, String pIDFieldName, TableData pTableData)
		{
			String lReturnStr = "";
			ResponseStruct lReturnRRStruct = new ResponseStruct();
			lReturnRRStruct.Result = false;
			lReturnRRStruct.CaptionText = "";
			lReturnRRStruct.MessageText = "";

			// Reservation Statuses may not be modified
			if (String.Compare(pTableName, "SdlReservationStatuses", StringComparison.CurrentCulture) == 0)
			{
				return lReturnRRStruct;
			}

			try
			{
				// Ids of 0 or less are ignored, except that product statuses accept id 0.
				if (pSelectedID > 0 || ((pTableData.mDataName == "Product status" && pSelectedID >= 0)))
				{
					// The in-use checks and the hard delete run only when deactivating;
					// reactivating skips them.
					if (pIsActive == false)
					{
						if (pTableName == "SdlProductVolumes") // Check if not being used
						{
							// MeasurementTypeID 1 marks a product measured by volume; a volume
							// still linked to a product cannot be deactivated.
							if (Utils.CountRows("SdlProducts", " WHERE MeasurementTypeID=" + (int)SdlCache.DBMeasurementType.Liquid + " AND MeasurementID=" + pSelectedID) > 0)
							{
								lReturnRRStruct.MessageText = "Measurement already linked to a product.\nMay not be deleted.";
								lReturnRRStruct.Result = false;
								return lReturnRRStruct;
							}
						}

						if (pTableName == "SdlProductWeights") // Check if not being used
						{
							// MeasurementTypeID 2 marks weight-based products, checked the same
							// way as volumes.
							if (Utils.CountRows("SdlProducts", " WHERE MeasurementTypeID=" + (int)SdlCache.DBMeasurementType.Weight + " AND MeasurementID=" + pSelectedID) > 0)
							{
								lReturnRRStruct.MessageText = "Measurement already linked to a product.\nMay not be deleted.";
								lReturnRRStruct.Result = false;
								return lReturnRRStruct;
							}
						}

                        // Payment devices are deleted outright instead of being flagged inactive,
                        // since the listing shows every device regardless of IsActive.
                        if (pTableName == "PaymentDevices")
                        {
                            SdlPaymentDevices paymentDevices = new SdlPaymentDevices();
                            // Result is set to true once Delete returns, with MessageText carrying
                            // the data name as on the other success paths. An exception from
                            // Delete reaches the catch below.
                            paymentDevices.Delete(pSelectedID);
							lReturnRRStruct.Result = true;
							lReturnRRStruct.MessageText = pTableData.mDataName;
							return lReturnRRStruct;
                        }
					}

					// Conference types are saved through their object so its own save logic runs;
					// if the id is not found the generic UPDATE below is used instead.
					if (pTableName == "SdlConferenceTypes")
					{
						// The object list is searched in order by ConferenceTypeID; the first
						// match is saved and the method returns.
						SdlConferenceTypes lConTypes = new SdlConferenceTypes();
						if (lConTypes.ConferenceTypes != null)
						{
							for (int i = 0; i < lConTypes.ConferenceTypes.Count; i++)
							{
								if (lConTypes.ConferenceTypes[i].ConferenceTypeID == pSelectedID)
								{
									SdlConferenceType lObj = lConTypes.ConferenceTypes[i];
									lObj.IsActive = pIsActive;
									lObj.Save();
									lReturnRRStruct.Result = true;
									lReturnRRStruct.MessageText = pTableData.mDataName;
									return lReturnRRStruct;
								}
							}
						}
					}

					// lStatus keeps the IsActive update's affected-row count, so the result can be
					// decided after the connection is closed.
					int lStatus = 0;
					using (IDatabase lDB1 = DatabaseHandler.GetDatabaseHandler())
					{
						// Budgets keyed to the revenue centre are deleted before it is
						// deactivated; they are not restored if it is reactivated later.
						if (pTableName == "SdlPosRevenueCentres" && pIsActive == false)
						{
							// For example, deactivating revenue centre 4 runs DELETE FROM
							// SdlBudgets WHERE TypeID=4 on the same connection, before the
							// IsActive update.
							lReturnStr = "DELETE FROM SdlBudgets WHERE TypeID=" + pSelectedID.ToString();

							lDB1.CreateCommand(lReturnStr);
							lDB1.SetCommandTimeout(0);
							lDB1.ExecuteNonQuery();
						}

						// For example, deactivating title 7 gives UPDATE SdlTitles SET IsActive=
						// the false literal WHERE TitleID=7. An id that matches no row affects
						// nothing and leaves lStatus at 0.
						lReturnStr = "UPDATE " + pTableName + " SET IsActive=" + DatabaseHandler.SQLBoolean(pIsActive) + " WHERE " + pIDFieldName + "=" + pSelectedID.ToString();
						lDB1.CreateCommand(lReturnStr);
						lDB1.SetCommandTimeout(0);
						lStatus = lDB1.ExecuteNonQuery();
						// Deactivating a storage area moves its category links to area 1, or to
						// the first cached area if area 1 is not cached; an empty cache makes
						// First throw.
						if ((pTableType == TableType.StockControl) && pTableName == "SdlStorageAreas" && pIsActive == false)
						{
							// Move products back to default storage area
							StorageArea lDefaultStorage = SdlCache.StorageAreas.Find((a => a.AreaID == 1));
							if (lDefaultStorage == null)
							{
								lDefaultStorage = SdlCache.StorageAreas.First();
							}
							// SQLSetIdStr formats the default area id for the statement. Only
							// links that point at the area being deactivated are moved.
							lReturnStr = "UPDATE SxCategoryStorageArea SET StorageAreaID=" + Utils.SQLSetIdStr(lDefaultStorage.AreaID) +
										 " WHERE StorageAreaID=" + pSelectedID;

							lDB1.CreateCommand(lReturnStr);
							lDB1.SetCommandTimeout(0);
							// When links were moved the call succeeds right away; otherwise the
							// result depends on the IsActive update count.
							if (lDB1.ExecuteNonQuery() > 0)
							{
								lReturnRRStruct.Result = true;
								lReturnRRStruct.MessageText = pTableData.mDataName;
								return lReturnRRStruct;
							}
						}
					}
					// Result is true only when the IsActive update changed at least one row;
					// otherwise the default response with Result false is returned below.
					if (lStatus > 0)
					{
						lReturnRRStruct.Result = true;
						lReturnRRStruct.MessageText = pTableData.mDataName;
						return lReturnRRStruct;
					}
				}
			}
			catch (Exception e)
			{
				// Failures from the in-use checks, the object saves or the SQL are all wrapped
				// here, with the original exception kept as the inner exception.
				throw new Exception("Could not delete data", e);
			}

			return lReturnRRStruct;
		}

		/// <summary>
		/// Returns active product types only; Accommodation keeps accommodation and conference
		/// types unless pExcludeAllConf drops all conference ones, NonAccommodation keeps the rest,
		/// and any other type gives an empty list.
		/// </summary>
		public static List<TypeStruct> LoadDataTableRoomTypes(typeType type, bool pIncludeDesc, bool pExcludeAllConf)
		{
			List<TypeStruct> lList = new List<TypeStruct>();

			// The cache is read, not the database, so the list reflects whatever
			// SdlCache.ProductTypes holds at call time; a null cache yields an empty list.
			if (type == typeType.Accommodation || type == typeType.NonAccommodation)
			{
				if (SdlCache.ProductTypes != null)
				{
					foreach (SdhProductType l in SdlCache.ProductTypes)
					{
						TypeStruct lTypesStruct = new TypeStruct();
						if (l.IsActive)
						{
							// Only include Accommodation Types i.e. Rooms / Sites / Beds
							if (type == typeType.Accommodation)
							{ 
								// A type counts as accommodation here when either IsAccommodation
								// or IsConference is set. For example, an active conference type
								// is kept unless pExcludeAllConf is true.
								if (!l.IsAccommodation && !l.IsConference) continue;
								if (pExcludeAllConf)
								{
									if (l.IsConference == true) continue;
									// IsConferenceRoom is tested only when excluding, so a
									// conference-room type that is also an accommodation type
									// stays in the list when pExcludeAllConf is false.
									if (l.IsConferenceRoom == true) continue;
								}
							}
							// Exclude Accommodation Types i.e. Rooms / Sites / Beds
							else
							{
								// This test is the exact complement of the accommodation test.
								// With pExcludeAllConf false, each active type therefore lands in
								// exactly one of the two lists.
								if (l.IsAccommodation || l.IsConference) continue;
							}

							// Only TypeID and TypeName are filled; other TypeStruct members keep
							// their defaults.
							lTypesStruct.TypeID = l.ProductTypeID;
							if (pIncludeDesc)
							{
								// With descriptions, a type Double with description Sea view is
								// shown as Double - Sea view.
								lTypesStruct.TypeName = l.Name + " - " + l.Description;
							}
							else
							{
								lTypesStruct.TypeName = l.Name;
							}
							lList.Add(lTypesStruct);
						}
					}
				}
			}
			return lList;
		}

		/// <summary>
		/// Lists active 24-hour types that are not conference types, optionally leaving out ghost
		/// rooms.
		/// </summary>
		public static List<TypeStruct> LoadRoomTypesExclHourlyConf(bool pInclGhostRoom)
		{
			List<TypeStruct> lList = new List<TypeStruct>();
			if (SdlCache.ProductTypes != null)
			{
				foreach (SdhProductType l in SdlCache.ProductTypes)
				{
					TypeStruct lTypesStruct = new TypeStruct();
					// All four tests must pass. For example, an active 24-hour type with
					// IsConferenceRoom set is left out even though IsConference is false.
					if (l.IsActive && l.Is24Hours && !l.IsConference && !l.IsConferenceRoom)
					{
						// Ghost-room types are dropped only when pInclGhostRoom is false.
						if (!pInclGhostRoom && l.IsGhostRoom)
							continue;

						lTypesStruct.TypeID = l.ProductTypeID;
						lTypesStruct.TypeName = l.Name;
						lList.Add(lTypesStruct);
					}
				}
			}
			// Reads only the cache; a null ProductTypes gives an empty list.
			return lList;
		}

		/// <summary>
		/// A negative item id inserts a new active row with the next sequence id; any other id
		/// renames that row. Only the first display field is written.
		/// </summary>
		public static ResponseStruct SaveDataTableEntry(TableType pTableType, int pSelectedOptionID, int pItemID, string pValueStr)
		{
			String lReturnStr = "";
			ResponseStruct lReturnRRStruct = new ResponseStruct();
			try
			{
				int NextID = -1;

				// Uses the same table info as the delete path to decide the table, the id column
				// and the single column that is written.
				var lTableStruct = GetTableInfo(pSelectedOptionID, pTableType);

				// SQLString turns the raw value into SQL text. The title check below compares that
				// output with NULL and '?', so it depends on the exact forms SQLString returns.
				String lValueStr = Utils.SQLString(pValueStr);
				// Titles store an empty string rather than NULL or a lone question mark, so blank
				// titles stay as empty text.
				if ((pTableType == TableType.Tables) && (pSelectedOptionID == 5))
				{
					if (lValueStr == "NULL" || lValueStr == "'?'")
						lValueStr = "''";
				}

				if (pItemID < 0)
				{
					
					// The new id is taken from SdlSequence for this table name and written into
					// the id column, alongside the value and IsActive set to true.
					NextID = SdlSequence.GetNextValue(lTableStruct.mTableName);

					lReturnStr = "INSERT INTO " + lTableStruct.mTableName + " (" + lTableStruct.mFieldNameID +
								 "," + lTableStruct.mDisplay1FieldName + ",IsActive) VALUES (" + Utils.SQLSetIdStr(NextID) + "," +
								 lValueStr + "," + DatabaseHandler.SQLBoolean(true) + ")";

				}
				else
				{
					// For example, renaming title 7 builds UPDATE SdlTitles SET Name= the
					// SQLString value WHERE TitleID=7. An item id of 0 also takes this path.
					lReturnStr = "UPDATE " + lTableStruct.mTableName + " SET " + lTableStruct.mDisplay1FieldName +
								"=" + lValueStr + " WHERE " + lTableStruct.mFieldNameID + "=" + pItemID;
				}

				// The listing and delete paths call GetDatabaseHandler without a database name,
				// while this path passes the venue's contact database for the shared types.
				String paramatedDB = "";
				
				// Contacts, accounts and suppliers are written to the venue's contact database
				// when one is named; otherwise the default database is used.
				if (useSharedDatabase(pTableType) && !string.IsNullOrEmpty(SdlCache.ActiveVenue.ContactDatabaseName))
				{
					paramatedDB = SdlCache.ActiveVenue.ContactDatabaseName;
				}
				
				using (IDatabase lDB1 = DatabaseHandler.GetDatabaseHandler(paramatedDB))
				{
					lDB1.CreateCommand(lReturnStr);
					lDB1.SetCommandTimeout(0);
					// Zero affected rows is returned as Result false with the data name, not as an
					// exception.
					if (lDB1.ExecuteNonQuery() > 0)
					{
						lReturnRRStruct.Result = true;
						lReturnRRStruct.MessageText = lTableStruct.mDataName;
					}
					else
					{
						lReturnRRStruct.Result = false;
						lReturnRRStruct.MessageText = lTableStruct.mDataName;
					}
				}
			}
			catch (Exception e)
			{
				// The original exception is kept as the inner exception, as on the load and delete
				// paths.
				throw new Exception("Could not save data", e);
			}
			return lReturnRRStruct;
		}

		/// <summary>
		/// Maps a table type and option to its table, id field, first display field and data name.
		/// Options must match those in DoDataTablesSetup; unmatched combinations leave the fields
		/// unset.
		/// </summary>
		private static TableData GetTableInfo(int pSelectedOptionID, TableType pTableType)
		{
			// Fields that a branch does not set keep their default values.
			TableData lTableStruct = new TableData();

			// Accounts and contacts use the same first display field as their listing.
			if (pTableType == TableType.Accounts || pTableType == TableType.Suppliers)
			{
				lTableStruct.mTableName = SdlCache.GetSharedTableName("SdAccounts");
				lTableStruct.mFieldNameID = "AccountID";
				lTableStruct.mDisplay1FieldName = "Name";
				lTableStruct.mDataName = "Account";
			}
			else if (pTableType == TableType.Contacts)
			{
				lTableStruct.mTableName = SdlCache.GetSharedTableName("SdContacts");
				lTableStruct.mFieldNameID = "ContactID";
				lTableStruct.mDisplay1FieldName = "Firstname";
				lTableStruct.mDataName = "Contact";
			}
			else if (pTableType == TableType.Housekeeping)
			{
				switch (pSelectedOptionID)
				{
					case 1:
						lTableStruct.mTableName = "SdlProductTypes";
						lTableStruct.mFieldNameID = "ProductTypeID";
						lTableStruct.mDataName = "Room Type";
						break;

					case 2:
						lTableStruct.mTableName = "SdlProducts";
						lTableStruct.mFieldNameID = "ProductID";
						lTableStruct.mDataName = "Room";
						break;
					case 3:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlHousekeepingLocations";
						lTableStruct.mFieldNameID = "LocationID";
						lTableStruct.mDataName = "Housekeeping Locations";
						break;
				}
			}
			else if (pTableType == TableType.Tables)
			{
				// Name is the default first display column for Tables. Cases override it for
				// tables keyed by Code, Description, TerminalName or DiscountReason, mirroring the
				// listing.
				lTableStruct.mDisplay1FieldName = "Name";

				switch (pSelectedOptionID)
				{
					case 0:
						lTableStruct.mTableName = "SdlReferals";
						lTableStruct.mFieldNameID = "ReferalID";
						// mDataName is what save and delete return in MessageText, and it can
						// differ from the tab caption the listing uses.
						lTableStruct.mDataName = "Business Sources";
						break;

					case 1:
						lTableStruct.mTableName = "SdlExpenseTypes";
						lTableStruct.mFieldNameID = "ExpenseTypeID";
						lTableStruct.mDataName = "Expense Type";
						break;

					case 2:
						lTableStruct.mTableName = "SdlProductStatuses";
						lTableStruct.mFieldNameID = "ProductStatusID";
						lTableStruct.mDisplay1FieldName = "Code";
						lTableStruct.mDataName = "Product status";
						break;

					case 3:
						lTableStruct.mTableName = "SdlReservationStatuses";
						lTableStruct.mFieldNameID = "ReservationStatusID";
						lTableStruct.mDisplay1FieldName = "Code";
						lTableStruct.mDataName = "Reservation Status";
						break;

					case 4:
						lTableStruct.mTableName = "SdlReservationTypes";
						lTableStruct.mFieldNameID = "ReservationTypeID";
						lTableStruct.mDisplay1FieldName = "Code";
						lTableStruct.mDataName = "Reservation Type";
						break;

					case 5:
						lTableStruct.mTableName = "SdlTitles";
						lTableStruct.mFieldNameID = "TitleID";
						lTableStruct.mDataName = "Title";
						break;

					case 6:
						lTableStruct.mTableName = "SdlBankAccountTypes";
						lTableStruct.mFieldNameID = "BankAccountTypeID";
						lTableStruct.mDataName = "Bank Account";
						break;

					case 7:
						lTableStruct.mTableName = "SdlCCardTypes";
						lTableStruct.mFieldNameID = "CCardTypeID";
						lTableStruct.mDataName = "Credit Card Type";
						break;

					case 8:
						lTableStruct.mTableName = "SdlPaymentTypes";
						lTableStruct.mFieldNameID = "PaymentTypeID";
						lTableStruct.mDataName = "Payment Type";
						break;

					case 9:
						lTableStruct.mTableName = "SdlMarketCategories";
						lTableStruct.mFieldNameID = "MarketCategoryID";
						// Options 9 and 10 use fixed data names, while the listing takes their
						// captions from the venue's configured texts.
						lTableStruct.mDataName = "Reservation Text 1";
						break;

					case 10:
						lTableStruct.mTableName = "SdlReservationText3s";
						lTableStruct.mFieldNameID = "ReservationText3ID";
						lTableStruct.mDataName = "Reservation Text 3";
						break;

					case 11:
						lTableStruct.mTableName = "SdlReservationReasons";
						lTableStruct.mFieldNameID = "ReservationReasonID";
						lTableStruct.mDisplay1FieldName = "Description";
						lTableStruct.mDataName = "Reservation Reason";
						break;

					// Refund types share SdlExpenseTypes with expense types; only the ShowRefund
					// filter in the listing tells them apart.
					case 12:
						lTableStruct.mTableName = "SdlExpenseTypes";
						lTableStruct.mFieldNameID = "ExpenseTypeID";
						lTableStruct.mDataName = "Refund Type";
						break;

					case 13:
						lTableStruct.mTableName = "SdlLevies";
						lTableStruct.mFieldNameID = "LevyID";
						lTableStruct.mDataName = "Levy";
						break;

					case 15:
						lTableStruct.mTableName = "SdlTaxes";
						lTableStruct.mFieldNameID = "TaxID";
						lTableStruct.mDataName = "Tax";
						break;

					case 17:
						lTableStruct.mTableName = "SdPosTerminals";
						lTableStruct.mFieldNameID = "PosTerminalID";
						lTableStruct.mDisplay1FieldName = "TerminalName";
						lTableStruct.mDataName = "Terminal";
						break;

					case 18:
						lTableStruct.mTableName = "SdlMealCategory";
						lTableStruct.mFieldNameID = "MealCategoryID";
						lTableStruct.mDisplay1FieldName = "Description";
						lTableStruct.mDataName = "Meal Category";
						break;

					case 19:
						lTableStruct.mTableName = "SdlDiscountReasons";
						lTableStruct.mFieldNameID = "DiscountReasonID";
						lTableStruct.mDisplay1FieldName = "DiscountReason";
						lTableStruct.mDataName = "Discount Reason";
						break;
					case 20:
                        // The delete path recognises this exact table name and removes the row
                        // through SdlPaymentDevices instead of changing IsActive.
                        lTableStruct.mTableName = "PaymentDevices";
                        lTableStruct.mFieldNameID = "PaymentDeviceID";
						lTableStruct.mDataName = "Payment Device";
						break;
					case 21:
						lTableStruct.mTableName = "SdlPosRevenueCentres";
						lTableStruct.mFieldNameID = "POSRevenueID";
						lTableStruct.mDataName = "Revenue Centre";
						break;
				}
			}
			else if (pTableType == TableType.CRM)
			{
				switch (pSelectedOptionID)
				{
					case 1:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlContactText1s";
						lTableStruct.mFieldNameID = "ContactText1ID";
						// CRM options 1 and 2 take their data names from the venue's contact text
						// labels, the same texts the listing uses as captions.
						lTableStruct.mDataName = SdlCache.ActiveVenue.ContactText1;
						break;

					case 2:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlContactText2s";
						lTableStruct.mFieldNameID = "ContactText2ID";
						lTableStruct.mDataName = SdlCache.ActiveVenue.ContactText2;
						break;

					case 3:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlRelationshipTypes";
						lTableStruct.mFieldNameID = "RelationshipTypeID";
						lTableStruct.mDataName = "Relationships";
						break;

					case 4:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlSpecialities";
						lTableStruct.mFieldNameID = "SpecialityID";
						lTableStruct.mDataName = "Specialities";
						break;


					case 5:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlRequests";
						lTableStruct.mFieldNameID = "RequestID";
						lTableStruct.mDataName = "Requests";
						break;


					case 6:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlEthnicities";
						lTableStruct.mFieldNameID = "EthnicityID";
						lTableStruct.mDataName = "Ethnicities";
						break;

					case 7:
						lTableStruct.mDisplay1FieldName = "Reason";
						lTableStruct.mTableName = "SdlVisitReasons";
						lTableStruct.mFieldNameID = "VisitReasonID";
						lTableStruct.mDataName = "Visit Reasons";
						break;

					case 8:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlLanguages";
						lTableStruct.mFieldNameID = "LanguageID";
						lTableStruct.mDataName = "Languages";
						break;

					case 9:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlReligions";
						lTableStruct.mFieldNameID = "ReligionID";
						lTableStruct.mDataName = "Religions";
						break;

                    case 10:
                        lTableStruct.mDisplay1FieldName = "Name";
                        lTableStruct.mTableName = "SlTaskTypes";
                        lTableStruct.mFieldNameID = "TaskTypeID";
                        lTableStruct.mDataName = "Task Types";
                        break;

                    case 11:
                        lTableStruct.mDisplay1FieldName = "Name";
                        lTableStruct.mTableName = "SlStatus";
                        lTableStruct.mFieldNameID = "StatusID";
                        lTableStruct.mDataName = "Person Status";
                        break;
                }
			}
			else if (pTableType == TableType.StockControl)
			{
				switch (pSelectedOptionID)
				{
					case 1:
						lTableStruct.mDisplay1FieldName = "Name";
						// Deactivating a storage area through the delete path also moves its
						// category links, keyed on this table name together with the StockControl
						// type.
						lTableStruct.mTableName = "SdlStorageAreas";
						lTableStruct.mFieldNameID = "AreaID";
						lTableStruct.mDataName = "Storage Areas";
						break;

					case 2:
						lTableStruct.mDisplay1FieldName = "POSComment";
						lTableStruct.mTableName = "SdlPOSComments";
						lTableStruct.mFieldNameID = "POSCommentID";
						lTableStruct.mDataName = "Modifiers";
						break;

					case 3:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlPosRevenueCentres";
						lTableStruct.mFieldNameID = "POSRevenueID";
						lTableStruct.mDataName = "Revenue Centres";
						break;

					case 4:
						lTableStruct.mDisplay1FieldName = "TerminalName";
						lTableStruct.mTableName = "SdPosTerminals";
						lTableStruct.mFieldNameID = "PosTerminalID";
						lTableStruct.mDataName = "Terminals";
						break;

					case 5:
						lTableStruct.mDisplay1FieldName = "POSVoidReason";
						lTableStruct.mTableName = "SdlPOSVoidReasons";
						lTableStruct.mFieldNameID = "POSVoidReasonID";
						lTableStruct.mDataName = "POS Void Reasons";
						break;

					case 6:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "[Pre-Defined Tables]";
						lTableStruct.mFieldNameID = "TableID";
						lTableStruct.mDataName = "Pre-Defined Table";
						break;

					case 7:
						lTableStruct.mDisplay1FieldName = "DiscountReason";
						lTableStruct.mTableName = "SdlDiscountReasons";
						lTableStruct.mFieldNameID = "DiscountReasonID";
						lTableStruct.mDataName = "Discount Reasons";
						break;

					case 8:
						// The first display column here holds the denomination type id, so a save
						// writes the given value into CashDenominationType.
						lTableStruct.mDisplay1FieldName = "CashDenominationType";
						lTableStruct.mTableName = "SdlCashDenominations";
						lTableStruct.mFieldNameID = "CashDenominationID";
						lTableStruct.mDataName = "Cash Denomination";
						break;

					case 9:
						lTableStruct.mDisplay1FieldName = "Reason";
						lTableStruct.mTableName = "SdlIssueReasons";
						lTableStruct.mFieldNameID = "ReasonID";
						lTableStruct.mDataName = "Stock Issue Reasons";
						break;
					case 10:
						lTableStruct.mDisplay1FieldName = "Reason";
						lTableStruct.mTableName = "SdlPayoutReasons";
						lTableStruct.mFieldNameID = "PayoutID";
						lTableStruct.mDataName = "Payout Reasons";
						break;
					case 11:
						lTableStruct.mDisplay1FieldName = "Name";
						// The delete path refuses to deactivate a volume or weight that a product
						// still references, matching on these two table names.
						lTableStruct.mTableName = "SdlProductVolumes";
						lTableStruct.mFieldNameID = "VolumeID";
						lTableStruct.mDataName = "Product Volumes";
						break;
					case 12:
						lTableStruct.mDisplay1FieldName = "Name";
						lTableStruct.mTableName = "SdlProductWeights";
						lTableStruct.mFieldNameID = "WeightID";
						lTableStruct.mDataName = "Product Weights";
						break;

				}
			}
			return lTableStruct;
		}

		/// <summary>
		/// Returns true for contacts, accounts and suppliers, the three types whose tables are
		/// resolved through SdlCache.GetSharedTableName. SaveDataTableEntry uses it to pick the
		/// venue's contact database.
		/// </summary>
		private static bool useSharedDatabase(TableType pTableType)
		{
			if (pTableType == TableType.Contacts || pTableType == TableType.Accounts || pTableType == TableType.Suppliers)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses an ordinal, case-sensitive comparison, so only the exact text SdAccounts returns
		/// true.
		/// </summary>
		private static bool addCreditLimitCol(String pTableName)
		{
			if (pTableName == "SdAccounts")
			{
				return true;
			}
			return false;
		}



	}
}
