/*
 * Keeps a catalogue of application permissions built in code, and reads, checks and rewrites
 * per-user grants stored as link rows in SxUserAppSecurity. LoadAll returns the catalogue as
 * AppSecurityInfo values in ascending ID order, while the lookup, read and write methods here
 * consult SdlCache.AppSecurities rather than calling LoadAll. A permission check finds the user in
 * SdlCache.Users, lets super users and IDs below one through, and otherwise counts matching rows.
 * Grants come in two shapes: a bool list aligned by position with SdlCache.AppSecurities, and a
 * plain list of IDs, and the flag shape only holds up if the cache keeps the same order between a
 * read and the following write. Both write methods delete all of the user's rows first, then
 * insert one row per grant and take each LinkID from SdlSequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DatabaseHandlers.DatabaseInterface;
using static BelraBex.Structs;
using SBase;
using System.Data.SqlClient;
using System.Data.Common;

namespace BelraBex
{
    /// <summary>
    /// Holds the catalogue of application permissions and the checks and reads and writes of
    /// per-user grants in the SxUserAppSecurity table. A grant is one row linking a UserID to an
    /// AppSecuretyID.
    /// </summary>
    public class SdhUserSecurity
    {
        /// <summary>
        /// Builds the full permission catalogue. The numeric IDs are what SxUserAppSecurity stores
        /// and what callers pass to UserMayExecute, so an existing ID must never be renumbered or
        /// reused for a different meaning. Each block of a hundred belongs to one header, for
        /// example 100-116 for Accounting and 1000-1023 for POS. New entries go into the matching
        /// block.
        /// </summary>
        public static List<AppSecurityInfo> LoadAll()
        {
            // The list is built fresh on every call and nothing in this file keeps it, so a caller
            // that changes the returned list does not affect later calls.
            List<AppSecurityInfo> list = new List<AppSecurityInfo>();
            // A single variable is refilled and added for every entry. This works only because
            // AppSecurityInfo is a struct, so each list.Add stores its own copy of the current
            // field values.
            AppSecurityInfo i = new AppSecurityInfo();
            
            // Accounting List
            
            i.mAppSecuretyID = 100;
            // Each entry from 100 to 116 repeats this exact header text, so anything that groups
            // entries by header sees them as one group only while the spelling stays identical.
            i.mHeader = "Accounting Tab";
            // This is the tab-level entry for the block. The checks in this class test exact IDs
            // only, so holding 100 grants none of 101 to 116, and holding any of those does not
            // imply 100.
            i.mName = "Accounting";
            i.mDescription = "Access functions under the Accounting tab";
            list.Add(i);

            i.mAppSecuretyID = 101;
            // All four fields are set again for every entry, so nothing from the previous entry
            // carries over into the next one that is added.
            i.mHeader = "Accounting Tab";
            i.mName = "Day-end";
            i.mDescription = "Process a Day-end";
            list.Add(i);

            i.mAppSecuretyID = 102;
            i.mHeader = "Accounting Tab";
            i.mName = "Debtors";
            i.mDescription = "Manage all debtors";
            list.Add(i);

            i.mAppSecuretyID = 103;
            i.mHeader = "Accounting Tab";
            i.mName = "Map GL codes";
            i.mDescription = "Map accounting system GL codes for export to accounting";
            list.Add(i);

            i.mAppSecuretyID = 104;
            i.mHeader = "Accounting Tab";
            i.mName = "Month-end";
            i.mDescription = "Process a selected month";
            list.Add(i);

            i.mAppSecuretyID = 105;
            i.mHeader = "Accounting Tab";
            i.mName = "Refunds";
            i.mDescription = "View and process all refunds due";
            list.Add(i);

            i.mAppSecuretyID = 106;
            i.mHeader = "Accounting Tab";
            // The name Reports is reused under Accounting, Front Desk and Reservations Tab (106,
            // 307 and 611), so a name alone does not identify an entry, and the ID does.
            i.mName = "Reports";
            i.mDescription = "Debtors only reports";
            list.Add(i);

            i.mAppSecuretyID = 107;
            i.mHeader = "Accounting Tab";
            i.mName = "Budgets";
            i.mDescription = "Budgets";
            list.Add(i);

            i.mAppSecuretyID = 108;
            i.mHeader = "Accounting Tab";
            i.mName = "Open Balance";
            i.mDescription = "Enter an opening balance for a selected month-end";
            list.Add(i);

            i.mAppSecuretyID = 109;
            i.mHeader = "Accounting Tab";
            i.mName = "GL Open Balance";
            i.mDescription = "Enter a GL opening balance for a selected month-end";
            list.Add(i);

            i.mAppSecuretyID = 110;
            i.mHeader = "Accounting Tab";
            // 110 and 113 are separate IDs, so a user granted credit notes still fails a check for
            // reversing them unless 113 has its own row.
            i.mName = "Credit Notes";
            i.mDescription = "May issue credit notes";
            list.Add(i);

            i.mAppSecuretyID = 111;
            i.mHeader = "Accounting Tab";
            i.mName = "Accounting Close & Post";
            i.mDescription = "Process exports to your accounting system";
            list.Add(i);

            i.mAppSecuretyID = 112;
            i.mHeader = "Accounting Tab";
            i.mName = "Cash-up Management";
            i.mDescription = "Open Cash-up Management";
            list.Add(i);

            i.mAppSecuretyID = 113;
            i.mHeader = "Accounting Tab";
            i.mName = "Reverse Credit Notes";
            i.mDescription = "May reverse credit notes";
            list.Add(i);

            i.mAppSecuretyID = 114;
            i.mHeader = "Accounting Tab";
            i.mName = "Overdue Day-ends";
            i.mDescription = "May log in if system is locked to do Day-end";
            list.Add(i);

            i.mAppSecuretyID = 115;
            i.mHeader = "Accounting Tab";
            i.mName = "Invoice debtor transactions";
            i.mDescription = "Invoice debtor transactions (excluding payments and refunds) ";
            list.Add(i);

            i.mAppSecuretyID = 116;
            i.mHeader = "Accounting Tab";
            i.mName = "Re-allocate Debtor Transactions";
            i.mDescription = "May re-allcoate debtor transactions from one debtor to another";
            list.Add(i);
            // Calendar
            
            i.mAppSecuretyID = 200;
            // Calendar covers 200 to 206, seven entries, and its header text has no Tab suffix,
            // unlike Accounting Tab and Front Desk Tab.
            i.mHeader = "Calendar";
            i.mName = "Add to a group";
            i.mDescription = "Add the reservation to a group";
            list.Add(i);

            i.mAppSecuretyID = 201;
            i.mHeader = "Calendar";
            i.mName = "Convert to a group reservation";
            i.mDescription = "Convert a single reservation to a group";
            list.Add(i);

            i.mAppSecuretyID = 202;
            i.mHeader = "Calendar";
            i.mName = "Make this the master room";
            i.mDescription = "Allocate the selected room as the master room for the reservation";
            list.Add(i);

            i.mAppSecuretyID = 203;
            i.mHeader = "Calendar";
            i.mName = "Move reservation";
            i.mDescription = "Move a reservation from one room to another";
            list.Add(i);

            i.mAppSecuretyID = 204;
            i.mHeader = "Calendar";
            i.mName = "Open group";
            i.mDescription = "Open group reservation";
            list.Add(i);

            i.mAppSecuretyID = 205;
            i.mHeader = "Calendar";
            i.mName = "Open guest";
            i.mDescription = "Open guest reservation";
            list.Add(i);

            i.mAppSecuretyID = 206;
            i.mHeader = "Calendar";
            i.mName = "Remove from group";
            i.mDescription = "Remove the selected reservation from a group and convert it to a single reservation";
            list.Add(i);

            // Front desk
            
            i.mAppSecuretyID = 300;
            // Front Desk Tab runs from 300 to 315 with no gaps, sixteen entries in all.
            i.mHeader = "Front Desk Tab";
            i.mName = "Cash-up";
            i.mDescription = "Cash-up individual user";
            list.Add(i);

            i.mAppSecuretyID = 301;
            i.mHeader = "Front Desk Tab";
            // 301 is independent of 300, and no rule in this class makes one grant imply the
            // other.
            i.mName = "Cash-up consolidated";
            i.mDescription = "Cash-up other users or consolidate all users in one Cash-up";
            list.Add(i);

            i.mAppSecuretyID = 302;
            i.mHeader = "Front Desk Tab";
            i.mName = "Check-in";
            i.mDescription = "View and process all reservations due to check-in today";
            list.Add(i);

            i.mAppSecuretyID = 303;
            i.mHeader = "Front Desk Tab";
            i.mName = "Check-out";
            i.mDescription = "View and process all reservations due for checkout today";
            list.Add(i);

            i.mAppSecuretyID = 304;
            i.mHeader = "Front Desk Tab";
            // The tab-access entry here is 304. It sits in ID order among the others rather than
            // opening the block as 100 does for Accounting.
            i.mName = "Front desk";
            i.mDescription = "Access functions under the Front Desk tab";
            list.Add(i);

            i.mAppSecuretyID = 305;
            i.mHeader = "Front Desk Tab";
            i.mName = "Invoice setup";
            i.mDescription = "Set up summary rules when printing invoices - this will serve as the venue's settings";
            list.Add(i);

            i.mAppSecuretyID = 306;
            i.mHeader = "Front Desk Tab";
            i.mName = "No-show";
            i.mDescription = "View and process all no show reservations";
            list.Add(i);

            i.mAppSecuretyID = 307;
            i.mHeader = "Front Desk Tab";
            i.mName = "Reports";
            i.mDescription = "Front desk only reports";
            list.Add(i);

            i.mAppSecuretyID = 308;
            i.mHeader = "Front Desk Tab";
            i.mName = "Sales";
            i.mDescription = "Record sales against a reservation or a casual sale";
            list.Add(i);

            i.mAppSecuretyID = 309;
            i.mHeader = "Front Desk Tab";
            i.mName = "Un-invoiced";
            i.mDescription = "View and process all un-invoiced reservations";
            list.Add(i);

            i.mAppSecuretyID = 310;
            i.mHeader = "Front Desk Tab";
            i.mName = "Permit check-out with balance";
            i.mDescription = "Permitted to check-out a guest even if an outstanding balance exists";
            list.Add(i);
            
            i.mAppSecuretyID = 311;
            i.mHeader = "Front Desk Tab";
            i.mName = "Daily Dashboard";
            i.mDescription = "Allow access to Daily Dashboard";
            list.Add(i);

            // 311 and 312 are independent IDs, so a user holding only 312 passes checks for 312
            // and still fails checks for 311.
            i.mAppSecuretyID = 312;
            i.mHeader = "Front Desk Tab";
            i.mName = "Include Daily Dashboard figures";
            i.mDescription = "View figures on Daily Dashboard";
            list.Add(i);

            i.mAppSecuretyID = 313;
            i.mHeader = "Front Desk Tab";
            i.mName = "POS Transactions";
            i.mDescription = "May change or reverse POS items posted to a reservation";
            list.Add(i);

            i.mAppSecuretyID = 314;
            i.mHeader = "Front Desk Tab";
            i.mName = "Foreign Exchange";
            i.mDescription = "Ability to Edit and Set Exchange Rates";
            list.Add(i);

            i.mAppSecuretyID = 315;
            i.mHeader = "Front Desk Tab";
            i.mName = "Cash-up Adjust Cash Denomination";
            i.mDescription = "May adjust cash denomination amounts on Cash-up";
            list.Add(i);

            // General
            
            i.mAppSecuretyID = 400;
            // General Tab holds 400 to 406, and its tab-access entry is 402.
            i.mHeader = "General Tab";
            i.mName = "All reports";
            // Like every entry, 400 is matched by exact ID in UserMayExecute, so it has no effect
            // on checks for the per-tab report entries 106, 307, 611 or 907.
            i.mDescription = "Ability to access all reports within the system";
            list.Add(i);

            i.mAppSecuretyID = 401;
            i.mHeader = "General Tab";
            i.mName = "Birthdays and anniversary";
            i.mDescription = "View contacts birthdays and anniversary and send email";
            list.Add(i);

            i.mAppSecuretyID = 402;
            i.mHeader = "General Tab";
            i.mName = "General";
            i.mDescription = "Access functions under the General tab";
            list.Add(i);

            i.mAppSecuretyID = 403;
            i.mHeader = "General Tab";
            i.mName = "Interfaces";
            i.mDescription = "View information posted via the telephone and/or POS system";
            list.Add(i);

            i.mAppSecuretyID = 404;
            i.mHeader = "General Tab";
            i.mName = "Search";
            i.mDescription = "Search reservation information";
            list.Add(i);

            i.mAppSecuretyID = 405;
            i.mHeader = "General Tab";
            i.mName = "Surveys";
            i.mDescription = "View guest surveys";
            list.Add(i);

            i.mAppSecuretyID = 406;
            i.mHeader = "General Tab";
            i.mName = "Marketing";
            i.mDescription = "Ability to SMS and Email multiple guests simultaneously";
            list.Add(i);

            // Reservations
            
            i.mAppSecuretyID = 500;
            // The header Reservations, covering 500 to 527, is a different string from
            // Reservations Tab at 600 to 616, so the two blocks stay apart wherever headers are
            // compared.
            i.mHeader = "Reservations";
            i.mName = "Booked by - change";
            i.mDescription = "Change the booked by entity";
            list.Add(i);

            i.mAppSecuretyID = 501;
            i.mHeader = "Reservations";
            i.mName = "Booked by contact - change";
            i.mDescription = "Select a different contact person for the travel agent, tour operator or corporate company selected";
            list.Add(i);

            i.mAppSecuretyID = 502;
            i.mHeader = "Reservations";
            i.mName = "Booked by - rate";
            i.mDescription = "Select a different rate that will apply for this reservation";
            list.Add(i);

            i.mAppSecuretyID = 503;
            i.mHeader = "Reservations";
            i.mName = "Cancel";
            i.mDescription = "Cancel the reservation selected";
            list.Add(i);

            i.mAppSecuretyID = 504;
            i.mHeader = "Reservations";
            i.mName = "Define Account";
            i.mDescription = "Define a new travel agent, tour operator or corporate company";
            list.Add(i);

            i.mAppSecuretyID = 505;
            i.mHeader = "Reservations";
            i.mName = "Define Account Contact";
            i.mDescription = "Define a new contact person for the travel agent, tour operator or corporate company";
            list.Add(i);

            i.mAppSecuretyID = 506;
            i.mHeader = "Reservations";
            i.mName = "Edit Account";
            i.mDescription = "Edit a travel agent, tour operator or corporate company";
            list.Add(i);

            i.mAppSecuretyID = 507;
            i.mHeader = "Reservations";
            i.mName = "Edit Account Contact";
            i.mDescription = "Edit a contact linked to a travel agent, tour operator or corporate company";
            list.Add(i);

            i.mAppSecuretyID = 508;
            i.mHeader = "Reservations";
            i.mName = "Groups - add members";
            i.mDescription = "Add existing reservations to the group selected";
            list.Add(i);

            i.mAppSecuretyID = 509;
            i.mHeader = "Reservations";
            i.mName = "Groups - cancel";
            i.mDescription = "Cancel all reservation within a group";
            list.Add(i);

            i.mAppSecuretyID = 510;
            i.mHeader = "Reservations";
            i.mName = "Groups - change allocations";
            i.mDescription = "Change the allocation of transactions within a group";
            list.Add(i);

            i.mAppSecuretyID = 511;
            i.mHeader = "Reservations";
            // 511 and 512 have the same descriptions as 807 and 808 under Transactions. They are
            // distinct IDs and are granted and checked separately.
            i.mName = "Groups - generate accommodation transactions";
            i.mDescription = "Manually generate accommodation transactions if they don’t exist using the rate selected";
            list.Add(i);

            i.mAppSecuretyID = 512;
            i.mHeader = "Reservations";
            i.mName = "Groups - generate override rate";
            i.mDescription = "Manually generate accommodation transactions if they don’t exist using the rate selected with ability to override the rate";
            list.Add(i);

            i.mAppSecuretyID = 513;
            i.mHeader = "Reservations";
            i.mName = "No-Show";
            i.mDescription = "Remove the reservation from the calendar screen and record as a no show";
            list.Add(i);

            i.mAppSecuretyID = 514;
            i.mHeader = "Reservations";
            i.mName = "Payment responsible - change";
            i.mDescription = "Change the payment responsible entity";
            list.Add(i);

            i.mAppSecuretyID = 515;
            i.mHeader = "Reservations";
            i.mName = "Payment responsible contact - change";
            i.mDescription = "Select a different contact person for the travel agent, tour operator or corporate company selected";
            list.Add(i);

            i.mAppSecuretyID = 516;
            i.mHeader = "Reservations";
            i.mName = "Split";
            i.mDescription = "Create a group by splitting the reservation between two or more rooms";
            list.Add(i);

            i.mAppSecuretyID = 517;
            i.mHeader = "Reservations";
            i.mName = "Copy";
            i.mDescription = "Copy a reservation's details";
            list.Add(i);

            i.mAppSecuretyID = 518;
            i.mHeader = "Reservations";
            i.mName = "Change checked-out reservation status";
            i.mDescription = "Once reservation is checked out, user may change the status back to another status.";
            list.Add(i);

            i.mAppSecuretyID = 519;
            i.mHeader = "Reservations";
            i.mName = "Open";
            i.mDescription = "Open the reservation screen, group reservation screen, conference screen and transaction screen.";
            list.Add(i);

            i.mAppSecuretyID = 520;
            i.mHeader = "Reservations";
            i.mName = "Change reservation to active-out";
            i.mDescription = "User may change reservation statuses to active-out.";
            list.Add(i);

            i.mAppSecuretyID = 521;
            i.mHeader = "Reservations";
            i.mName = "Allow HTML documents to be edited";
            i.mDescription = "User may edit HTML documents.";
            list.Add(i);

            i.mAppSecuretyID = 522;
            i.mHeader = "Reservations";
            i.mName = "Allow HTML documents to be deleted";
            i.mDescription = "User may delete HTML documents.";
            list.Add(i);

            // 523 is not assigned in this block.
            i.mAppSecuretyID = 524;
            i.mHeader = "Reservations";
            // 524 under Reservations is a separate grant from 1100, the Channel Management tab
            // entry at the end of the list.
            i.mName = "Channel Management Upload";
            i.mDescription = "User may upload information to channels.";
            list.Add(i);

            i.mAppSecuretyID = 525;
            i.mHeader = "Reservations";
            i.mName = "Transaction Screen";
            i.mDescription = "View reservation transaction screen";
            list.Add(i);

            i.mAppSecuretyID = 526;
            i.mHeader = "Reservations";
            // 526 and 527 are separate IDs, so a user can hold either one without the other.
            i.mName = "Virtual Credit Card Details";
            i.mDescription = "May View Virtual Credit Card Details";
            list.Add(i);

            i.mAppSecuretyID = 527;
            i.mHeader = "Reservations";
            i.mName = "CVV Number";
            i.mDescription = "May View CVV Number";
            list.Add(i);

            // Reservations Tab

            i.mAppSecuretyID = 600;
            // Reservations Tab runs from 600 to 616 with no gaps, and its tab-access entry is 612.
            i.mHeader = "Reservations Tab";
            i.mName = "All reservations";
            i.mDescription = "View all reservations except reservations that are checked-out";
            list.Add(i);

            i.mAppSecuretyID = 601;
            i.mHeader = "Reservations Tab";
            i.mName = "Allocations";
            i.mDescription = "Manage allocations";
            list.Add(i);

            i.mAppSecuretyID = 602;
            i.mHeader = "Reservations Tab";
            i.mName = "Book at other venue";
            i.mDescription = "Book in real-time at other venues";
            list.Add(i);

            i.mAppSecuretyID = 603;
            i.mHeader = "Reservations Tab";
            i.mName = "Cancelled reservations";
            i.mDescription = "View all cancelled reservations with the ability to restore";
            list.Add(i);

            i.mAppSecuretyID = 604;
            i.mHeader = "Reservations Tab";
            i.mName = "Deposit Tracking";
            i.mDescription = "View and process all reservations with outstanding deposits";
            list.Add(i);

            i.mAppSecuretyID = 605;
            i.mHeader = "Reservations Tab";
            i.mName = "Groups";
            i.mDescription = "Record a group reservation";
            list.Add(i);

            i.mAppSecuretyID = 606;
            i.mHeader = "Reservations Tab";
            i.mName = "Internet sync";
            i.mDescription = "Synchronise with the Internet real-time system";
            list.Add(i);

            i.mAppSecuretyID = 607;
            i.mHeader = "Reservations Tab";
            i.mName = "New Internet reservations";
            i.mDescription = "New Internet reservations received";
            list.Add(i);

            i.mAppSecuretyID = 608;
            i.mHeader = "Reservations Tab";
            i.mName = "New reservation";
            i.mDescription = "Record a new single or group reservation using a wizard";
            list.Add(i);

            i.mAppSecuretyID = 609;
            i.mHeader = "Reservations Tab";
            i.mName = "Print calendar screen";
            i.mDescription = "Print the calendar screen displayed";
            list.Add(i);

            i.mAppSecuretyID = 610;
            i.mHeader = "Reservations Tab";
            i.mName = "Quotes";
            i.mDescription = "Manage quotations";
            list.Add(i);

            i.mAppSecuretyID = 611;
            i.mHeader = "Reservations Tab";
            i.mName = "Reports";
            i.mDescription = "Reservation only reports";
            list.Add(i);

            i.mAppSecuretyID = 612;
            i.mHeader = "Reservations Tab";
            i.mName = "Reservations tab";
            i.mDescription = "Access all functions under the reservations tab";
            list.Add(i);

            i.mAppSecuretyID = 613;
            i.mHeader = "Reservations Tab";
            i.mName = "Waitlists";
            i.mDescription = "Manage waitlist reservations";
            list.Add(i);

            i.mAppSecuretyID = 614;
            i.mHeader = "Reservations Tab";
            i.mName = "Out of Service";
            i.mDescription = "Manage out of service rooms";
            list.Add(i);

            i.mAppSecuretyID = 615;
            i.mHeader = "Reservations Tab";
            i.mName = "May update Web Ref Number";
            i.mDescription = "Allow user to update Web Ref number on a reservation";
            list.Add(i);

            i.mAppSecuretyID = 616;
            i.mHeader = "Reservations Tab";
            // 616 here and 804 under Transactions differ in name only by letter case, Deposit
            // Invoice against Deposit invoice, but they are separate grants.
            i.mName = "Deposit Invoice";
            i.mDescription = "Allow user to generate the deposit invoice on a reservation";
            list.Add(i);

            // Setup and admin
            
            i.mAppSecuretyID = 700;
            // Setup and Admin Tab holds 700 to 718 with no gaps, nineteen entries, and 710 is its
            // access entry.
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Backup";
            i.mDescription = "Backup your database";
            list.Add(i);

            i.mAppSecuretyID = 701;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Conference";
            i.mDescription = "Conference management system setup";
            list.Add(i);

            i.mAppSecuretyID = 702;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "CRM";
            i.mDescription = "CRM setup";
            list.Add(i);

            i.mAppSecuretyID = 703;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Employees";
            i.mDescription = "Setup employees and employee security settings";
            list.Add(i);

            i.mAppSecuretyID = 704;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Other products";
            i.mDescription = "Define all extra products you sell";
            list.Add(i);

            i.mAppSecuretyID = 705;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Other rates";
            i.mDescription = "Setup rates for all extra products you sell";
            list.Add(i);

            i.mAppSecuretyID = 706;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Packages";
            i.mDescription = "Setup packages which include combinations of rooms and extra products as packages";
            list.Add(i);

            i.mAppSecuretyID = 707;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "People contacts";
            i.mDescription = "Manage contacts defined";
            list.Add(i);

            i.mAppSecuretyID = 708;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Room rates";
            i.mDescription = "Setup room only rates";
            list.Add(i);

            i.mAppSecuretyID = 709;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Rooms";
            i.mDescription = "Define all your rooms and room types";
            list.Add(i);

            i.mAppSecuretyID = 710;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Setup and admin";
            i.mDescription = "Access setup and admin functions";
            list.Add(i);

            i.mAppSecuretyID = 711;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Tables";
            i.mDescription = "Setup standard tables";
            list.Add(i);

            i.mAppSecuretyID = 712;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Travel agents and companies";
            i.mDescription = "Setup travel agents, tour operators and corporate companies";
            list.Add(i);

            i.mAppSecuretyID = 713;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Venue settings";
            i.mDescription = "General venue settings";
            list.Add(i);

            // 714, 715 and 716 share the same name and differ only by ID and description, so
            // lookups must use the ID, not the name.
            i.mAppSecuretyID = 714;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Time And Attendance";
            i.mDescription = "Clock Out other users using Time & Attendance";
            list.Add(i);

            i.mAppSecuretyID = 715;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Time And Attendance";
            i.mDescription = "Change Clock In or Clock Out times for other users";
            list.Add(i);

            i.mAppSecuretyID = 716;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Time And Attendance";
            i.mDescription = "Open Time and Attendance";
            list.Add(i);

            i.mAppSecuretyID = 717;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Online Ordering";
            i.mDescription = "Open Online Ordering";
            list.Add(i);

            i.mAppSecuretyID = 718;
            i.mHeader = "Setup and Admin Tab";
            i.mName = "Correspondence Documents";
            i.mDescription = "May open Correspondence Documents";
            list.Add(i);

            // Transactions
            i.mAppSecuretyID = 800;
            // Transactions holds 800 to 819, twenty entries, and has no tab-access entry of its
            // own.
            i.mHeader = "Transactions";
            i.mName = "Charge";
            i.mDescription = "Record a charge (sale) for a company or guest reservation selected";
            list.Add(i);

            i.mAppSecuretyID = 801;
            i.mHeader = "Transactions";
            i.mName = "Correspondence";
            i.mDescription = "View and excecute correspondence documents";
            list.Add(i);

            i.mAppSecuretyID = 802;
            i.mHeader = "Transactions";
            i.mName = "Custom pro-forma invoice";
            i.mDescription = "Produce a customised pro-forma invoice for the guest or company selected";
            list.Add(i);

            i.mAppSecuretyID = 803;
            i.mHeader = "Transactions";
            i.mName = "Custom tax invoice";
            i.mDescription = "Produce a customsied tax invoice for the guest or company selected";
            list.Add(i);

            i.mAppSecuretyID = 804;
            i.mHeader = "Transactions";
            i.mName = "Deposit invoice";
            i.mDescription = "Generate the deposit invoice";
            list.Add(i);

            i.mAppSecuretyID = 805;
            i.mHeader = "Transactions";
            i.mName = "Edit un-invoiced";
            i.mDescription = "Change the amount on existing transactions selected - only un-invoiced";
            list.Add(i);

            i.mAppSecuretyID = 806;
            i.mHeader = "Transactions";
            i.mName = "Expense";
            i.mDescription = "Record an expense for a company or guest reservation selected";
            list.Add(i);

            i.mAppSecuretyID = 807;
            i.mHeader = "Transactions";
            i.mName = "Generate accommodation transactions";
            i.mDescription = "Manually generate accommodation transactions if they don’t exist using the rate selected";
            list.Add(i);

            i.mAppSecuretyID = 808;
            i.mHeader = "Transactions";
            i.mName = "Generate override rate";
            i.mDescription = "Manually generate accommodation transactions if they don’t exist using the rate selected with ability to override the rate";
            list.Add(i);

            i.mAppSecuretyID = 809;
            i.mHeader = "Transactions";
            i.mName = "Invoices";
            i.mDescription = "View and process all invoices produced";
            list.Add(i);

            i.mAppSecuretyID = 810;
            i.mHeader = "Transactions";
            i.mName = "Invoices - cancel";
            i.mDescription = "Cancel an existing invoice";
            list.Add(i);

            i.mAppSecuretyID = 811;
            i.mHeader = "Transactions";
            i.mName = "Invoices - change invoice date";
            i.mDescription = "Change the date recorded on an existing invoice";
            list.Add(i);

            i.mAppSecuretyID = 812;
            i.mHeader = "Transactions";
            i.mName = "Invoices - re-produce";
            i.mDescription = "Re-produce the selected invoice";
            list.Add(i);

            i.mAppSecuretyID = 813;
            i.mHeader = "Transactions";
            i.mName = "Invoices - view transactions";
            i.mDescription = "View all transactions that appear on the selected invoice";
            list.Add(i);

            i.mAppSecuretyID = 814;
            i.mHeader = "Transactions";
            i.mName = "Payment";
            i.mDescription = "Record a payment for a company or guest reservation selected";
            list.Add(i);

            i.mAppSecuretyID = 815;
            i.mHeader = "Transactions";
            i.mName = "Pro-forma invoice";
            i.mDescription = "Produce a pro-forma invoice for the guest or company selected";
            list.Add(i);

            i.mAppSecuretyID = 816;
            i.mHeader = "Transactions";
            i.mName = "Reverse un-invoiced";
            i.mDescription = "Reverse selected existing transaction - only un-invoiced";
            list.Add(i);

            i.mAppSecuretyID = 817;
            i.mHeader = "Transactions";
            i.mName = "Show history";
            i.mDescription = "Display history of any adjustment to transactions for the reservation";
            list.Add(i);

            i.mAppSecuretyID = 818;
            i.mHeader = "Transactions";
            i.mName = "Tax invoice";
            i.mDescription = "Produce a tax invoice for the guest or company selected";
            list.Add(i);

            i.mAppSecuretyID = 819;
            i.mHeader = "Transactions";
            i.mName = "Allow Company account access";
            i.mDescription = "User may access company account transactions";
            list.Add(i);

            // Stock control
            i.mAppSecuretyID = 900;
            // Stock Control holds 900 to 918 without 912, eighteen entries, and 900 is its
            // tab-access entry.
            i.mHeader = "Stock Control";
            i.mName = "Stock Control tab";
            i.mDescription = "Access functions under the Stock Control tab";
            list.Add(i);

            i.mAppSecuretyID = 901;
            i.mHeader = "Stock Control";
            i.mName = "Master Tables";
            i.mDescription = "Setup Sales Departments and Storage Areas";
            list.Add(i);

            i.mAppSecuretyID = 902;
            i.mHeader = "Stock Control";
            i.mName = "Manage Recipes";
            i.mDescription = "Setup and/or change recipe products";
            list.Add(i);

            i.mAppSecuretyID = 903;
            i.mHeader = "Stock Control";
            i.mName = "Goods Received";
            i.mDescription = "Book new stock into the system";
            list.Add(i);

            i.mAppSecuretyID = 904;
            i.mHeader = "Stock Control";
            i.mName = "Stock Transfer";
            i.mDescription = "Transfer stock between storage areas";
            list.Add(i);

            i.mAppSecuretyID = 905;
            i.mHeader = "Stock Control";
            i.mName = "Stock on Hand";
            i.mDescription = "View all stock on hand including the value of stock";
            list.Add(i);

            i.mAppSecuretyID = 906;
            i.mHeader = "Stock Control";
            i.mName = "Stock Take";
            i.mDescription = "Schedule and record stock takes";
            list.Add(i);

            i.mAppSecuretyID = 907;
            i.mHeader = "Stock Control";
            i.mName = "Stock Reports";
            i.mDescription = "Stock Control only reports";
            list.Add(i);

            i.mAppSecuretyID = 908;
            i.mHeader = "Stock Control";
            i.mName = "View Goods Received";
            i.mDescription = "View previous goods received entries";
            list.Add(i);

            i.mAppSecuretyID = 909;
            i.mHeader = "Stock Control";
            i.mName = "Suppliers";
            i.mDescription = "Add new suppliers and edit existing suppliers";
            list.Add(i);

            i.mAppSecuretyID = 910;
            i.mHeader = "Stock Control";
            i.mName = "Stock Issuing";
            i.mDescription = "Issue stock to employees";
            list.Add(i);

            i.mAppSecuretyID = 911;
            i.mHeader = "Stock Control";
            i.mName = "Process Stock";
            i.mDescription = "Process Stock";
            list.Add(i);

            // 912 is not assigned in this block.
            i.mAppSecuretyID = 913;
            i.mHeader = "Stock Control";
            i.mName = "Add Products to a Stock Take";
            i.mDescription = "May add products to a stock take";
            list.Add(i);

            i.mAppSecuretyID = 914;
            i.mHeader = "Stock Control";
            i.mName = "Remove products from a Stock Take";
            i.mDescription = "May remove products from a stock take";
            list.Add(i);

            i.mAppSecuretyID = 915;
            i.mHeader = "Stock Control";
            i.mName = "Clear product stock history";
            i.mDescription = "Ability to clear the stock history for products";
            list.Add(i);

            i.mAppSecuretyID = 916;
            i.mHeader = "Stock Control";
            i.mName = "Adjust stock variances";
            i.mDescription = "May Adjust stock variances on stock take figures";
            list.Add(i);

            i.mAppSecuretyID = 917;
            i.mHeader = "Stock Control";
            i.mName = "Define Products";
            i.mDescription = "May define new products";
            list.Add(i);

            i.mAppSecuretyID = 918;
            i.mHeader = "Stock Control";
            i.mName = "Change Stock Take dates";
            i.mDescription = "May change stock take recorded date";
            list.Add(i);
            // POS
            i.mAppSecuretyID = 1000;
            // POS holds 1000 to 1023 with no gaps, twenty-four entries.
            i.mHeader = "POS";
            i.mName = "Administrator";
            // Although it is described as full rights, 1000 gets no special handling in this
            // class. UserMayExecute matches the exact ID, so a check for 1004 still needs its own
            // row.
            i.mDescription = "Full rights in POS";
            list.Add(i);

            i.mAppSecuretyID = 1001;
            i.mHeader = "POS";
            i.mName = "Change QTY";
            i.mDescription = "May Change QTY in POS";
            list.Add(i);

            i.mAppSecuretyID = 1002;
            i.mHeader = "POS";
            i.mName = "Open Cash Drawer";
            i.mDescription = "Open Cash Drawer in POS";
            list.Add(i);

            i.mAppSecuretyID = 1003;
            i.mHeader = "POS";
            i.mName = "Minimise POS";
            i.mDescription = "Allow user to minimise the POS screen";
            list.Add(i);

            i.mAppSecuretyID = 1004;
            i.mHeader = "POS";
            i.mName = "May Void";
            i.mDescription = "May Void transactions in POS";
            list.Add(i);

            i.mAppSecuretyID = 1005;
            i.mHeader = "POS";
            // 1005 is a separate grant from 1001 and 1004, and holding it does not make checks for
            // those IDs pass here.
            i.mName = "Supervisor rights without void / change QTY";
            i.mDescription = "Ability to open / view / change all user tables but not void or change QTY";
            list.Add(i);

            i.mAppSecuretyID = 1006;
            i.mHeader = "POS";
            i.mName = "May swop products";
            i.mDescription = "Ability to swop products for other products on in-house reservation tables";
            list.Add(i);

            i.mAppSecuretyID = 1007;
            i.mHeader = "POS";
            i.mName = "May change payment types";
            i.mDescription = "Ability to change payment types on POS tables";
            list.Add(i);

            i.mAppSecuretyID = 1008;
            i.mHeader = "POS";
            i.mName = "May Discount";
            i.mDescription = "May Discount transactions in POS";
            list.Add(i);

            i.mAppSecuretyID = 1009;
            i.mHeader = "POS";
            i.mName = "May view closed tables";
            i.mDescription = "Can view closed tables";
            list.Add(i);

            i.mAppSecuretyID = 1010;
            i.mHeader = "POS";
            i.mName = "Change price";
            i.mDescription = "May change price in POS";
            list.Add(i);

            i.mAppSecuretyID = 1011;
            i.mHeader = "POS";
            i.mName = "Cash-up";
            i.mDescription = "May do Cash-up in POS";
            list.Add(i);

            i.mAppSecuretyID = 1012;
            i.mHeader = "POS";
            i.mName = "Close to Account";
            i.mDescription = "May Close Tables to Accounts";
            list.Add(i);

            i.mAppSecuretyID = 1013;
            i.mHeader = "POS";
            i.mName = "Close to Reservation";
            i.mDescription = "May Close Tables to Reservations";
            list.Add(i);

            i.mAppSecuretyID = 1014;
            i.mHeader = "POS";
            i.mName = "Process Payout";
            i.mDescription = "May process a Payout payment";
            list.Add(i);

            i.mAppSecuretyID = 1015;
            i.mHeader = "POS";
            i.mName = "Reverse Payout";
            i.mDescription = "May reverse a Payout payment";
            list.Add(i);

            i.mAppSecuretyID = 1016;
            i.mHeader = "POS";
            i.mName = "Combine tables";
            i.mDescription = "May combine tables";
            list.Add(i);

            i.mAppSecuretyID = 1017;
            i.mHeader = "POS";
            i.mName = "Split tables";
            i.mDescription = "May Split tables";
            list.Add(i);

            i.mAppSecuretyID = 1018;
            i.mHeader = "POS";
            i.mName = "Employee Account";
            i.mDescription = "Employee may record charges and post to employee accounts";
            list.Add(i);

            i.mAppSecuretyID = 1019;
            i.mHeader = "POS";
            i.mName = "Automatically Open Cash Drawer";
            // 1019 is stored and checked like any other grant, as one link row carrying this ID.
            i.mDescription = "Automatically Open Cash Drawer on payments in POS";
            list.Add(i);

            i.mAppSecuretyID = 1020;
            i.mHeader = "POS";
            i.mName = "May reprint docket";
            i.mDescription = "May reprint docket without supervisor password";
            list.Add(i);

            // This name and description repeat the Front Desk entry 315. The two are separate
            // grants, told apart only by ID and header.
            i.mAppSecuretyID = 1021;
            i.mHeader = "POS";
            i.mName = "Cash-up Adjust Cash Denomination";
            i.mDescription = "May adjust cash denomination amounts on Cash-up";
            list.Add(i);

            i.mAppSecuretyID = 1022;
            i.mHeader = "POS";
            i.mName = "Returns";
            i.mDescription = "May process returns";
            list.Add(i);

            i.mAppSecuretyID = 1023;
            i.mHeader = "POS";
            i.mName = "Payments";
            i.mDescription = "May process payments";
            list.Add(i);
            // Channel Management
            i.mAppSecuretyID = 1100;
            // Channel Management Tab is the only block with a single entry, 1100.
            i.mHeader = "Channel Management Tab";
            i.mName = "Channel Management";
            i.mDescription = "Access functions under the Channel Management tab";
            list.Add(i);

            // Entries are added in ascending ID order, 173 in all, and the list is returned
            // directly without sorting or validation.
            return list;
        }

        /// <summary>
        /// Copies the source user's granted permissions onto the destination user, replacing
        /// whatever the destination had. Non-positive IDs and copying a user onto itself are
        /// rejected with false before the database is touched. If the source holds no permissions,
        /// the destination's rows are still deleted, and the result is false because nothing was
        /// inserted.
        /// </summary>
        public static bool CopyUsers( int pSourceUserID, int pDestUserID )
        {
            // A zero or negative ID on either side, or the same ID twice, ends here. For example,
            // CopyUsers(5, 5) returns false and leaves user 5's rows as they are.
            if( pSourceUserID <= 0 || pDestUserID <= 0 || pSourceUserID == pDestUserID )
            {
                return false;
            }

            // The flag list lines up with SdlCache.AppSecurities by position. The write below
            // reads it by the same positions, so no ID translation is needed between the two
            // calls.
            List<bool> list = GetUsersSecurityValues( pSourceUserID );
            // The read runs before the write's delete, so an exception while reading the source
            // leaves the destination's rows unchanged. If SdlCache.AppSecurities is empty, the
            // flag list is empty too, and the write returns false without deleting anything.
            return PutUsersSecurityValues( pDestUserID, list );

        }

        /// <summary>
        /// Looks the user up in SdlCache.Users by ID and defers to the SdlUser overload for the
        /// first match. A user ID not found in the cache always yields false, even for security IDs
        /// that the overload would allow unconditionally.
        /// </summary>
        public static bool UserMayExecute(int pUserID, int pSecurityID)
        {
            // Holds the matched user for the call below. It is assigned only inside the match
            // branch.
            SdlUser user;
            // The cache is scanned in order, and the first user with this ID decides the result.
            // Later entries with the same ID are never looked at.
            foreach (SdlUser u in SdlCache.Users)
            {
                if (u.UserID == pUserID)
                {
                    user = u;

                    // The overload applies the super-user and non-positive-ID shortcuts and then
                    // the row count. This wrapper adds nothing beyond finding the user.
                    if (UserMayExecute(user, pSecurityID))
                    {
                        return true;
                    }

                    AppSecurityInfo asi = GetAppSecurityInfo(pSecurityID);
                    // A found user who fails the overload's checks gets false here, and the loop
                    // stops without looking at any further users.
                    return false;
                }
            }

            // Reached when SdlCache.Users has no user with this ID, including when the cache is
            // empty or pUserID is zero or negative. Super-user status is never consulted in that
            // case.
            return false;
        }

        /// <summary>
        /// Order matters: super users and security IDs of zero or less are let through before the
        /// database is queried. Any other check costs one row count against SxUserAppSecurity. A
        /// null pUser throws on the first line.
        /// </summary>
        public static bool UserMayExecute(SdlUser pUser, int securityID)
        {
            // super users can do anything
            if (pUser.IsSuperUser) return true;

            // secuirty id' less than 1 can do anything
            if (securityID <= 0) return true;

            // Both values are integers formatted with ToString, so only digits and a possible
            // minus sign reach the SQL text. For user 12 and ID 301 the filter is " WHERE
            // UserID=12 AND AppSecuretyID=301".
            string sql = " WHERE UserID=" + pUser.UserID.ToString()
                        + " AND AppSecuretyID=" + securityID.ToString();
            // The table name and the filter are passed as two separate arguments. Only whether the
            // returned count is above zero matters to the result.
            int count = SBase.Utils.CountRows("SxUserAppSecurity", sql);
            // A duplicated link row still counts as one grant, because any count above zero allows
            // the action.
            return (count > 0);
        }

        /// <summary>
        /// Returns the first catalogue entry in SdlCache.AppSecurities with this ID. When no entry
        /// matches, it returns a value with mAppSecuretyID = -1 and empty strings instead of null,
        /// so callers test the ID rather than null.
        /// </summary>
        public static AppSecurityInfo GetAppSecurityInfo( int securityID)
        {
            // The fields of an unassigned local can be set one by one only because AppSecurityInfo
            // is a struct. The same value-type copying is what lets LoadAll reuse one variable for
            // every entry.
            AppSecurityInfo asi;
            // -1 marks not found, and no entry built by LoadAll uses it, since the IDs there start
            // at 100.
            asi.mAppSecuretyID = -1;
            asi.mDescription = "";
            asi.mHeader = "";
            asi.mName = "";

            // This is a linear scan, so a miss compares securityID against every cached entry
            // before the sentinel is returned.
            foreach (AppSecurityInfo info in SdlCache.AppSecurities)
            {
                if (info.mAppSecuretyID == securityID)
                {
                    // The matching entry is copied into asi as a whole, replacing all four
                    // sentinel fields at once.
                    asi = info;
                    // Stopping at the first match means that if the cache held an ID twice, the
                    // earlier entry would be returned.
                    break;
                }
            }

            // Callers receive a copy of the struct, so changing the returned value's fields does
            // not alter the cached entry.
            return asi;
        }

        /// <summary>
        /// Returns one flag per entry of SdlCache.AppSecurities, in the same order and with the
        /// same count. The flag is true where the user has a link row for that entry's ID. For
        /// example, with a cache of [100, 101, 102] and stored rows 102 and 100, the result is
        /// [true, false, true].
        /// </summary>
        public static List<bool> GetUsersSecurityValues(int userID)
        {
            // Holds the ID from the current row. Only the first column of each row is read.
            int securityId;
            // The result length equals SdlCache.AppSecurities.Count at the time of the fill below,
            // whatever rows the user has.
            List<bool> mSecurities = new List<bool>();

            // put one false value in for each application security code
            int i = 0;
            // The list is pre-filled so that every catalogue position exists as false before any
            // row is matched. Positions are never appended in row order, because rows come back
            // unordered.
            for (i = 0; i < SdlCache.AppSecurities.Count; i++)
            {
                mSecurities.Add(false);
            }

            // now update the true or false values according to those that we have in the database
            string strSQL = "SELECT AppSecuretyID FROM SxUserAppSecurity WHERE UserID=" + userID.ToString();

            try
            {

                // The handler is disposed by this using block, both when reading ends normally and
                // when an exception leaves it.
                using (DatabaseHandlers.DatabaseInterface.IDatabase d = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    // The user ID is formatted into the SQL text as an integer and no parameter
                    // collection is supplied. For user 7 the query ends in WHERE UserID=7.
                    d.CreateCommand(strSQL, null);
                    // The reader's using block is nested inside the handler's, so the reader is
                    // disposed first.
                    using (DbDataReader tReader = d.ExecuteReader())
                    {
                        while (tReader.Read())
                        {
                            // GetInt32 reads the first column as a 32-bit integer. A NULL there
                            // throws, and the catch below wraps that with the user ID.
                            securityId = tReader.GetInt32(0);

                            // The index is reset per row because it tracks the catalogue position
                            // of the matching ID. Stored IDs that no longer appear in the
                            // catalogue match nothing and are silently ignored. Duplicate rows
                            // just set the same flag again.
                            i = 0;
                            foreach (AppSecurityInfo asi in SdlCache.AppSecurities)
                            {
                                if (asi.mAppSecuretyID == securityId)
                                {
                                    // Example: with cache [100, 101, 102] and a row holding 102,
                                    // the scan passes 100 and 101, i reaches 2, and flag 2 is set.
                                    mSecurities[i] = true;
                                    // Leaving at the first match also skips the i++ below, so i
                                    // stays on the matched position.
                                    break;
                                }

                                // Incremented only for entries that do not match, which keeps i
                                // equal to the current entry's position. Each row scans up to the
                                // whole cache, so the work grows with rows times cache size.
                                i++;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, from opening the connection to reading a row, is rethrown with the
                // user ID in the message and the original exception as the inner one.
                throw new Exception("Could not load Security Codes for UserID=" + userID.ToString(), e);
            }

            // A user with no rows gets all false, one flag per cached entry. An empty cache gives
            // an empty list even when rows exist.
            return mSecurities;

        }

        /// <summary>
        /// Replaces the user's permissions with the ones flagged true. Entry i of pSecurities must
        /// correspond to SdlCache.AppSecurities[i]. A list longer than the cache indexes past its
        /// end and surfaces as the wrapped exception below. A shorter list simply grants nothing
        /// for the missing tail positions.
        /// </summary>
        public static bool PutUsersSecurityValues(int pUserID, List<bool> pSecurities)
        {
            // A null or empty list returns false before the delete, so the user's existing
            // permissions stay untouched in that case only.
            if( pSecurities == null || pSecurities.Count <= 0 )
            {
                return false;
            }

            // Receives one sequence value per true flag, used as the LinkID of that insert.
            int id;
            // ok starts false and becomes true only when at least one insert affects exactly one
            // row. An all-false list therefore deletes every grant and still reports false.
            bool ok = false;
            // Reused for the delete and then for each insert in turn.
            string strSQL;

            // Everything from the delete through the last insert runs in this try. This method
            // begins no transaction of its own, so an exception after the delete is rethrown with
            // the delete and any earlier inserts already executed.
            try
            {
                // delete existing securities ...
                strSQL = "DELETE FROM SxUserAppSecurity WHERE UserID=" + pUserID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase d = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    // The delete runs once before any insert, and its affected-row count is
                    // ignored, so a user with no rows is not an error.
                    d.CreateCommand(strSQL, null);
                    d.ExecuteNonQuery();

                    // now add the selected ones ...
                    for (int i = 0; i < pSecurities.Count; i++)
                    {
                        // Only true flags produce an insert. The loop length comes from
                        // pSecurities, not from the cache.
                        if (pSecurities[i])
                        {
                            // Each link row takes its LinkID from the sequence named after the
                            // table, so one sequence value is consumed per granted permission.
                            id = SdlSequence.GetNextValue("SxUserAppSecurity");
                            // The stored ID is taken from SdlCache.AppSecurities at the same index
                            // as the flag, so a cache reordered since the flags were read would
                            // grant different IDs. For example, flags [true, false, true] over
                            // cache [100, 101, 102] insert rows for 100 and 102.
                            strSQL = "INSERT INTO SxUserAppSecurity (LinkID,UserID,AppSecuretyID) VALUES ("
                                        + id.ToString() + ","
                                        + pUserID.ToString() + ","
                                        + SdlCache.AppSecurities[i].mAppSecuretyID.ToString()
                                        + ")";

                            d.CreateCommand(strSQL, null);
                            // An insert that reports any count other than one leaves ok as it was.
                            // It neither throws nor clears ok once ok has been set.
                            if (d.ExecuteNonQuery() == 1)
                                ok = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The wrapping keeps the original exception as the inner exception and adds the
                // user ID to the message.
                throw new Exception("Could not save Security Codes for UserID=" + pUserID.ToString(), e);
            }

            // true means at least one insert reported one row. It does not mean every flagged
            // insert did.
            return ok;

        }

        /// <summary>
        /// Returns the stored security IDs for the user that still exist in SdlCache.AppSecurities,
        /// in the order the reader returns them. IDs no longer in the catalogue are dropped. A
        /// duplicated link row appears twice in the result.
        /// </summary>
        public static List<int> GetUsersSecurityIDValues(int userID)
        {
            // Holds the ID from the current row's first column.
            int securityId;
            // Filled in reader order. Unlike the flag read, nothing is pre-filled, so a user
            // without rows gets an empty list.
            List<int> mSecurities = new List<int>();

            // load the security ids stored in the database
            string strSQL = "SELECT AppSecuretyID FROM SxUserAppSecurity WHERE UserID=" + userID.ToString();

            try
            {

                // Opened and disposed per call in the same way as in GetUsersSecurityValues.
                using (DatabaseHandlers.DatabaseInterface.IDatabase d = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {

                    // The query text matches the one in GetUsersSecurityValues, and only the shape
                    // of the result differs.
                    d.CreateCommand(strSQL, null);
                    using (DbDataReader tReader = d.ExecuteReader())
                    {
                        while (tReader.Read())
                        {
                            // A NULL in this column throws from GetInt32 and reaches the catch
                            // below.
                            securityId = tReader.GetInt32(0);

                            // check this actually exists
                            foreach (AppSecurityInfo asi in SdlCache.AppSecurities)
                            {
                                if (asi.mAppSecuretyID == securityId)
                                {
                                    // The break means each row is added at most once, and a row
                                    // whose ID no cached entry has adds nothing. Example: rows
                                    // 102, 9999 and 102 against cache [100, 101, 102] give [102,
                                    // 102].
                                    mSecurities.Add(securityId);
                                    break;
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The message text is the same as in the flag read, so the message alone does not
                // tell the two readers apart.
                throw new Exception("Could not load Security Codes for UserID=" + userID.ToString(), e);
            }

            // Returned as read, without sorting or removing duplicates.
            return mSecurities;

        }

        /// <summary>
        /// Replaces the user's permissions with the given IDs. Unlike the flag version, order does
        /// not matter here, and an empty list is accepted: it clears every grant and returns true.
        /// Only null returns false without touching the database.
        /// </summary>
        public static bool PutUsersSecurityIDValues(int pUserID, List<int> pSecurities)
        {
            if (pSecurities == null)
            {
                // Null is the one case that leaves the user's existing rows in place.
                return false;
            }

            // Receives one sequence value per inserted row, used as its LinkID.
            int id;
            // ok starts true and turns false only when an attempted insert does not affect exactly
            // one row. Skipped IDs do not count as failures.
            bool ok = true;
            // Reused for the delete and then for each insert in turn.
            string strSQL;

            // As in the flag version, no transaction is begun here, so an exception during the
            // inserts is rethrown after the delete and any earlier inserts have already executed.
            try
            {
                // delete existing securities ...
                strSQL = "DELETE FROM SxUserAppSecurity WHERE UserID=" + pUserID.ToString();

                using (DatabaseHandlers.DatabaseInterface.IDatabase d = DatabaseHandlers.DatabaseHandler.GetDatabaseHandler(""))
                {
                    // The delete runs even for an empty list, which is how an empty list clears
                    // every grant.
                    d.CreateCommand(strSQL, null);
                    d.ExecuteNonQuery();

                    // now add the selected ones ...
                    if (pSecurities.Count > 0)
                    {
                        // The Count lambda below captures i, but it runs at once inside each step,
                        // so it always sees the current index.
                        for (int i = 0; i < pSecurities.Count; i++)
                        {
                            // IDs of zero or less are skipped, because UserMayExecute already
                            // allows those without any row. IDs not in the catalogue are skipped
                            // by the next check. A repeated ID is inserted once per occurrence.
                            if (pSecurities[i] > 0)
                            {
                                // check this is a valid app security type
                                if (SdlCache.AppSecurities.Count(s => s.mAppSecuretyID == pSecurities[i]) > 0)
                                {
                                    // Reached only when the Count above finds at least one cached
                                    // entry with this ID. Count scans the whole cache for each
                                    // candidate ID.
                                    id = SdlSequence.GetNextValue("SxUserAppSecurity");
                                    // The inserted ID comes from the caller's list rather than
                                    // from the cache, because the check above has already
                                    // confirmed that the cache holds it.
                                    strSQL = "INSERT INTO SxUserAppSecurity (LinkID,UserID,AppSecuretyID) VALUES ("
                                                + id.ToString() + ","
                                                + pUserID.ToString() + ","
                                                + pSecurities[i].ToString()
                                                + ")";

                                    d.CreateCommand(strSQL, null);
                                    // An insert reporting anything other than one row clears ok,
                                    // and later successful inserts never set it back.
                                    if (d.ExecuteNonQuery() != 1)
                                        ok = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are wrapped with the user ID, and the original exception is kept as the
                // inner exception.
                throw new Exception("Could not save Security Codes for UserID=" + pUserID.ToString(), e);
            }

            // Example: [0, 100, 9999, 100] with 9999 not cached deletes all rows, skips 0 and
            // 9999, inserts 100 twice under two LinkIDs, and returns true if both inserts report
            // one row.
            return ok;

        }

    }
}
