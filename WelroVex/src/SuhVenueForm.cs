/*
 * Loads the active venue and the currency list, builds the designer controls, and then fills the
 * venue settings screen when a database connection is active. It points the CRS web proxy at the
 * cached address, gives each input box a length limit and an allowed-character list, and fills the
 * controls from two sources: mActiveVenue for venue settings and SdlCache.Interfaces for interface
 * settings. Some controls are data-bound to mActiveVenue, so edits go straight into that object.
 * Others only receive a copied value, and combos are selected from stored codes. Tabs and controls
 * are then removed or hidden according to the running application. The OK and Cancel handlers are
 * attached and Changed is cleared after all values are loaded.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using BelraBex;
using static BelraBex.Enums;
using static BelraBex.Structs;

#endregion

namespace WelroVex
{
    using JalvaVel;
    using JalvaVel.LordaliaWCF;
    /// <summary>
    /// Venue Screen.
    /// </summary>
    public partial class SuhVenueForm : FormTemplate
    {
        /// <summary>
        /// The whole screen is prepared here. GetActiveVenue and LoadAllCurrencies run before the
        /// SdlDB.Active check, so they are called even when no connection is active.
        /// </summary>
        public SuhVenueForm()
        {
            // These fields are filled before InitializeComponent, so they already hold values when
            // the designer code builds the controls.
            mActiveVenue = SdlDB.DBServer.GetActiveVenue();
            mCurrencies = SdlDB.DBServer.LoadAllCurrencies();

            // The replication table, its grid style and fieldDataList start out empty and are
            // never replaced in this method. createReplicationGridColumns, near the end, runs once
            // all bindings are in place.
            mReplicationDataTable = new DataTable();
            mReplicationTableStyle = new DataGridTableStyle();
            fieldDataList = new List<SdlVenueInfo.CheckInAppFieldsData>();

            // Every control used below is created by this call, so no statement that touches a
            // control can move above it.
            InitializeComponent();

            // The location is set after InitializeComponent so it replaces the designer position.
            // It is also set before the Active check, so it applies with or without a connection.
            FennolioOkCancel.Location = new Point(599, 697); // Elegant needs this here.

            // Without a database connection the form keeps its designer defaults. No bindings are
            // made and the OK and Cancel handlers are never attached.
            if (!SdlDB.Active)
                return;

            // The reads of SdlCache.Interfaces below expect this property to yield an object after
            // being set to null.
            SdlCache.Interfaces = null;

            // A missing or empty CRS address is written back with the default service address
            // before the web proxy URL is taken from the cache.
            if (SdlCache.Interfaces.CRSAddress == null || SdlCache.Interfaces.CRSAddress.Length <= 0)
                SdlDB.DBServer.UpdateCRSAddress(ref mActiveVenue, @"https://crs.pms-services.example/crs/pms2web.asmx");
            // The proxy URL and the text box read the cached address after the possible update
            // above, so both show the same value.
            SdlDB.PMS2WEB.Url = SdlCache.Interfaces.CRSAddress;
            textBoxCRSWebServer.Text = SdlCache.Interfaces.CRSAddress;
            // CRS timer details are loaded only after the CRS address has been settled.
            loadCRSTimerInfo();

            // The guest registration tab is always removed, whatever the running application is.
            VenueTabControl.TabPages.Remove(tabGuestRegistrationSetup);

            // Maximum lengths come from the SdVenues column sizes, so typed text cannot exceed
            // what the column holds. The last argument is passed as true for every field here.
            FennolioValidateText.initialise(CompNameTxt, SdlCache.UIColumnLength("SdVenues", "CompanyName"), "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // This list is much wider than the company-name list above. It adds quotes, brackets,
            // maths and currency symbols, '@', '#', '?' and '|', so registration numbers in most
            // formats can be typed.
            FennolioValidateText.initialise(RegNoTxt, SdlCache.UIColumnLength("SdVenues", "CompanyRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The tax and merchant numbers use the same wide list as the registration number.
            // Their limits come from their own SdVenues columns.
            FennolioValidateText.initialise(TaxRegNoTxt, SdlCache.UIColumnLength("SdVenues", "VATRegNo"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(MerchantTxt, SdlCache.UIColumnLength("SdVenues", "MerchantNumber"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(WebsiteTextBox, SdlCache.UIColumnLength("SdVenues", "WebSite"), "a-z,A-Z,_,+,\\,0-9,-,?,:,/,=,.,#,%,&,~", true);
            // Email boxes accept letters, digits, '.', '&', '@', '_', ';' and '-'. The semicolon
            // is allowed, so several addresses separated by it still meet the character rules.
            FennolioValidateText.initialise(EmailTextBox, SdlCache.UIColumnLength("SdVenues", "EmailManager"), @"a-z,A-Z,0-9,.,&,@,_,;,-", true);
            // Message and subject boxes for birthdays and anniversaries all use the wide list,
            // each limited by its own SdVenues column size.
            FennolioValidateText.initialise(BirthdayMessageBox, SdlCache.UIColumnLength("SdVenues", "BirthdayMessage"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(BirthdayEmailSubjectBox, SdlCache.UIColumnLength("SdVenues", "BirthdayEmailSubject"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(AnniversaryMessageBox, SdlCache.UIColumnLength("SdVenues", "AnniversaryMessage"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(AnniversaryEmailSubjectBox, SdlCache.UIColumnLength("SdVenues", "AnniversaryEmailSubject"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The server number accepts at most two digits.
            FennolioValidateText.initialise(ServerNoTextBox, 2, "0-9", true);
            // Day counts allow a minus sign as well as digits, up to four characters, so "-365"
            // fits.
            FennolioValidateText.initialise(DaysTextBox, 4, "0-9,-", true);
            // Conference deposit days follow the same rule as DaysTextBox: digits and a minus
            // sign, four characters at most.
            FennolioValidateText.initialise(ConfDaysTextBox, 4, "0-9,-", true);
            // Percentages allow digits and a point, up to five characters, such as "100.0" or
            // "12.50".
            FennolioValidateText.initialise(PercTextBox, 5, "0-9,.", true);
            // Coordinates allow a sign and a point within ten characters, such as "-33.918861".
            FennolioValidateText.initialise(LongTextBox, 10, "0-9,.,-", true);
            // Latitude takes the same ten-character signed decimal form as longitude.
            FennolioValidateText.initialise(LatTextBox, 10, "0-9,.,-", true);
            // The conference deposit percentage follows PercTextBox: digits and a point within
            // five characters.
            FennolioValidateText.initialise(ConfPercTextBox, 5, "0-9,.", true);
            // Allocation days take digits only, with no sign, within three characters, so values
            // run from 0 to 999.
            FennolioValidateText.initialise(AllocDaysTextBox, 3, "0-9", true);
            // The three child text boxes have a fixed limit of eight characters instead of a
            // column size, but still accept the wide list.
            FennolioValidateText.initialise(Child1TextBox, 8, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(Child2TextBox, 8, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(Child3TextBox, 8, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // Responsible and tentative texts are capped at a fixed 40 characters.
            FennolioValidateText.initialise(ResponsibleTextBox, 40, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(TentativeTextBox, 40, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The export path limit comes from the ExportPath column. The wide list includes '\\',
            // ':' and '/', so a path such as "C:\exports" can be typed.
            FennolioValidateText.initialise(ExportTextBox, SdlCache.UIColumnLength("SdVenues", "ExportPath"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // Phone and fax boxes accept digits, brackets, hyphen, space and plus, so "+44 (20)
            // 1234-5678" passes, but letters such as an "ext" suffix do not.
            FennolioValidateText.initialise(CelTextBox, SdlCache.UIColumnLength("SdVenues", "TelAfterHours"), @"0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(WorkTelTextBox, SdlCache.UIColumnLength("SdVenues", "TelBusiness"), @"0-9,(,),-, ,+", true);
            FennolioValidateText.initialise(WorkFaxTextBox, SdlCache.UIColumnLength("SdVenues", "TelFax"), @"0-9,(,),-, ,+", true);
            // The survey email box uses the email character list with a fixed limit of 250 instead
            // of a column size.
            FennolioValidateText.initialise(SurveyEmailTextBox, 250, @"a-z,A-Z,0-9,.,&,@,_,;,-", true);
            // Both eGuest IDs take digits only. They are filled later from numeric settings.
            FennolioValidateText.initialise(eGuestEstIDtextBox, 250, "0-9", true);
            FennolioValidateText.initialise(eGuestUserIDtextBox, 250, "0-9", true);
            // The eGuest password accepts the wide list within 250 characters.
            FennolioValidateText.initialise(eGuestPasswordtextBox, 250, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The Revinate, ActiveCampaign and Everlytic credentials all use the wide list, with
            // fixed limits of 50, 250 and 100 characters.
            FennolioValidateText.initialise(RevinateUsernameTextBox, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(RevinatePasswordTextBox, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxActCampAPIKey, 250, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxActiveCampAccName, 250, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(EverlyticUserNameTextBox, 100, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(EverlyticAPIKeyTextBox, 100, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The PayNow ID takes up to eight digits, so the largest value that can be typed is
            // 99999999.
            FennolioValidateText.initialise(PayNowIDTextBox, 8, "0-9", true);
            // The PayGate token box takes digits only, although it is later filled from
            // PayGateCompanyID.
            FennolioValidateText.initialise(PayGateTokenTextBox, 50, "0-9", true);
            FennolioValidateText.initialise(PayGatePasswordTextBox, 250, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The Zapper merchant and site IDs take digits only and are filled from their numbers
            // further down.
            FennolioValidateText.initialise(textBoxZapperMerchantID, 50, "0-9", true);
            FennolioValidateText.initialise(textBoxZapperSiteID, 50, "0-9", true);
            // Key and token accept the wide list, which includes the hyphen. A Guid shown in its
            // usual 36-character form, like the ones filled in below, fits inside the 50-character
            // limit.
            FennolioValidateText.initialise(textBoxZapperPosKey, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxZapperPosToken, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The Zapper IP box uses the wide list, so host names pass as well as dotted
            // addresses.
            FennolioValidateText.initialise(textBoxZapperIP, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // Ports allow five digits, enough for the largest TCP port, 65535.
            FennolioValidateText.initialise(textBoxZapperPort, 5, "0-9", true);
            // The ESD serial number takes digits only, while the vendor and IP boxes below take
            // the wide list.
            FennolioValidateText.initialise(textBoxESDPosSerialNumber, 50, "0-9", true);
            FennolioValidateText.initialise(textBoxESDPosVendor, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxESDIP, 50, "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The ESD port follows the same five-digit rule as the Zapper port.
            FennolioValidateText.initialise(textBoxESDPort, 5, "0-9", true);

            // The bank and address components receive the same mActiveVenue instance that the
            // bindings below use. The address type picks the work or the postal address for each
            // component.
            FennolioBankInfo.initialise(mActiveVenue);
            FennolioPhyAddress.initialiseComponent(mActiveVenue, FennolioAddress.AddressType.venueWork, false);
            FennolioPosAddress.initialiseComponent(mActiveVenue, FennolioAddress.AddressType.venuePostal, false);

            // These checkboxes are later bound to the EnforceContactText and
            // EnforceReservationText flags, so each caption names the custom field whose entry it
            // enforces.
            checkBoxContactText1.Text = mActiveVenue.ContactText1;
            checkBoxContactText2.Text = mActiveVenue.ContactText2;
            checkBoxReservationText2.Text = mActiveVenue.ReservationText2;
            checkBoxReservationText3.Text = mActiveVenue.ReservationText3;
            checkBoxReservationText4.Text = mActiveVenue.ReservationText4;
            // Each caption is set on its own, so the order of these six assignments does not
            // matter.
            checkBoxReservationText1.Text = mActiveVenue.ReservationText1;

            // Zapper IDs are shown as their numbers, so a stored 0 appears as "0" rather than
            // blank.
            textBoxZapperMerchantID.Text = mActiveVenue.ZapperMerchantID.ToString();
            // The site ID follows the same rule as the merchant ID, so a stored 0 appears as "0".
            textBoxZapperSiteID.Text = mActiveVenue.ZapperSiteID.ToString();
            // A null or empty Guid key or token is shown as an empty box rather than as a string
            // of zeros.
            textBoxZapperPosKey.Text = SdlCache.GuidIsNullOrEmpty(mActiveVenue.ZapperKey) ? "" : mActiveVenue.ZapperKey.ToString();
            // The token follows the same rule as the key above.
            textBoxZapperPosToken.Text = SdlCache.GuidIsNullOrEmpty(mActiveVenue.ZapperToken) ? "" : mActiveVenue.ZapperToken.ToString();

            // The IP is copied as stored. A null IP leaves the box empty, because a WinForms
            // TextBox shows null text as an empty string.
            textBoxZapperIP.Text = mActiveVenue.ZapperIP;
            // A port of zero or less means no port is set and is shown blank.
            textBoxZapperPort.Text = mActiveVenue.ZapperPort <= 0 ? string.Empty : mActiveVenue.ZapperPort.ToString();

            // Zapper currencies come from their own call and are kept apart from mCurrencies,
            // which is loaded in the first lines of the constructor.
            mZapperCurrencies = SdlDB.DBServer.GetZapperCurrencies();

            // When the list is null or empty, the combo keeps its designer items and nothing is
            // selected.
            if (!SdlCache.ListIsNullOrEmpty(mZapperCurrencies))
            {
                // The list is sorted by display text before the combo is filled. The combo index
                // then matches the index in mZapperCurrencies.
                mZapperCurrencies = mZapperCurrencies.OrderBy(C => C.Text).ToList();

                // BeginUpdate and EndUpdate stop the combo from repainting on each item added.
                comboBoxZapperCurrencY.BeginUpdate();
                // Clearing first makes combo index i match mZapperCurrencies[i] from index 0.
                comboBoxZapperCurrencY.Items.Clear();
                // Example: texts "USD", "EUR" and "ZAR" sort to EUR, USD, ZAR. With
                // ZapperCurrencyID 0, the third pass matches "ZAR" and selects index 2.
                for (var i = 0; i < mZapperCurrencies.Count; i++)
                {
                    // Adding and selecting happen in the same pass, so the item to select is
                    // always the last one added.
                    comboBoxZapperCurrencY.Items.Add(mZapperCurrencies[i].Text);

                    // A saved currency ID selects the matching entry. With no saved ID, "ZAR" is
                    // preselected, compared without regard to case. If nothing matches, no entry
                    // is selected.
                    if (mActiveVenue.ZapperCurrencyID > 0)
                    {
                        // Each match overwrites SelectedItem, so if two entries share the saved
                        // ID, the later one in sorted order stays selected.
                        if (mActiveVenue.ZapperCurrencyID == mZapperCurrencies[i].ID)
                        {
                            // The item just added is the last one, so this selects the current
                            // entry.
                            comboBoxZapperCurrencY.SelectedItem =
                                comboBoxZapperCurrencY.Items[comboBoxZapperCurrencY.Items.Count - 1];
                        }
                    }
                    else
                    {
                        // ToUpper makes "zar" and "Zar" match as well. As with IDs, a later
                        // duplicate replaces an earlier selection.
                        if (mZapperCurrencies[i].Text.ToUpper() == "ZAR")
                        {
                            comboBoxZapperCurrencY.SelectedItem =
                                comboBoxZapperCurrencY.Items[comboBoxZapperCurrencY.Items.Count - 1];
                        }
                    }
                }
                // EndUpdate repaints the combo once, now that every item has been added.
                comboBoxZapperCurrencY.EndUpdate();
            }

            // A Text binding pushes the property into the box now and writes edits back into the
            // same mActiveVenue object. Nothing in this method saves that object.
            NameTxt.DataBindings.Add("Text", mActiveVenue, "Name");
            EmailTextBox.DataBindings.Add("Text", mActiveVenue, "EmailManager");
            WebsiteTextBox.DataBindings.Add("Text", mActiveVenue, "WebSite");
            // Both percentage boxes are bound, so the five-character limit set above applies to
            // what is typed into the bound values.
            PercTextBox.DataBindings.Add("Text", mActiveVenue, "DepositPercentage");
            ConfPercTextBox.DataBindings.Add("Text", mActiveVenue, "ConfDepositPercentage");
            // The deposit due days are copied as text rather than bound, so an edit here reaches
            // mActiveVenue only through explicit code.
            DaysTextBox.Text = mActiveVenue.DepositDue.ToString();
            ConfDaysTextBox.Text = mActiveVenue.ConfDepositDue.ToString();
            // The validator is attached before the binding, so it is in place when the bound value
            // first fills the box.
            FennolioValidateText.initialise(AccountNoTextBox, SdlCache.UIColumnLength("SdVenues", "AccountNumber"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The validator for AccountNoTextBox was attached on the line above, so it is in place
            // before this group of bindings fills the box.
            BlockPosCheckBox.DataBindings.Add("Checked", mActiveVenue, "BlockPos");
            AccountNoTextBox.DataBindings.Add("Text", mActiveVenue, "AccountNumber");
            // The phone boxes had their validators attached near the top, well before these
            // bindings.
            CelTextBox.DataBindings.Add("Text", mActiveVenue, "TelAfterHours");
            WorkTelTextBox.DataBindings.Add("Text", mActiveVenue, "TelBusiness");
            WorkFaxTextBox.DataBindings.Add("Text", mActiveVenue, "TelFax");

            // From here on, interface settings are read from SdlCache.Interfaces and copied into
            // the controls, not bound, unlike the venue settings bound to mActiveVenue.
            SurveyEmailTextBox.Text = SdlCache.Interfaces.SurveyEmailAddress;

            // Any ID of zero or less is shown as "0".
            eGuestEstIDtextBox.Text = (SdlCache.Interfaces.EstID > 0 ? SdlCache.Interfaces.EstID : 0).ToString();
            // The survey user ID follows the same rule: a value of zero or less shows as "0".
            eGuestUserIDtextBox.Text = (SdlCache.Interfaces.eGuestSurvUID > 0 ? SdlCache.Interfaces.eGuestSurvUID : 0).ToString();
            // A null password is shown as an empty box.
            eGuestPasswordtextBox.Text = SdlCache.Interfaces.eGuestSurvPDW != null ? SdlCache.Interfaces.eGuestSurvPDW : "";

            // The Revinate, ActiveCampaign and Everlytic values are copied without null checks. A
            // null simply shows as an empty box.
            RevinateUsernameTextBox.Text = SdlCache.Interfaces.RevinateUsername;
            RevinatePasswordTextBox.Text = SdlCache.Interfaces.RevinatePassword;

            textBoxActCampAPIKey.Text = SdlCache.Interfaces.ActiveCampaignAPIKey;
            textBoxActiveCampAccName.Text = SdlCache.Interfaces.ActiveCampaignAccName;

            EverlyticUserNameTextBox.Text = SdlCache.Interfaces.EverlyticUserName;
            EverlyticAPIKeyTextBox.Text = SdlCache.Interfaces.EverlyticAPIKey;

            // Both flags are plain copies from the interface settings, so a change to these
            // checkboxes is not written back by a binding.
            AutoMoveTempStorage.Checked = SdlCache.Interfaces.AutoMoveTempBookings;
            CRSCheckBox.Checked = SdlCache.Interfaces.CRSSync;

            // The ESD device ID is used directly as the combo index, with zero or less mapped to
            // index 0.
            FiscalComboBox.SelectedIndex = SdlCache.Interfaces.ESDDeviceID > 0 ? SdlCache.Interfaces.ESDDeviceID : 0;
            // A start date equal to the SQL minimum date is treated as unset, and the picker shows
            // the current time instead.
            ESDStartDatePicker.Value = SdlCache.Interfaces.ESDStartDate == SqlDateTime.MinValue.Value ? DateTime.Now : SdlCache.Interfaces.ESDStartDate;

            // Connection details are shown only for device IDs above 1. For any other ID the boxes
            // are cleared, so stale values are not displayed.
            if (SdlCache.Interfaces.ESDDeviceID > 1)
            {
                // Serial number, vendor and host name are copied unchanged. The host name goes
                // into the box named for the IP.
                textBoxESDPosSerialNumber.Text = SdlCache.Interfaces.ESDPosSerialNumber;
                textBoxESDPosVendor.Text = SdlCache.Interfaces.ESDPosVendor;
                textBoxESDIP.Text = SdlCache.Interfaces.ESDHostName;
                // The ESD port is blank for zero or less, the same as the Zapper port.
                textBoxESDPort.Text = SdlCache.Interfaces.ESDPort <= 0 ? string.Empty : SdlCache.Interfaces.ESDPort.ToString();
            }
            else
            {
                textBoxESDPosSerialNumber.Text = string.Empty;
                textBoxESDPosVendor.Text = string.Empty;
                textBoxESDIP.Text = string.Empty;
                textBoxESDPort.Text = string.Empty;
            }

            // The device combo is filled together with the saved ESD port name, before doESDEnable
            // decides which ESD controls are enabled.
            getPortNames(comboBoxESDDevice, SdlCache.Interfaces.ESDPortName);
            // Enabling of the ESD controls follows the loaded device ID, after the port list has
            // been filled.
            doESDEnable(SdlCache.Interfaces.ESDDeviceID);

            // The deposit and contact options here are bound to mActiveVenue again, unlike the
            // interface values just above.
            checkBoxDepositAccomOnly.DataBindings.Add("Checked", mActiveVenue, "DepositAccomOnly");
            checkBoxConfDepositAccomConfOnly.DataBindings.Add("Checked", mActiveVenue, "ConfDepositAccomConfOnly");
            checkBoxSingleGroupContact.DataBindings.Add("Checked", mActiveVenue, "SingleGroupContact");
            checkBoxNoShowCancel.DataBindings.Add("Checked", mActiveVenue, "SaveCancelAsNoShow");

            // Values 0, 1 and 2 map to arrival, creation and first-transaction dates. Any other
            // value leaves all three buttons unchecked.
            if (mActiveVenue.DepositDateType == 0)
                DepositArrivalRadioButton.Checked = true;
            else if (mActiveVenue.DepositDateType == 1)
                DepositCreateRadioButton.Checked = true;
            else if (mActiveVenue.DepositDateType == 2)
                rdoFirstTransCap.Checked = true;

            // Conference deposits have no stored date type. A due value of zero or less selects
            // arrival, and anything above selects creation.
            if (mActiveVenue.ConfDepositDue <= 0)
                ConfDepositArrivalRadioButton.Checked = true;
            else
                ConfDepositCreateRadioButton.Checked = true;

            // The time pickers are bound through Text and not Value, so each stored time moves
            // between picker and property as text.
            ArrivalDateTimePicker.DataBindings.Add("Text", mActiveVenue, "TimeArrive");
            DepartureDateTimePicker.DataBindings.Add("Text", mActiveVenue, "TimeDepart");
            CMSArriveDateTimePicker.DataBindings.Add("Text", mActiveVenue, "CMSTimeArrive");
            CMSDepartDateTimePicker.DataBindings.Add("Text", mActiveVenue, "CMSTimeDepart");
            checkBoxCMSStartMonday.DataBindings.Add("Checked", mActiveVenue, "CMSStartMonday");
            // The export path is copied, not bound, so edits reach ExportPath only through
            // explicit code.
            ExportTextBox.Text = mActiveVenue.ExportPath;
            // The enforced-field flags are all bound. Two of these checkboxes, the contact text
            // ones, already have captions taken from the venue's custom labels.
            checkBoxEnforceOnCheckIn.DataBindings.Add("Checked", mActiveVenue, "EnforceOnCheckIn");
            checkBoxContactText1.DataBindings.Add("Checked", mActiveVenue, "EnforceContactText1");
            checkBoxContactText2.DataBindings.Add("Checked", mActiveVenue, "EnforceContactText2");
            checkBoxBussSource.DataBindings.Add("Checked", mActiveVenue, "EnforceBussinessSource");
            checkBoxCarReg1.DataBindings.Add("Checked", mActiveVenue, "EnforceCarReg1");
            checkBoxEmail.DataBindings.Add("Checked", mActiveVenue, "EnforceEmail");
            checkBoxFax.DataBindings.Add("Checked", mActiveVenue, "EnforceFax");
            checkBoxFname.DataBindings.Add("Checked", mActiveVenue, "EnforceFname");
            checkBoxLname.DataBindings.Add("Checked", mActiveVenue, "EnforceLname");
            checkBoxMobile.DataBindings.Add("Checked", mActiveVenue, "EnforceMobile");
            checkBoxNationality.DataBindings.Add("Checked", mActiveVenue, "EnforceNationality");
            checkBoxReason.DataBindings.Add("Checked", mActiveVenue, "EnforceReason");
            checkBoxReservationText1.DataBindings.Add("Checked", mActiveVenue, "EnforceReservationText1");
            checkBoxReservationText2.DataBindings.Add("Checked", mActiveVenue, "EnforceReservationText2");
            checkBoxReservationText3.DataBindings.Add("Checked", mActiveVenue, "EnforceReservationText3");
            checkBoxReservationText4.DataBindings.Add("Checked", mActiveVenue, "EnforceReservationText4");
            checkBoxVouchNum.DataBindings.Add("Checked", mActiveVenue, "EnforceVoucherNumber");
            checkBoxTelNo.DataBindings.Add("Checked", mActiveVenue, "EnforceTelNo");
            checkBoxProvinceState.DataBindings.Add("Checked", mActiveVenue, "EnforceProvinceState");
            // The items are cleared and refilled before the Text binding is added, so the bound
            // value can match an entry.
            comboBoxVenueType.Items.Clear();
            // The venue type list comes from SdlDB.GetVenueTypes, and its items are in place
            // before the binding on the next line reads VenueType.
            comboBoxVenueType.Items.AddRange(SdlDB.GetVenueTypes());
            // This bound value can be overridden near the end of the constructor, where an empty
            // VenueType is shown as "Hotel".
            comboBoxVenueType.DataBindings.Add("Text", mActiveVenue, "VenueType");
            ProtectInvoicesCheckBox.DataBindings.Add("Checked", mActiveVenue, "ProtectInvoices");
            // The eRes and In1 connection boxes are bound here. Their validators are attached only
            // after the OK and Cancel handlers, near the end.
            textBoxIn1Username.DataBindings.Add("Text", mActiveVenue, "In1UserName");
            textBoxIn1Password.DataBindings.Add("Text", mActiveVenue, "In1Password");
            textBoxPort.DataBindings.Add("Text", mActiveVenue, "eResPort");
            textBoxIPAddress.DataBindings.Add("Text", mActiveVenue, "eResIPAddress");
            textBoxPassword.DataBindings.Add("Text", mActiveVenue, "eResPassword");
            textBoxUserName.DataBindings.Add("Text", mActiveVenue, "eResUserName");
            textBoxeResHotelCode.DataBindings.Add("Text", mActiveVenue, "eResHotelCode");
            textBoxIn1HotelCode.DataBindings.Add("Text", mActiveVenue, "In1HotelCode");
            // AllocationDays is bound after the three-digit validator set near the top.
            AllocDaysTextBox.DataBindings.Add("Text", mActiveVenue, "AllocationDays");
            ForceDepositCheckBox.DataBindings.Add("Checked", mActiveVenue, "ForceDeposit");
            DepositConfirmCheckBox.DataBindings.Add("Checked", mActiveVenue, "ForceDepositPayment");
            ProtectCheckBox.DataBindings.Add("Checked", mActiveVenue, "ProtectReports");
            ResetColorCheckBox.DataBindings.Add("Checked", mActiveVenue, "ResetReserColor");
            ForceRateAskCheckBox.DataBindings.Add("Checked", mActiveVenue, "ForceRateAsk");
            BOSinCMSCheckBox.DataBindings.Add("Checked", mActiveVenue, "BOSinCMS");
            ActiveOutInPOSCheckBox.DataBindings.Add("Checked", mActiveVenue, "ActiveOutsInPOS");
            PrintNotePadCheckBox.DataBindings.Add("Checked", mActiveVenue, "PrintNotePad");
            CommsAccomCheckBox.DataBindings.Add("Checked", mActiveVenue, "CommOnAccomOnly");
            checkBoxFixComms.DataBindings.Add("Checked", mActiveVenue, "FixCommission");
            chkAccLessComm.DataBindings.Add("Checked", mActiveVenue, "DepositLessComm");
            // The child label texts are bound to the boxes that were limited to eight characters.
            Child1TextBox.DataBindings.Add("Text", mActiveVenue, "Child1Text");
            Child2TextBox.DataBindings.Add("Text", mActiveVenue, "Child2Text");
            Child3TextBox.DataBindings.Add("Text", mActiveVenue, "Child3Text");
            BirthdayMessageBox.DataBindings.Add("Text", mActiveVenue, "BirthdayMessage");
            BirthdayEmailSubjectBox.DataBindings.Add("Text", mActiveVenue, "BirthdayEmailSubject");
            AnniversaryMessageBox.DataBindings.Add("Text", mActiveVenue, "AnniversaryMessage");
            AnniversaryEmailSubjectBox.DataBindings.Add("Text", mActiveVenue, "AnniversaryEmailSubject");
            textBoxLevyHeading.DataBindings.Add("Text", mActiveVenue, "LevyHeading");

            // ServerNo is bound to the box that accepts at most two digits.
            ServerNoTextBox.DataBindings.Add("Text", mActiveVenue, "ServerNo");

            // DataSource, ValueMember and DisplayMember are set before SelectedValue is bound, so
            // the bound country ID is looked up by "ID".
            ComboBox_Country.DataSource = SdlCache.Countries;
            ComboBox_Country.ValueMember = "ID";
            ComboBox_Country.DisplayMember = "Name";
            // On selection, SelectedValue writes the chosen country's ID back into
            // DefaultCountryID.
            ComboBox_Country.DataBindings.Add("SelectedValue", mActiveVenue, "DefaultCountryID");

            // The title combo is set up through the SdlCache.DataBind helper, using the active
            // titles list and the DefaultTitleID property.
            SdlCache.DataBind(TitleComboBox, SdlCache.LuLookupTitlesActive.list, mActiveVenue, "DefaultTitleID");

            // Both texts are bound to boxes limited to a fixed 40 characters.
            ResponsibleTextBox.DataBindings.Add("Text", mActiveVenue, "ResResponsibleText");
            TentativeTextBox.DataBindings.Add("Text", mActiveVenue, "TentativeText");
            // These flags are copied and not bound, so changes reach mActiveVenue only through
            // explicit code.
            TransReverseAnyCheckBox.Checked = mActiveVenue.AllowTransReverseAny;
            TransEditAnyCheckBox.Checked = mActiveVenue.AllowTransEditAny;
            AllowInviceCancelcheckBox.Checked = mActiveVenue.AllowInvoiceCancel;
            AllowCancelPayCheckBox.Checked = mActiveVenue.CancelReservationWithPayments;
            CheckOutWithoutInvoiceCheckBox.Checked = mActiveVenue.AllowCheckOutWithoutInvoice;
            CheckOutWithoutPaymentCheckBox.Checked = mActiveVenue.AllowCheckOutWithBalance;
            ManageByInvoiceControlCheckBox.Checked = mActiveVenue.ManageByInvoiceControl;
            // Bindings resume here for the cash-up, SMS, tax selection, accommodation and day-end
            // options.
            PromptCashupCheckBox.DataBindings.Add("Checked", mActiveVenue, "PromptCashup");
            SMSCheckBox.DataBindings.Add("Checked", mActiveVenue, "AllowSMSWebservice");
            checkBoxForceTaxSelection.DataBindings.Add("Checked", mActiveVenue, "ForceTaxSelection");
            checkBoxGenAccommFromRates.DataBindings.Add("Checked", mActiveVenue, "GenAccommFromRates");
            checkBoxForceCashUp.DataBindings.Add("Checked", mActiveVenue, "ForceCashupsBeforeDayEnd");
            // The contact database name is bound with no validator attached in this method.
            ContactDatabaseNameTextBox.DataBindings.Add("Text", mActiveVenue, "ContactDatabaseName");

            // Unrecognised values fall through to "never".
            switch (SdlDB.DBServer.AutomateVenueTransactions(null))
            {
                // AutomateVenueTransactions is called with a null argument, and its result picks
                // one of the three radio buttons.
                case AutomateTransConsts.Constantly:
                    radioButtonAutomateTransactionsAlways.Checked = true;
                    break;
                case AutomateTransConsts.DayEnd:
                    radioButtonAutomateTransactionsAtDayEnd.Checked = true;
                    break;
                default:
                    radioButtonAutomateTransactionsNever.Checked = true;
                    break;
            }

            // 0 selects month view and 2 selects day view. Every other value, including 1, selects
            // week view.
            switch (mActiveVenue.DefaultCMSCalenderView)
            {
                // Only one of the three view buttons is ever checked by this switch.
                case 0:
                    radioButtonCMSMonthView.Checked = true;
                    break;
                case 2:
                    radioButtonCMSDayView.Checked = true;
                    break;
                default:
                    radioButtonCMSWeekView.Checked = true;
                    break;
            }

            // These boxes show the inverse of the stored flags. A checked box means the flag is
            // false.
            checkBoxGenerateAllDays.Checked = !mActiveVenue.GenerateAllDays;
            // The two CMS automation boxes follow the same inverse rule: checked means
            // CMSAutomateAccomChg or CMSAutomateConfChg is false.
            checkBoxAutomateConfAccom.Checked = !mActiveVenue.CMSAutomateAccomChg;
            checkBoxAutomateConfVenue.Checked = !mActiveVenue.CMSAutomateConfChg;

            // SkinType is read once all bindings are set up but before any user edit, so
            // mOriginalSkin holds the stored value as loaded.
            mOriginalSkin = mActiveVenue.SkinType;

            // The four user label boxes get the user-field background colour first, then their
            // validators, then their bindings.
            UserCatTextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            UserText1TextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            UserText2TextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            UserText3TextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            // Each label box takes its length limit from its own SdVenues label column.
            FennolioValidateText.initialise(UserCatTextBox, SdlCache.UIColumnLength("SdVenues", "UserLabel"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(UserText1TextBox, SdlCache.UIColumnLength("SdVenues", "UserField1Label"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(UserText2TextBox, SdlCache.UIColumnLength("SdVenues", "UserField2Label"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(UserText3TextBox, SdlCache.UIColumnLength("SdVenues", "UserField3Label"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The user label boxes are bound to ReservationText1 to 4. The checkBoxReservationText
            // captions were set from the same fields earlier in this method.
            UserCatTextBox.DataBindings.Add("Text", mActiveVenue, "ReservationText1");
            UserText1TextBox.DataBindings.Add("Text", mActiveVenue, "ReservationText2");
            UserText2TextBox.DataBindings.Add("Text", mActiveVenue, "ReservationText3");
            UserText3TextBox.DataBindings.Add("Text", mActiveVenue, "ReservationText4");
            // The two contact text boxes follow the same pattern as the user labels: colour, then
            // validator, then binding.
            ContactText1TextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            ContactText2TextBox.BackColor = FennolioValidateText.BackcolorUserFields;
            FennolioValidateText.initialise(ContactText1TextBox, SdlCache.UIColumnLength("SdVenues", "ContactText1"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(ContactText2TextBox, SdlCache.UIColumnLength("SdVenues", "ContactText2"), "a-z,A-Z,0-9,\",/,\\,+,-,±,½,¼,°,=,_,(,),{,},[,],<,>,*,&,%,$,£,€,¥,#,@,!,:,;,’,',`,´,“,”,., ,,,?,|,ß,ê,é,ë,è,ê,É,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // These bindings feed ContactText1 and ContactText2, the same fields whose values
            // became checkbox captions near the top.
            ContactText1TextBox.DataBindings.Add("Text", mActiveVenue, "ContactText1");
            ContactText2TextBox.DataBindings.Add("Text", mActiveVenue, "ContactText2");

            // The company details are bound here, while their validators were attached at the
            // start of the connected path.
            CompNameTxt.DataBindings.Add("Text", mActiveVenue, "CompanyName");
            MerchantTxt.DataBindings.Add("Text", mActiveVenue, "MerchantNumber");
            RegNoTxt.DataBindings.Add("Text", mActiveVenue, "CompanyRegNumber");
            TaxRegNoTxt.DataBindings.Add("Text", mActiveVenue, "VATRegNo");

            // An initial delay of zero shows the tip at once, and AutoPopDelay keeps it visible
            // for five seconds.
            var toolTip1 = new ToolTip
            {
                AutoPopDelay = 5000,
                InitialDelay = 0,
                ReshowDelay = 0,
                ShowAlways = true
            };

            // The deposit message text may contain the placeholders #amount# and #date#.
            toolTip1.SetToolTip(DepositRichTextBox, "Enter #amount# for amount - #date# for date");

            // Both cancellation policies and the five document messages are bound to rich text
            // boxes.
            CancellationPolicyRichTextBox.DataBindings.Add("Text", mActiveVenue, "CancellationPolicy");
            richTextBoxCancelConfPolicy.DataBindings.Add("Text", mActiveVenue, "CancellationPolicyConference");
            InvoiceRichTextBox.DataBindings.Add("Text", mActiveVenue, "InvoiceMessage");
            ProFormaRichTextBox.DataBindings.Add("Text", mActiveVenue, "ProFormaMessage");
            // The deposit message box is the one that shows the placeholder tooltip set up above.
            DepositRichTextBox.DataBindings.Add("Text", mActiveVenue, "DepositMessage");
            WaitlistRichTextBox.DataBindings.Add("Text", mActiveVenue, "WaitlistMessage");
            QuotationRichTextBox.DataBindings.Add("Text", mActiveVenue, "QuotationMessage");
            // Each document type has its own header box bound here.
            InvoiceTextBox.DataBindings.Add("Text", mActiveVenue, "InvoiceHeader");
            ProFormaTextBox.DataBindings.Add("Text", mActiveVenue, "ProFormaHeader");
            DepositTextBox.DataBindings.Add("Text", mActiveVenue, "DepositHeader");
            WaitlistTextBox.DataBindings.Add("Text", mActiveVenue, "WaitlistHeader");
            QuotationTextBox.DataBindings.Add("Text", mActiveVenue, "QuotationHeader");
            // The PDF and summary display options are bound next.
            checkBoxShowSubtotals.DataBindings.Add("Checked", mActiveVenue, "ShowSubTotals");
            checkBoxShowCustomHeader.DataBindings.Add("Checked", mActiveVenue, "ShowCustomHeader");
            CheckBoxShowSummary.DataBindings.Add("Checked", mActiveVenue, "ShowSummary");
            checkBoxShowRatePDF.DataBindings.Add("Checked", mActiveVenue, "ShowRatePDF");
            ConvertCustDocPDF.DataBindings.Add("Checked", mActiveVenue, "ConvertCustomDocsPDF");
            // The banking, cancel and package options each have one flag per document type:
            // invoice, pro forma, deposit, waitlist and quotation.
            BankingInvoiceCheckBox.DataBindings.Add("Checked", mActiveVenue, "InvoiceBanking");
            BankingProFormaCheckBox.DataBindings.Add("Checked", mActiveVenue, "ProFormaBanking");
            BankingDepositCheckBox.DataBindings.Add("Checked", mActiveVenue, "DepositBanking");
            BankingWaitlistCheckBox.DataBindings.Add("Checked", mActiveVenue, "WaitlistBanking");
            BankingQuotationCheckBox.DataBindings.Add("Checked", mActiveVenue, "QuotationBanking");
            CancelInvoiceCheckBox.DataBindings.Add("Checked", mActiveVenue, "InvoiceCancel");
            CancelProFormaCheckBox.DataBindings.Add("Checked", mActiveVenue, "ProFormaCancel");
            CancelDepositCheckBox.DataBindings.Add("Checked", mActiveVenue, "DepositCancel");
            CancelWaitlistCheckBox.DataBindings.Add("Checked", mActiveVenue, "WaitlistCancel");
            CancelQuotationCheckBox.DataBindings.Add("Checked", mActiveVenue, "QuotationCancel");
            PackageInvoiceCheckBox.DataBindings.Add("Checked", mActiveVenue, "InvoicePackage");
            PackageProFormaCheckBox.DataBindings.Add("Checked", mActiveVenue, "ProFormaPackage");
            PackageDepositCheckBox.DataBindings.Add("Checked", mActiveVenue, "DepositPackage");
            PackageWaitlistCheckBox.DataBindings.Add("Checked", mActiveVenue, "WaitlistPackage");
            PackageQuoteCheckBox.DataBindings.Add("Checked", mActiveVenue, "QuotationPackage");
            // The small remarks option is bound to SmallRemarksBox.
            checkBoxSmallForms.DataBindings.Add("Checked", mActiveVenue, "SmallRemarksBox");
            // Longitude and latitude are bound to boxes limited to ten characters of digits, point
            // and minus.
            LongTextBox.DataBindings.Add("Text", mActiveVenue, "Longitude");
            LatTextBox.DataBindings.Add("Text", mActiveVenue, "Latitude");
            // The Sage credentials are copied, not bound.
            textBoxSageUserName.Text = mActiveVenue.SageUserName;
            textBoxSagePassword.Text = mActiveVenue.SagePassword;
            // Both permit flags are bound, and so is the indemnity text on the line after.
            CheckBoxPermitInHouseCheckedOutOnly.DataBindings.Add("Checked", mActiveVenue, "PermitInHouseCheckedOutOnly");
            PermitActiveOutDayEndCheckBox.DataBindings.Add("Checked", mActiveVenue, "PermitActiveOutDayEnd");
            IndemnityRichTextBox.DataBindings.Add("Text", mActiveVenue, "IndemnityText");

            // GOSMsgCellNo gets the phone character list and its column limit before it is bound,
            // so the validator is in place when the value first fills the box.
            FennolioValidateText.initialise(GOSMsgCellNo, SdlCache.UIColumnLength("SdVenues", "GOSMsgCellNo"), @"0-9,(,),-, ,+", true);
            GOSMsgCellNo.DataBindings.Add("Text", mActiveVenue, "GOSMsgCellNo");
            // The meal time pickers are bound through Text, the same as the arrival and departure
            // pickers.
            BreakfastEndDateTimePicker.DataBindings.Add("Text", mActiveVenue, "BreakFastEnd");
            LunchEndDateTimePicker.DataBindings.Add("Text", mActiveVenue, "LunchEnd");
            DinnerStartDateTimePicker.DataBindings.Add("Text", mActiveVenue, "DinnerStart");
            DinnerEndDateTimePicker.DataBindings.Add("Text", mActiveVenue, "DinnerEnd");

            // Employees and report servers are loaded only after all bindings above exist.
            loadEmployees();
            loadReportServersTable();

            // YearEnd is stored 1-based. A value of zero or less selects index 1, and a value of 3
            // selects index 2.
            if (mActiveVenue.YearEnd <= 0)
                YearEndComboBox.SelectedIndex = 1;
            else
                YearEndComboBox.SelectedIndex = mActiveVenue.YearEnd - 1;

            // IndexOf returns -1 when the stored day count is not in the list, which leaves the
            // combo with no selection.
            ForceDayEndDaysCombo.SelectedIndex = ForceDayEndDaysCombo.Items.IndexOf(mActiveVenue.ForceDayEndDays.ToString());
            // These codes are stored as 0-based combo indexes and are used unchanged.
            PastelCategoryComboBox.SelectedIndex = mActiveVenue.PastelCategory;
            comboBoxPrimaryTaxCode.SelectedIndex = mActiveVenue.PrimaryTaxCode;
            comboBoxLongStayTaxCode.SelectedIndex = mActiveVenue.LongStayTaxCode;
            comboBoxZeroRatedTaxCode.SelectedIndex = mActiveVenue.ZeroRatedTaxCode;
            comboBoxSTDAccomTaxCode.SelectedIndex = mActiveVenue.StandardAccommodationTaxCode;
            comboBoxBadDebtTaxCode.SelectedIndex = mActiveVenue.BadDebtTaxCode;
            // The GDC character is selected by item value, not by index.
            comboBoxGDCCharacter.SelectedItem = mActiveVenue.GDCCharacter;
            // Templates and formats are stored 1-based, so a stored 1 selects the first item.
            WordProformaTemplateComboBox.SelectedIndex = mActiveVenue.WordProformaTemplate - 1;
            WordInvoiceTemplateComboBox.SelectedIndex = mActiveVenue.WordInvoiceTemplate - 1;
            WordDepositTemplateComboBox.SelectedIndex = mActiveVenue.WordDepositTemplate - 1;
            WordQuotationTemplateComboBox.SelectedIndex = mActiveVenue.WordQuotationTemplate - 1;
            WordWaitlistTemplateComboBox.SelectedIndex = mActiveVenue.WordWaitlistTemplate - 1;
            // The five document formats follow the same 1-based rule as the templates.
            comboBoxProformaFormat.SelectedIndex = mActiveVenue.ProformaFormat - 1;
            comboBoxInvoiceFormat.SelectedIndex = mActiveVenue.InvoiceFormat - 1;
            comboBoxDepositFormat.SelectedIndex = mActiveVenue.DepositFormat - 1;
            comboBoxQuotationFormat.SelectedIndex = mActiveVenue.QuotationFormat - 1;
            comboBoxWaitlistFormat.SelectedIndex = mActiveVenue.WaitlistFormat - 1;
            // The accounting system code is 0-based, like the Pastel category and tax codes.
            AccountingSystemComboBox.SelectedIndex = mActiveVenue.AccountingSystem;
            // A negative company ID is shown as an empty box, while zero is shown as "0".
            PastelCompanyIDTextBox.Text = mActiveVenue.PastelCompanyID >= 0 ? mActiveVenue.PastelCompanyID.ToString() : "";
            // The company name and both exclusion flags are copied, not bound.
            AcctgCompanyNametextBox.Text = mActiveVenue.AccountingCompanyName;
            checkBoxExcludePayments.Checked = mActiveVenue.PastelExcludePayments;
            ExcludeSuppliersGRVsCheckBox.Checked = mActiveVenue.PastelExludeSuppliersGRVs;
            // The two buttons are always set to opposite states from the single PostSummary flag.
            radioButtonSingleGuestAcc.Checked = mActiveVenue.PostSummary;
            radioButtonNewAcc.Checked = !mActiveVenue.PostSummary;
            // The totals option is set from its own flag, independently of the pair of buttons
            // above.
            radioButtonTotals.Checked = mActiveVenue.PostSummaryTotals;
            checkBoxActivateForeignCurrency.Checked = mActiveVenue.ActivateForeignCurrency;

            // When a remote IP address is stored, its port and casual-sales flag are shown and the
            // NightsBridge ID is cleared. Otherwise the remote fields take defaults of port "0"
            // with casual sales checked, and the NightsBridge ID is shown.
            if (!string.IsNullOrEmpty(mActiveVenue.POSRemoteRes.IPAddressString))
            {
                // The port is shown as its number, so a stored 0 appears as "0".
                POSRemoteResIPAddrTextBox.Text = mActiveVenue.POSRemoteRes.IPAddressString;
                POSRemoteResIPPortTextBox.Text = mActiveVenue.POSRemoteRes.IPPort.ToString();
                POSRemoteResPostCasualSalesCbx.Checked = mActiveVenue.POSRemoteRes.PostCasualSales;
                NightsBridgeBBIDTxb.Text = "";
            }
            else
            {
                POSRemoteResIPAddrTextBox.Text = string.Empty;
                POSRemoteResIPPortTextBox.Text = @"0";
                POSRemoteResPostCasualSalesCbx.Checked = true;
                NightsBridgeBBIDTxb.Text = mActiveVenue.NightsBridgeBBID;
            }

            // Currency codes are loaded after all the venue values above are in place.
            loadCurrencyCodes();

            // The GOA text is copied into the box, not bound.
            GOARichTextBox.Text = mActiveVenue.GOAText;

            // IDs of zero or less are shown blank.
            PayNowIDTextBox.Text = mActiveVenue.PayNowID > 0 ? mActiveVenue.PayNowID.ToString() : "";
            // The PayGate company ID fills the box that was limited to 50 digits.
            PayGateTokenTextBox.Text = mActiveVenue.PayGateCompanyID > 0 ? mActiveVenue.PayGateCompanyID.ToString() : "";
            // The password is copied as stored.
            PayGatePasswordTextBox.Text = mActiveVenue.PayGatePassword;
            // The label joins "LO" with the venue ID, so venue 12 shows "LO12".
            LOLabel.Text = "LO" + mActiveVenue.VenueID;

            // The same local is reused for each of the four images in turn.
            SdlImage img;

            // Each image is loaded only when its ID is positive. The loaded image is kept in a
            // field as well as being shown.
            if (mActiveVenue.LogoImageID > 0)
            {
                // The loaded image goes into mLogoImage and into the logo picture box. The map,
                // brochure and watermark below follow the same steps.
                img = SdlDB.DBServer.LoadImage(mActiveVenue.LogoImageID);
                mLogoImage = img.Image;
                // addImage places the loaded image into the given picture box.
                addImage(LogoPictureBox, img.Image);
            }

            if (mActiveVenue.MapImageID > 0)
            {
                img = SdlDB.DBServer.LoadImage(mActiveVenue.MapImageID);
                mMapImage = img.Image;

                addImage(MapPictureBox, img.Image);
            }

            if (mActiveVenue.BrochureImageID > 0)
            {
                img = SdlDB.DBServer.LoadImage(mActiveVenue.BrochureImageID);
                mBrochureImage = img.Image;
                addImage(BrochurePictureBox, img.Image);
            }

            if (mActiveVenue.WatermarkImageID > 0)
            {
                img = SdlDB.DBServer.LoadImage(mActiveVenue.WatermarkImageID);
                mWatermarkImage = img.Image;
                addImage(WatermarkPictureBox, img.Image);
            }

            // The two gratuity buttons are set from separate flags, and the supervisor allocation
            // flag is copied after them.
            resGratuityRadio.Checked = mActiveVenue.ManageRESGratuities;
            posGratuityRadio.Checked = mActiveVenue.ManagePOSGratuities;
            checkBoxAllocatePayToWaiter.Checked = mActiveVenue.AllocateSupervisorPaymentsToWaiter;

            // The POS settings tab is removed when the POS application may not be executed.
            if (!SdlDB.DBServer.MayExecuteApp((int)ShAppTypes.Pos))
                VenueTabControl.TabPages.Remove(TabPosSettings);

            // Changed is cleared after all values are loaded, so filling the form is not counted
            // as a user edit.
            FennolioOkCancel.mOKFunc += OK_Clicked;
            // The handlers are added with +=, so each call to this constructor attaches one OK
            // handler and one Cancel handler to this form's own FennolioOkCancel.
            FennolioOkCancel.mCancelFunc += Cancel_Clicked;
            FennolioOkCancel.Changed = false;

            // These eRes and In1 fields get their validators after their bindings. Their limits
            // are fixed at 15 characters, 10 for hotel codes and 6 for the port.
            FennolioValidateText.initialise(textBoxIn1Password, 15, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxIn1Username, 15, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxPort, 6, "0-9", true);
            FennolioValidateText.initialise(textBoxPassword, 15, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxIPAddress, 15, "0-9,.", true);
            FennolioValidateText.initialise(textBoxUserName, 15, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxeResHotelCode, 10, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            FennolioValidateText.initialise(textBoxIn1HotelCode, 10, "a-z,A-Z,0-9,&, ,’,`,´,',.,-,+,(,),/,ß,ê,é,ë,è,ê,â,ä,à,å,Ä,ô,ö,ò,Å,á,ó,ú,û,ù,ü,Ö,Ü", true);
            // The Pastel company ID takes up to nine digits, so the largest value that can be
            // typed is 999999999.
            FennolioValidateText.initialise(PastelCompanyIDTextBox, 9, "0-9", true);

            // doACCEnabled is called with false once all fields have been filled.
            doACCEnabled(false);

            // The replication grid columns are built from the table and style created before
            // InitializeComponent.
            createReplicationGridColumns();

            // A null or empty venue type shows "Hotel" as text without selecting an item.
            if (mActiveVenue.VenueType == null || mActiveVenue.VenueType == "")
                comboBoxVenueType.Text = "Hotel";
            else
                comboBoxVenueType.SelectedItem = mActiveVenue.VenueType;

            // The CMS calendar view can be changed only in the Res and Cms applications.
            groupBoxCMSCalenderView.Enabled = SdlDB.CurrentApp == ShAppTypes.Res || SdlDB.CurrentApp == ShAppTypes.Cms;

            // In the GetSetUp application, reservation, conference, deposit, survey and marketing
            // options are hidden, and the enforced-fields and remote tabs are removed.
            if (SdlDB.CurrentApp == ShAppTypes.GetSetUp)
            {
                // Hiding leaves the controls and their bindings in place, so the hidden values are
                // still loaded into mActiveVenue's controls.
                labelVenueType.Visible = false;
                comboBoxVenueType.Visible = false;
                groupBoxAutomateTransactions.Visible = false;
                label35.Visible = false;
                GOSMsgCellNo.Visible = false;
                label20.Visible = false;
                ServerNoTextBox.Visible = false;
                CheckOutWithoutInvoiceCheckBox.Visible = false;
                CheckOutWithoutPaymentCheckBox.Visible = false;
                groupBox3.Visible = false;
                groupBoxCMSCalenderView.Visible = false;
                groupBoxCRSSettings.Visible = false;
                InterfaceLabel.Visible = false;
                InterfaceComboBox.Visible = false;
                AllocDaysLabel.Visible = false;
                AllocDaysTextBox.Visible = false;
                checkBoxSingleGroupContact.Visible = false;
                checkBoxNoShowCancel.Visible = false;
                checkBoxGenAccommFromRates.Visible = false;
                checkBoxCMSStartMonday.Visible = false;
                checkBoxForceTaxSelection.Visible = false;
                ResetColorCheckBox.Visible = false;
                ForceRateAskCheckBox.Visible = false;
                BOSinCMSCheckBox.Visible = false;
                CommsAccomCheckBox.Visible = false;
                checkBoxFixComms.Visible = false;
                ActiveOutInPOSCheckBox.Visible = false;
                DepositsGroupBox.Visible = false;
                ConfDepositsGroupBox.Visible = false;
                groupBoxDepositSettings.Visible = false;
                // Removing a page takes it out of the tab control, but the controls on it keep the
                // bindings added above.
                VenueTabControl.TabPages.Remove(TabEnforcedFields);
                VenueTabControl.TabPages.Remove(tabPageRemote);
                groupBoxDeposit.Visible = false;
                PackageProFormaCheckBox.Visible = false;
                CancelProFormaCheckBox.Visible = false;
                CancelInvoiceCheckBox.Visible = false;
                groupBoxQuotation.Visible = false;
                groupBoxWaitlist.Visible = false;
                label37.Visible = false;
                richTextBoxCancelConfPolicy.Visible = false;
                label6.Visible = false;
                CancellationPolicyRichTextBox.Visible = false;
                TentativeLabel.Visible = false;
                TentativeTextBox.Visible = false;
                groupBox4.Visible = false;
                ResponsibleLabel.Visible = false;
                ResponsibleTextBox.Visible = false;
                UserCatLabel.Visible = false;
                UserCatTextBox.Visible = false;
                UserText1Label.Visible = false;
                UserText1TextBox.Visible = false;
                UserText2Label.Visible = false;
                UserText2TextBox.Visible = false;
                UserText3Label.Visible = false;
                UserText3TextBox.Visible = false;
                BirthdayMessagegroupBox.Visible = false;
                AnniversaryMessagegroupBox.Visible = false;
                groupBox5.Visible = false;
                checkBoxSmallForms.Visible = false;
                SurveygroupBox.Visible = false;
                eGuestSurvgroupBox.Visible = false;
                CheckBoxPermitInHouseCheckedOutOnly.Visible = false;
                PermitActiveOutDayEndCheckBox.Visible = false;
                PackageInvoiceCheckBox.Visible = false;
                AllowCancelPayCheckBox.Visible = false;
                BDCSurvGroupBox.Visible = false;
                buttonCheckBDCReviews.Visible = false;
                comboBoxBDCReviewuser.Visible = false;
                labelBDCReviewEmployee.Visible = false;
                groupBoxActiveCampaign.Visible = false;
            }

            // Reservation auto-cancel setup is initialised last. It runs for every application,
            // including GetSetUp, and after the OK and Cancel handlers are attached.
            autoCancelReservationsSetup.initialize();
        }
    }
}
