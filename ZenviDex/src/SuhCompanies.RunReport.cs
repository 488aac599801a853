/*
 * Produces a grouped reservation or revenue report by turning the form's current selections into
 * SQL filter fragments and handing each one to a print routine, once per group. runReport branches
 * on mReportName, walks a cached lookup list (users, rates, accounts, referrals, countries and
 * others) or a set of report servers, and for each qualifying item calls printReservationListData
 * with an " AND ..." fragment, a grouping column and a label; revenue reports call
 * printTransactionListData or its Custom variant instead, once per dataType. The field
 * mMyComboBoxID is shared by every branch: -1 means print every item, any other value limits
 * output to the item with that ID. getVenueNamesOnReservations supplies the venue list for the
 * own-website report from the date window in mStartDate and mEndDate. getTranSQL maps the same
 * dataType values to transaction filter fragments.
 */
using System;
using System.Security.Cryptography;
using JalvaVel;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Structs = BelraBex.Structs;
using BelraBex;

namespace ZenviDex
{
    using SdlCache = JalvaVel.SdlCache;
    using JalvaVel.LordaliaWCF;
        public partial class SuhCompanies : JalvaVel.FormTemplate
        {
        /// <summary>
        /// Each branch makes zero or more print calls. Every fragment starts with " AND " so it can
        /// be appended to a WHERE clause that already exists. When mMyComboBoxID is not -1, the
        /// inner break statements leave only the foreach or for loop they sit in; control then
        /// falls to the case's own break, so at most one item prints.
        /// </summary>
        string runReport()
        {
            // Nothing in this method assigns tString again, so the value returned is this empty
            // string.
            String tString = "";
            switch (mReportName)
            {
                    
                // Users are not filtered on an active flag, so every cached user gets a section
                // when no single user is chosen. For example, with mMyComboBoxID 12, only the user
                // with UserID 12 prints, filtered by " AND SdReservations.UserID = 12".
                case ReportName.Employee:
                    if (SdlCache.Users != null)
                    {
                        // The cached user list may be null; in that case the report is empty
                        // rather than failing.
                        foreach (SdlUser myUser in SdlCache.Users)
                        {
                            if (mMyComboBoxID != -1)
                            {
                                if (mMyComboBoxID == myUser.UserID)
                                {
                                    printReservationListData(" AND SdReservations.UserID = " + myUser.UserID.ToString(), "SdReservations.UserID", SdlCache.DisplayName(myUser.UserID));
                                    // Stops scanning once the chosen user has printed; IDs are
                                    // assumed unique in the cache.
                                    break;
                                }
                            }
                            else
                            {
                                printReservationListData(" AND SdReservations.UserID = " + myUser.UserID.ToString(), "SdReservations.UserID", SdlCache.DisplayName(myUser.UserID));
                            }
                           
                        }
                    }
                    break;
                // This case ignores mMyComboBoxID and uses the free text box instead.
                case ReportName.Voucher:
                    string myString = this.MyTextBox.Text;
                    // A non-empty voucher is quoted through SdlDB.SQLString and becomes both the
                    // filter value and the section label. An empty box falls back to ReservationID
                    // > 0, which matches every reservation with a positive ID under a blank label.
                    if (myString.Length>0)
                    {
                        printReservationListData(" AND SdReservations.Voucher = " + SdlDB.SQLString(myString, true), "SdReservations.ReservationID", myString);
                    }
                    else
                    {
                        printReservationListData(" AND SdReservations.ReservationID > 0", "SdReservations.ReservationID", "");
                    }
                break;
                // Only active rate names are considered, both when listing all and when matching a
                // single chosen ID.
                case ReportName.Rate:
                    if (SdlCache.RateNames != null)
                    {
                        foreach (SdhRateName myRateName in SdlCache.RateNames)
                        {
                            if (myRateName.IsActive)
                            {
                                if (mMyComboBoxID != -1)
                                {
                                    if (mMyComboBoxID == myRateName.RateNameID)
                                    {
                                        printReservationListData(" AND SdReservations.RateNameID = " + myRateName.RateNameID.ToString(), "SdReservations.RateNameID", myRateName.Description);
                                        break;
                                    }
                                }
                                else
                                {
                                    printReservationListData(" AND SdReservations.RateNameID = " + myRateName.RateNameID.ToString(), "SdReservations.RateNameID", myRateName.Description);
                                }
                            }
                        }
                    }
                break;
                // Groups by the booking account in Other_AccountID. The radio buttons choose
                // guests only, companies only, accounts only, or all. The guest section is printed
                // first, then the account sections come either from the remote report servers or
                // from the local cache.
                case ReportName.BookedBy:

                    if (this.GuestRadioButton.Checked || this.AllRadioButton.Checked)
                    {
                        // Guest bookings are those with no Other_AccountID. This section prints
                        // whenever Guest or All is selected, before any account sections.
                        printReservationListData(" AND SdReservations.Other_AccountID IS NULL", "SdReservations.Other_AccountID", "Guest");
                    }
                    // The multi-server path needs the check box, a non-empty ReportServers list on
                    // the active venue, and a selection other than Guest. It ignores mMyComboBoxID
                    // and lists every qualifying account found on any server.
                    if (this.ReportServersCheckBox.Checked &&!string.IsNullOrEmpty(this.mActiveVenue.ReportServers) && !this.GuestRadioButton.Checked)
                    {
                        // The local host address comes first, followed by the comma-separated
                        // ReportServers entries, trimmed. For example, "srvA, srvB" gives [host,
                        // "srvA", "srvB"].
                        List<string> vAddresses = new List<string> { SdlDB.getHostAddress() }.Concat(this.mActiveVenue.ReportServers.Split(new char[] { ',' }).Select(sValue => sValue.Trim()).ToList()).ToList();
                        // Holds the lower-cased names already printed, so an account name that
                        // exists on several servers, in any letter case, produces only one
                        // section.
                        List<string> vRecordsChecked = new List<string>();
                        foreach (string vAddress in vAddresses)
                        {
                            ILordaliaServer vServer;

                            // The local host gets the existing SdlDB.DBServer connection; every
                            // other entry is opened through GetDBServer.
                            if (vAddress == SdlDB.getHostAddress())
                            {
                                vServer = SdlDB.DBServer;
                            }
                            else
                            {
                                vServer = SdlDB.GetDBServer(vAddress);
                            }

                            foreach (Structs.AccountsStruct thisAccount in vServer.LoadAllAccounts())
                            {
                                if (thisAccount.mIsActive)
                                {
                                    // All accepts every active account. Company accepts account
                                    // type IDs other than 2 and 7. Account accepts only types 2
                                    // and 7. The same three-way rule is repeated in the local and
                                    // PayResponsibility branches.
                                    if (AllRadioButton.Checked || (this.CompanyRadioButton.Checked && thisAccount.mAccountTypeID != 2 && thisAccount.mAccountTypeID != 7) ||
                                        (AccountRadioButton.Checked && (thisAccount.mAccountTypeID == 2 || thisAccount.mAccountTypeID == 7)))
                                    {
                                        // The name check runs before remoteResersExistOnAccount,
                                        // so a name already printed does not cost a second server
                                        // query. Accounts with no reservations on that server are
                                        // skipped.
                                        if (!vRecordsChecked.Contains(thisAccount.mName.ToLower()) && remoteResersExistOnAccount(vServer, thisAccount.mAccountID))
                                        {
                                            // The filter matches by account name through a
                                            // subquery on the shared accounts table, not by the
                                            // remote AccountID. A remote account is therefore
                                            // resolved to any local AccountID with the same name.
                                            printReservationListData(" AND SdReservations.Other_AccountID IN (SELECT AccountID FROM " + SdlCache.GetSharedTableName("SdAccounts") + " WITH (NOLOCK) WHERE Name = " + SdlDB.SQLString(thisAccount.mName.ToString(), false) + ")", "SdReservations.Other_AccountID", thisAccount.mName);
                                            // The name is recorded only after it prints, so an
                                            // account with no reservations on one server can still
                                            // print from a later server.
                                            vRecordsChecked.Add(thisAccount.mName.ToLower());

                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (!this.GuestRadioButton.Checked)
                    {
                        foreach (Structs.AccountsStruct myAccounts in SdlCache.Accounts)
                        {
                            // The active flag is tested only together with a matching ID. When
                            // mMyComboBoxID is -1 the condition is true for every account,
                            // inactive ones included.
                            if ((myAccounts.mIsActive && mMyComboBoxID == myAccounts.mAccountID) || mMyComboBoxID == -1)
                            {
                                if ((AllRadioButton.Checked) || ((CompanyRadioButton.Checked && myAccounts.mAccountTypeID != 2 && myAccounts.mAccountTypeID != 7) ||
                                    (AccountRadioButton.Checked && (myAccounts.mAccountTypeID == 2 || myAccounts.mAccountTypeID == 7))))
                                {
                                    // Accounts with no reservations are skipped, so they produce
                                    // no empty sections. The PayResponsibility branch below has no
                                    // such check.
                                    if (resersExistOnAccount(myAccounts.mAccountID))
                                    {
                                        if (mMyComboBoxID != -1)
                                        {
                                            if (mMyComboBoxID == myAccounts.mAccountID)
                                            {
                                                printReservationListData(" AND SdReservations.Other_AccountID = " + myAccounts.mAccountID.ToString(), "SdReservations.Other_AccountID", myAccounts.mName);
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            printReservationListData(" AND SdReservations.Other_AccountID = " + myAccounts.mAccountID.ToString(), "SdReservations.Other_AccountID", myAccounts.mName);
                                        }
                                    }
                                }

                            }
                        }
                    }

                break;
                // Groups by the paying account in Agent_AccountID. It uses the same guest,
                // company, account and all choices as BookedBy, but only reads the local cache,
                // and requires accounts to be active in both modes.
                case ReportName.PayResponsibility:
                    if (this.GuestRadioButton.Checked || this.AllRadioButton.Checked)
                    {
                        // Guest here means the reservation has no Agent_AccountID.
                        printReservationListData(" AND SdReservations.Agent_AccountID IS NULL", "SdReservations.Agent_AccountID", "Guest");
                    }
                     if (!this.GuestRadioButton.Checked)
                    {
                        foreach (Structs.AccountsStruct myAccounts in SdlCache.Accounts)
                        {
                            if (myAccounts.mIsActive)
                            {
                                if ((this.AllRadioButton.Checked) || ((this.CompanyRadioButton.Checked && myAccounts.mAccountTypeID != 2 && myAccounts.mAccountTypeID != 7) ||
                                    (this.AccountRadioButton.Checked && (myAccounts.mAccountTypeID == 2 || myAccounts.mAccountTypeID == 7))))
                                {
                                    if (mMyComboBoxID != -1)
                                    {
                                        if (mMyComboBoxID == myAccounts.mAccountID)
                                        {
                                            printReservationListData(" AND SdReservations.Agent_AccountID = " + myAccounts.mAccountID.ToString(), "SdReservations.Agent_AccountID", myAccounts.mName);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        printReservationListData(" AND SdReservations.Agent_AccountID = " + myAccounts.mAccountID.ToString(), "SdReservations.Agent_AccountID", myAccounts.mName);
                                    }
                                }
                            }
                        }
                    }
                break;
                // Groups by active market categories, filtering on MarketCategoryID.
                case ReportName.UserDefined:
                    if (SdlCache.MarketCategories != null)
                    {
                        foreach (SdlMarketCategory myMarketCategory in SdlCache.MarketCategories)
                        {
                            if (myMarketCategory.IsActive)
                            {
                                if (mMyComboBoxID != -1)
                                {
                                    if (mMyComboBoxID == myMarketCategory.MarketCategoryID)
                                    {
                                        printReservationListData(" AND SdReservations.MarketCategoryID = " + myMarketCategory.MarketCategoryID.ToString(), "SdReservations.MarketCategoryID", myMarketCategory.Name);
                                        break;
                                    }
                                }
                                else
                                {
                                    printReservationListData(" AND SdReservations.MarketCategoryID = " + myMarketCategory.MarketCategoryID.ToString(), "SdReservations.MarketCategoryID", myMarketCategory.Name);
                                }
                            }
                        }
                    }
                break;
                // Groups by referral source. On the multi-server path the filter goes through a
                // subquery that maps a name to MarketCategoryID values in the shared
                // SdlMarketCategories table, and the grouping column passed is
                // SdReservations.Other_AccountID.
                case ReportName.BusinessSource:
                    if (this.ReportServersCheckBox.Checked && !string.IsNullOrEmpty(this.mActiveVenue.ReportServers))
                    {
                        // For a single chosen item the combo box text is used as the name. If no
                        // item is selected, nothing prints.
                        if (mMyComboBoxID != -1)
                        {
                            if (MyComboBox.SelectedItem != null)
                            {
                                printReservationListData(" AND SdReservations.ReferalID IN (SELECT MarketCategoryID FROM " + SdlCache.GetSharedTableName("SdlMarketCategories") + " (NOLOCK) WHERE Name = " + SdlDB.SQLString(MyComboBox.Text, false) + ")", "SdReservations.Other_AccountID", MyComboBox.Text);
                            }
                        }
                        else
                        {

                            // Referrals from the local server and every report server are gathered
                            // into one list in server order. Each entry then prints a section by
                            // name, with no duplicate-name check like the one in BookedBy.
                            List<SdlReferal> vReferals = new List<SdlReferal>();

                            List<string> vAddresses = new List<string> { SdlDB.getHostAddress() };
                            foreach (string vAddress in vAddresses.Concat(this.mActiveVenue.ReportServers.Split(new char[] { ',' }).Select(sValue => sValue.Trim()).ToList()).ToList())
                            {
                                ILordaliaServer vServer;
                                if (vAddress == SdlDB.getHostAddress())
                                {
                                    vServer = SdlDB.DBServer;
                                }
                                else
                                {
                                    vServer = SdlDB.GetDBServer(vAddress);
                                }
                                foreach (SdlReferal vReferal in vServer.LoadAllReferals1())
                                {
                                    vReferals.Add(vReferal); 
                                }
                            }

                            foreach (SdlReferal myReferal in vReferals)
                            {
                                printReservationListData(" AND SdReservations.ReferalID IN (SELECT MarketCategoryID FROM " + SdlCache.GetSharedTableName("SdlMarketCategories") + " (NOLOCK) WHERE Name = " + SdlDB.SQLString(myReferal.Name.ToString(), false) + ")", "SdReservations.Other_AccountID", myReferal.Name);
                            }
                        }
                    }
                    else if (SdlCache.Referals != null)
                    {
                        foreach (SdlReferal myMarketCategory in SdlCache.Referals)
                        {
                            if (mMyComboBoxID != -1)
                            {
                                if (mMyComboBoxID == myMarketCategory.ReferalID)
                                {
                                    printReservationListData(" AND SdReservations.ReferalID = " + myMarketCategory.ReferalID.ToString(), "SdReservations.ReferalID", myMarketCategory.Name);
                                    break;
                                }
                            }
                            else
                            {
                                printReservationListData(" AND SdReservations.ReferalID = " + myMarketCategory.ReferalID.ToString(), "SdReservations.ReferalID", myMarketCategory.Name);
                            }
                        }
                    }
                break;
                // Groups by country through a subquery on the shared contacts table. A reservation
                // falls into a section when its contact's CountryID matches. A null country cache
                // gives an empty report.
                case ReportName.Nationality:
                    if (SdlCache.Countries != null)
                    {
                        for (int i = 0; i < SdlCache.Countries.Count; i++)
                        {
                            if (mMyComboBoxID != -1)
                            {
                                if (mMyComboBoxID == SdlCache.Countries[i].ID)
                                {
                                    printReservationListData(" AND SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + SdlCache.Countries[i].ID.ToString() + ")", "SdReservations.ContactID", SdlCache.Countries[i].Name);
                                    break;
                                }
                            }
                            else
                            {
                                printReservationListData(" AND SdReservations.ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".CountryID = " + SdlCache.Countries[i].ID.ToString() + ")", "SdReservations.ContactID", SdlCache.Countries[i].Name);
                            }
                        }
                    }
                break;
                // Groups by reservation reason. This subquery names SdlReservationReasons directly
                // rather than going through GetSharedTableName.
                case ReportName.ReservationReason:
                    if (SdlCache.ReservationReasons != null)
                    {
                        for (int i = 0; i < SdlCache.ReservationReasons.Count; i++)
                        {
                            if (mMyComboBoxID != -1)
                            {
                                if (mMyComboBoxID == SdlCache.ReservationReasons[i].ReservationReasonID)
                                {
                                    printReservationListData(" AND SdReservations.ReservationReasonID IN (SELECT ReservationReasonID FROM SdlReservationReasons (NOLOCK) WHERE SdlReservationReasons.ReservationReasonID = " + SdlCache.ReservationReasons[i].ReservationReasonID.ToString() + ")", "SdReservations.ReservationReasonID", SdlCache.ReservationReasons[i].Description);
                                    break;
                                }
                            }
                            else
                            {
                                printReservationListData(" AND SdReservations.ReservationReasonID IN (SELECT ReservationReasonID FROM SdlReservationReasons (NOLOCK) WHERE SdlReservationReasons.ReservationReasonID = " + SdlCache.ReservationReasons[i].ReservationReasonID.ToString() + ")", "SdReservations.ReservationReasonID", SdlCache.ReservationReasons[i].Description);
                            }
                        }
                    }
                break;
                // Only active products that SdlCache classes as accommodation or conference are
                // listed. Each section is labelled "Name - Description".
                case ReportName.Room:
                    if (SdlCache.Products != null)
                    {
                        foreach (SdhProduct myProduct in SdlCache.Products)
                        {
                            if (myProduct.IsActive)
                            {
                                if (SdlCache.IsAccommodation(myProduct.ProductID) || SdlCache.IsConference(myProduct.ProductID))
                                {
                                    if (mMyComboBoxID != -1)
                                    {
                                        if (mMyComboBoxID == myProduct.ProductID)
                                        {
                                            printReservationListData(" AND SdReservations.ProductID = " + myProduct.ProductID.ToString(), "SdReservations.ProductID", myProduct.Name + " - " + myProduct.Description);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        printReservationListData(" AND SdReservations.ProductID = " + myProduct.ProductID.ToString(), "SdReservations.ProductID", myProduct.Name + " - " + myProduct.Description);
                                    }
                                }
                            }
                        }
                    }
                break;
                // Groups by room type. Each active accommodation or conference type becomes one
                // section covering all of its active products.
                case ReportName.RoomType:
                    if (SdlCache.ProductTypes != null)
                    {
                        foreach (SdhProductType thisProductType in SdlCache.ProductTypes)
                        {
                            if (thisProductType.IsActive)
                            {
                                if (thisProductType.IsAccommodation || thisProductType.IsConference)
                                {
                                    // Reset for each product type, so IDs from one type never leak
                                    // into the next type's list.
                                    string productIDs = "";
                                    if (mMyComboBoxID != -1)
                                    {
                                        if (mMyComboBoxID == thisProductType.ProductTypeID)
                                        {
                                            if (SdlCache.Products != null)
                                            {
                                                foreach (SdhProduct myProduct in SdlCache.Products)
                                                {
                                                    if (myProduct.IsActive && myProduct.ProductTypeID == thisProductType.ProductTypeID)
                                                    {
                                                        productIDs += myProduct.ProductID.ToString() + ",";
                                                    }
                                                }
                                            }
                                            // A type with no active products is skipped, because
                                            // its list would be empty and give "IN ()". For
                                            // example, products 4 and 9 build "4,9,", the trailing
                                            // comma is removed to give "4,9", and the filter reads
                                            // "ProductID IN (4,9)".
                                            if (productIDs.Length > 0)
                                            {
                                                productIDs = productIDs.Remove((productIDs.Length - 1), 1);
                                                printReservationListData(" AND SdReservations.ProductID IN (" + productIDs + ")", "SdReservations.ProductID", thisProductType.Name);
                                                // The break sits inside the non-empty check. If the
                                                // chosen type has no active products, the loop runs
                                                // on, but no other type can match the ID, so nothing
                                                // prints.
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (SdlCache.Products != null)
                                        {
                                            foreach (SdhProduct myProduct in SdlCache.Products)
                                            {
                                                if (myProduct.IsActive && myProduct.ProductTypeID == thisProductType.ProductTypeID)
                                                {
                                                    productIDs += myProduct.ProductID.ToString() + ",";
                                                }
                                            }
                                        }
                                        if (productIDs.Length > 0)
                                        {
                                            productIDs = productIDs.Remove((productIDs.Length - 1), 1);
                                            printReservationListData(" AND SdReservations.ProductID IN (" + productIDs + ")", "SdReservations.ProductID", thisProductType.Name);
                                        }
                                    }
                                }
                            }
                        }
                    }
                break;
                // Lists reservation types and then conference types. Both lists are keyed by ID in
                // the same combo box, so the selected item's mIsAcc flag records which list the
                // chosen ID belongs to.
                case ReportName.ReservationType:

                    // Defaults to the reservation-type list when no item is selected.
                    bool isAcc = true;
                    if (MyComboBox.SelectedItem != null)
                    {
                        isAcc = ((myComboBoxItem)MyComboBox.SelectedItem).mIsAcc;
                    }
                    if (SdlCache.ResTypes != null)
                    {
                        
                        foreach (SdlReservationType myType in SdlCache.ResTypes)
                        {
                            if (myType.IsActive)
                            {
                               
                                // Complimentary types are included only when checkBoxInclCompTypes
                                // is ticked. Non-complimentary types always pass.
                                if (!myType.IsComplimentary || (checkBoxInclCompTypes.Checked && myType.IsComplimentary))
                                {
                                    if (mMyComboBoxID != -1)
                                    {
                                        // Requiring isAcc stops a conference type that shares this
                                        // numeric ID from also matching in the reservation-type
                                        // list.
                                        if (mMyComboBoxID == myType.ReservationTypeID && isAcc)
                                        {
                                            printReservationListData(" AND SdReservations.ReservationTypeID = " + myType.ReservationTypeID.ToString(), "SdReservations.ReservationTypeID", myType.Description);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        printReservationListData(" AND SdReservations.ReservationTypeID = " + myType.ReservationTypeID.ToString(), "SdReservations.ReservationTypeID", myType.Description);
                                    }
                                }
                            }
                        }
                        // Conference types are loaded from the server on every run, not from the
                        // cache. This load sits inside the ResTypes null check, so a null ResTypes
                        // cache skips conference types as well.
                        SdlConferenceTypes vSdlConferenceTypes = SdlDB.DBServer.LoadConferenceTypes();
                        if (vSdlConferenceTypes.ConferenceTypes != null)
                        {
                            foreach (SdlConferenceType thisType in vSdlConferenceTypes.ConferenceTypes)
                            {
                                if (thisType.IsActive && thisType.IsActive)
                                {
                                    if (mMyComboBoxID != -1)
                                    {
                                        // The mirror of the isAcc test above: a conference type
                                        // matches only when the chosen item came from the
                                        // conference list.
                                        if (mMyComboBoxID == thisType.ConferenceTypeID && !isAcc)
                                        {
                                            printReservationListData(" AND SdReservations.ConferenceTypeID = " + thisType.ConferenceTypeID.ToString(), "SdReservations.ConferenceTypeID", thisType.Name);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        printReservationListData(" AND SdReservations.ConferenceTypeID= " + thisType.ConferenceTypeID.ToString(), "SdReservations.ConferenceTypeID", thisType.Name);
                                    }
                                }
                            }
                        }
                    }
                break;
                // Groups by active reservation statuses, filtering on ReservationStatusID.
                case ReportName.ReservationStatuses:
                    if (SdlCache.ReservationStatuses != null)
                    {
                        foreach (SdlReservationStatus thisStatus in SdlCache.ReservationStatuses)
                        {
                            if (thisStatus.IsActive)
                            {
                                if (mMyComboBoxID != -1)
                                {
                                    if (mMyComboBoxID == thisStatus.ReservationStatusID)
                                    {
                                        printReservationListData(" AND SdReservations.ReservationStatusID = " + thisStatus.ReservationStatusID.ToString(), "SdReservations.ReservationStatusID", thisStatus.Description);
                                        break;
                                    }
                                }
                                else
                                {
                                    printReservationListData(" AND SdReservations.ReservationStatusID = " + thisStatus.ReservationStatusID.ToString(), "SdReservations.ReservationStatusID", thisStatus.Description);
                                }
                            }
                        }
                    }
                break;
                // Groups by province or state within the country chosen in CountryComboBox. That
                // combo box must have a selected item, because it is cast and read directly.
                // SdlCache.Countries is iterated here without a null check.
                case ReportName.ProvinceState:
                    foreach (SdlCountry thisCountry in SdlCache.Countries)
                    {
                        if (thisCountry.ID == ((myComboBoxItem)CountryComboBox.SelectedItem).mID)
                        {
                            // Known divisions of the country print first, matched on the contact's
                            // AddressPostalProv text against the division name.
                            if (thisCountry.HasDivisions)
                            {
                                foreach (SdlDivision thisDivision in thisCountry.divisions)
                                {
                                    if (mMyComboBoxID != -1)
                                    {
                                        if (mMyComboBoxID == thisDivision.ID)
                                        {
                                            printReservationListData(" AND SdReservations.ReservationID IN (SELECT ReservationID FROM SdReservations (NOLOCK) WHERE ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalProv IS NOT NULL AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalProv =" + SdlDB.SQLString(thisDivision.Name, false) + "))", "", thisDivision.Name);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        printReservationListData(" AND SdReservations.ReservationID IN (SELECT ReservationID FROM SdReservations (NOLOCK) WHERE ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE AddressPostalProv IS NOT NULL AND AddressPostalProv =" + SdlDB.SQLString(thisDivision.Name, false) + "))", "", thisDivision.Name);
                                    }
                                }
                            }

                            // This break leaves the countries loop once the chosen country's
                            // divisions have been handled. A single chosen division therefore
                            // never reaches the free-text query below.
                            if (mMyComboBoxID != -1)
                            {
                                break;
                            }
                            else
                            {
                                ILordaliaServer ds = SdlDB.DBServer;
                                // When listing all, this query collects province text typed on
                                // contacts in this country that is not a known SdlProvinces name.
                                // GROUP BY returns each distinct value once, and empty strings are
                                // excluded by the LEN check.
                                DataSet dsDataSet1 = ds.GetDataSet1("SELECT AddressPostalProv FROM SdContacts WHERE AddressPostalProv IS NOT NULL AND LEN(AddressPostalProv) > 0 AND AddressPostalCntryID=" + thisCountry.ID.ToString() + " AND AddressPostalProv NOT IN (SELECT Name FROM SdlProvinces) GROUP BY AddressPostalProv;");
                                if (dsDataSet1 != null && dsDataSet1.Tables != null && dsDataSet1.Tables.Count > 0)
                                {
                                    foreach (DataTable thisTable in dsDataSet1.Tables)
                                    {
                                        if (thisTable.Rows != null && thisTable.Rows.Count > 0)
                                        {
                                            foreach (DataRow thisRow in thisTable.Rows)
                                            {
                                                // Each free-text province value becomes its own
                                                // section, labelled with the raw text and matched
                                                // exactly.
                                                printReservationListData(" AND SdReservations.ReservationID IN (SELECT ReservationID FROM SdReservations (NOLOCK) WHERE ContactID IN (SELECT ContactID FROM " + SdlCache.GetSharedTableName("SdContacts") + " (NOLOCK) WHERE " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalProv IS NOT NULL AND " + SdlCache.GetSharedTableName("SdContacts") + ".AddressPostalProv =" + SdlDB.SQLString(thisRow[0].ToString(), false) + "))", "", thisRow[0].ToString());
                                            }
                                        }
                                    }
                                }
                                // Only the first country whose ID matches is processed.
                                break;
                            }


                        }
                    }
                break;
                case ReportName.ReservationList:
                    // A single section with no extra filter, ordered or grouped by ReservationID.
                    printReservationListData("", "SdReservations.ReservationID", "");
                break;
                case ReportName.RevenueList:
                    // Three sections in a fixed order: reservation revenue by arrival date,
                    // account revenue by AccountID, then casual sales. The dataType argument
                    // selects which transaction filter the section uses.
                    printTransactionListData("", "SdReservations.DateArrival", "Reservations", dataType.Reservations);
                    printTransactionListData("", "SdTransactions_1.AccountID", "Accounts", dataType.Accounts);
                    printTransactionListData("", "SdTransactions_1.ReservationID", "Casual Sales", dataType.CasualSale);
                break;
                case ReportName.RevenueListCustom:
                    // The same three sections as RevenueList, through the Custom print routine.
                    printTransactionListDataCustom("", "SdReservations.DateArrival", "Reservations", dataType.Reservations);
                    printTransactionListDataCustom("", "SdTransactions_1.AccountID", "Accounts", dataType.Accounts);
                    printTransactionListDataCustom("", "SdTransactions_1.ReservationID", "Casual Sales", dataType.CasualSale);
                break;
                case ReportName.RevenueListCMS:
                    // Limited to reservations that have a Conf_ReservationID, printed as one
                    // reservations section with a blank label.
                    printTransactionListData(" AND SdReservations.Conf_ReservationID IS NOT NULL", "SdReservations.DateArrival", "", dataType.Reservations);
                break;
                case ReportName.RevenueListCMSCustom:
                    printTransactionListDataCustom(" AND SdReservations.Conf_ReservationID IS NOT NULL", "SdReservations.DateArrival", "", dataType.Reservations);
                break;
                case ReportName.OwnWebsite:
                    // One section per venue from getVenueNamesOnReservations. That list always
                    // includes the active venue.
                    foreach (VenueNameID vVenueNameID in getVenueNamesOnReservations()) 
                    {
                        // A reservation belongs to a venue when its FromVenueID is that venue, or,
                        // when FromVenueID is null, when its own VenueID is. It must also be
                        // flagged FromOwnWebsite and have a WebResNumber containing "S-". For
                        // example, VenueID 3 gives "FromVenueID = 3" and "VenueID = 3".
                        string query = " AND ((SdReservations.FromVenueID IS NOT NULL AND " + "SdReservations.FromVenueID = " + vVenueNameID.VenueID + ") OR  (" +
                           "SdReservations.FromVenueID IS NULL AND SdReservations.VenueID = " + vVenueNameID.VenueID + ")) AND FromOwnWebsite = " + SdlDB.SQLBoolean(true) + "AND WebResNumber IS NOT NULL AND WebResNumber LIKE '%S-%'";

                        printReservationListData(query, "SdReservations.FromVenueID", vVenueNameID.Name);
                    }
                break;

            }

            return tString;
        }


        /// <summary>
        /// Returns the name and ID of each venue that reservations in the current date window came
        /// from, plus the active venue. Rows come from the local database, and names are resolved
        /// through PMS2WEB.GetVenueNamesFromSHD.
        /// </summary>
        private List<VenueNameID> getVenueNamesOnReservations()
        {
            List<VenueNameID> vVenueNameIDs = new List<VenueNameID>();

            // Returns one row per reservation with no DISTINCT, so the same FromVenueID can appear
            // many times in the ID array.
            string resWhere = "select FromVenueID from SdReservations (NOLOCK)";

            // The date radio buttons pick which column the window applies to. Arrival, departure
            // and capture date must each fall within [start, end]. Arrival-and-stay-over matches
            // any stay that departs after the start and arrives on or before the end, so it
            // catches overlapping stays.
            if (radioButtonArrival.Checked)
            {
                resWhere += " WHERE SdReservations.DateArrival>=@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonArrAndStayOver.Checked)
            {
                resWhere += " WHERE SdReservations.DateDepart>@DateArrival AND SdReservations.DateArrival<=@DateDepart";
            }
            else if (radioButtonDeparture.Checked)
            {
                resWhere += " WHERE SdReservations.DateDepart>=@DateArrival AND SdReservations.DateDepart<=@DateDepart";
            }
            else if (radioButtonCaptureDate.Checked)
            {
                resWhere += " WHERE SdReservations.DateCreated>=@DateArrival AND SdReservations.DateCreated<=@DateDepart";
            }

            // Keeps only active, non-conference-room, non-no-show, non-temporary reservations at
            // the active venue whose status ID is not 5 and that have a FromVenueID.
            // getStatusWhereString adds further conditions.
            resWhere += " AND SdReservations.IsActive=" + SdlDB.SQLBoolean(true) + " AND SdReservations.IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND " +
                "SdReservations.NoShow=" + SdlDB.SQLBoolean(false) + " AND SdReservations.TempStorage=" + SdlDB.SQLBoolean(false) + " AND SdReservations.ReservationStatusID <>" +
                5.ToString() + " AND SdReservations.VenueID=" + SdlCache.ActiveVenueID.ToString() + " AND SdReservations.FromVenueID IS NOT NULL" + getStatusWhereString();

            Structs.DBParam myParam;
            List<Structs.DBParam> paramList = new List<Structs.DBParam>();
            // Both parameters are always bound, to mStartDate and mEndDate, whichever date column
            // the chosen window uses.
            myParam = new Structs.DBParam();
            myParam.Name = "@DateArrival";
            myParam.DBType = System.Data.DbType.DateTime;
            myParam.Value = mStartDate;
            paramList.Add(myParam);
            myParam = new Structs.DBParam();
            myParam.Name = "@DateDepart";
            myParam.DBType = System.Data.DbType.DateTime;
            myParam.Value = mEndDate;
            paramList.Add(myParam);

            DataTable vDataTable = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(resWhere, paramList));

            // The array is sized from the row count, and each slot is filled from the first column
            // of its row through SdlDB.SQLGetId.
            int[] vFromVenueIDs = new int[vDataTable.Rows.Count];
            if (vDataTable != null && vDataTable.Rows != null && vDataTable.Rows.Count>0)
            {
                for (int i = 0; i < vDataTable.Rows.Count; i++)
                {
                    vFromVenueIDs[i] = SdlDB.SQLGetId(vDataTable.Rows[i][0]);
                }

                string[] vNames;
                // Only runs when the lookup reports success. Otherwise no remote names are added
                // and only the active venue is returned.
                if (SdlDB.PMS2WEB.GetVenueNamesFromSHD(vFromVenueIDs, out vNames))
                {
                    if (vNames != null && vNames.Length > 0)
                    {
                        for (int i = 0; i < vNames.Length; i++)
                        {
                            // Each returned entry is expected as "id,name". For example,
                            // "12,Lakeside" gives VenueID 12 and Name "Lakeside". Any text after a
                            // second comma is dropped.
                            string[] vNameID = vNames[i].Split(new char[] { ',' });
                            if (vNameID != null && vNameID.Length > 1)
                            {
                                VenueNameID vVenueNameID;
                                vVenueNameID = new VenueNameID();
                                vVenueNameID.Name = vNameID[1];
                                int vVenueID;
                                // Entries with fewer than two parts, or whose first part is not an
                                // integer, are skipped.
                                if (int.TryParse(vNameID[0], out vVenueID))
                                {
                                    vVenueNameID.VenueID = vVenueID;
                                    vVenueNameIDs.Add(vVenueNameID);
                                }
                            }
                        }
                    }
                }
            }

            // Checks whether the active venue is already among the resolved venues, so it is never
            // listed twice.
            bool vAdded = false;
            for (int i = 0; i < vVenueNameIDs.Count; i++)
            {
                if (vVenueNameIDs[i].VenueID == SdlCache.ActiveVenueID)
                {
                    vAdded = true;
                }
            }

            // Guarantees the active venue is always in the list, using the cached name, even when
            // no reservations came from elsewhere or the name lookup failed.
            if (!vAdded)
            {
                VenueNameID vVenueNameID;
                vVenueNameID = new VenueNameID();
                vVenueNameID.Name = SdlCache.ActiveVenueName;
                vVenueNameID.VenueID = SdlCache.ActiveVenueID;
                vVenueNameIDs.Add(vVenueNameID);
            }




            return vVenueNameIDs;
        }

        /// <summary>
        /// Returns a transaction filter fragment for the given dataType; any other value gives an
        /// empty string. The fragments refer to the alias SdTransactions_1, so they only work
        /// inside a query that defines it.
        /// </summary>
        private string getTranSQL(dataType pDataType)
        {
            string myString = "";

            if (pDataType == dataType.Reservations)
            {
                // Reservation revenue covers transactions tied to a reservation and correlated
                // with SdTransactions_1 on ReservationID.
                myString = " AND SdTransactions.ReservationID IS NOT NULL" + " AND SdTransactions.ReservationID=SdTransactions_1.ReservationID";
            }
            else if (pDataType == dataType.CasualSale)
            {
                // Casual sales have neither a reservation nor an account. They are correlated on
                // TransactionID only for the RevenueListCustom report.
                myString = " AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NULL";
                if (mReportName == ReportName.RevenueListCustom)
                {
                    myString += " AND SdTransactions.TransactionID=SdTransactions_1.TransactionID";
                }
            }
            else if (pDataType == dataType.Accounts)
            {
                // Account revenue covers transactions with an account but no reservation,
                // correlated with SdTransactions_1 on AccountID.
                myString = " AND SdTransactions.ReservationID IS NULL AND SdTransactions.AccountID IS NOT NULL AND SdTransactions.AccountID=SdTransactions_1.AccountID";
            }

            return myString;
        }
    }
}
