/*
 * Reads and deletes rows of the SdChannels table through SqlClient, turning them into SdlChannel
 * objects, a small contact struct and single-value lookups. The full channel list comes from
 * loadAll, which the mChannels getter runs on every read, so getChannel and GetChannelID scan a
 * freshly queried array each time rather than a cached one. The single-value lookups each take
 * their own connection from SdlDB.newConnection, read at most one row and close it. Every method
 * that queries through its own connection, except delete, logs a failure via SdlDB.WriteLog and
 * rethrows it wrapped in a new Exception that keeps the original as inner exception.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

namespace LANREVO
{
  /// <summary>
  /// Manipulate Channels in LordaliaDB
  /// </summary>
  [Serializable]
  public class SdlChannels
  {
    /// <summary>
    /// Contact data for one channel as filled by GetChannelBookedByDetails. A default instance has
    /// all four fields null, while a found row sets each field to a string, using an empty string
    /// for a database null.
    /// </summary>
    public struct ChannelBookedByDetails
    {
      public string ChannelName;
      /// <summary>
      /// Built in the query from the admin first name and last name joined by a single space.
      /// </summary>
      public string ContactPerson;
      public string ContactEmail;
      public string ContactTell;
    }

    //.........................
    //
    //
    //	Section : Lists of Channels
    //
    //
    //.........................

    private static SdlChannel[] _mChannels;

    /// <summary>
    /// The available Channels
    /// </summary>
    public static SdlChannel[] mChannels
    {
      // Runs loadAll on every read, so each access queries the whole table and returns a new
      // array. The array is null when the table has no rows.
      get
      {
        return SdlChannels.loadAll();
      }
      set
      {
        SdlChannels._mChannels = value;
      }
    }

    /// <summary>
    /// Gets the information against which this booking was done
    /// </summary>
    /// <param name="pChannelID"></param>
    /// <returns></returns>
    public static SdlChannels.ChannelBookedByDetails GetChannelBookedByDetails(int pChannelID)
    {
      // Returned as is when the ID is zero or negative or when no row matches, so in those cases
      // callers get null fields rather than empty strings.
      SdlChannels.ChannelBookedByDetails info = new SdlChannels.ChannelBookedByDetails();
      if (pChannelID <= 0)
        return info;
      SqlConnection conn = SdlDB.newConnection();
      try
      {
        // Under SQL Server's default null concatenation, a null first name or last name makes the
        // whole ContactPerson expression null, which is then stored as an empty string.
        SqlCommand comm = new SqlCommand("SELECT C.Name,(C.AdminFirstname + ' ' + C.AdminLastname) AS ContactPerson,C.AdminEmail,C.AdminTell FROM SdChannels C WHERE C.ChannelID=" + pChannelID.ToString(), conn);
        comm.CommandType = CommandType.Text;
        conn.Open();
        SqlDataReader myRead = comm.ExecuteReader();
        // Only the first returned row is read, and any further matching rows are ignored.
        if (myRead.Read())
        {
          info = new ChannelBookedByDetails();
          info.ChannelName = myRead.IsDBNull(0) ? "" : myRead.GetString(0);
          info.ContactPerson = myRead.IsDBNull(1) ? "" : myRead.GetString(1);
          info.ContactEmail = myRead.IsDBNull(2) ? "" : myRead.GetString(2);
          info.ContactTell = myRead.IsDBNull(3) ? "" : myRead.GetString(3);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        // The connection is closed here as well as in the try block, because the catch leaves the
        // method by throwing.
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("SdAccounts : Error in Account table, could not load details...", ex);
      }
      return info;
    }

    public static SdlChannel getChannel(int channelID)
    {
      // Searches the array from mChannels in order for a matching ID. An ID of zero or less, or an
      // empty table, returns null without searching. Because the property reloads on each read,
      // the null check and the loop each run loadAll.
      if (mChannels != null && channelID > 0)
      {
        foreach (SdlChannel channel in SdlChannels.mChannels)
        {
          if (channelID == channel.ChannelID)
          {
            return channel;
          }
        }
      }
      return null;
    }

    public static int GetChannelID(string userName, string userPassword)
    {
      // Trims both inputs, then returns the ID of the first loaded channel whose user name matches
      // ignoring case and whose password matches exactly, case included. It returns -1 when
      // nothing matches or the table is empty. Example: stored user "Desk" with password "Ab1"
      // matches inputs " desk " and "Ab1 ", but not "ab1". A null argument throws at Trim before
      // any lookup.
      userName = userName.Trim();
      userPassword = userPassword.Trim();

      if (mChannels == null)
        return -1;
      foreach (SdlChannel channel in SdlChannels.mChannels)
      {
        if (String.Compare(channel.UserName, userName, true) == 0 && String.Compare(channel.Password, userPassword, false) == 0)
        {
          return channel.ChannelID;
        }
      }
      return -1;
    }

    public static string GetChannelName(int pChannelID)
    {
      // IDs from the SdlDB.ChannelID enum map to fixed display strings without a database call,
      // and -1 gives an empty string. Any other value falls through to GetName, which queries
      // SdChannels.
      switch (pChannelID)
      {
        case -1:
          return String.Empty;
        case (int)SdlDB.ChannelID.eRes:
          return "eRes";
        case (int)SdlDB.ChannelID.Staah:
          return "Staah";
        case (int)SdlDB.ChannelID.JalvaNix:
          return "JalvaNix";
        case (int)SdlDB.ChannelID.BookingCom:
          return "Booking.com";
        case (int)SdlDB.ChannelID.NBridge:
          return "NightsBridge";
        case (int)SdlDB.ChannelID.Expedia:
          return "Expedia";
        case (int)SdlDB.ChannelID.Agoda:
          return "Agoda";
        case (int)SdlDB.ChannelID.TripAdvisor:
          return "TripAdvisor";
        case (int)SdlDB.ChannelID.Sabre:
          return "Sabre";
        case (int)SdlDB.ChannelID.MyAllocator:
          return "MyAllocator";
        case (int)SdlDB.ChannelID.TravelBook:
          return "TravelBook";
        case (int)SdlDB.ChannelID.HostelWorld:
          return "HostelWorld";
        case (int)SdlDB.ChannelID.Tourvest:
          return "Tourvest";
        default:
          // An ID with no row in SdChannels comes back from GetName as an empty string.
          return GetName(pChannelID);
      }
    }

    /// <summary>
    /// Name of specified Channel
    /// </summary>
    /// <param name="channelID">the Channel's ID</param>
    /// <returns></returns>
    public static string GetName(int channelID)
    {
      // Returns the stored Name column as it is, so unlike loadAll it keeps any " - All Channels"
      // suffix. A missing row or a null name gives an empty string.
      string name = "";
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      try
      {
        conn.Open();

        SqlCommand comm = new SqlCommand(
        "SELECT Name FROM SdChannels WHERE ChannelID=" + channelID.ToString(),
        conn);
        myRead = comm.ExecuteReader();
        if (myRead.Read())
        {
          name = myRead.IsDBNull(0) ? "" : myRead.GetString(0);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("SdlRoom : Error in Channel table, could not load Channel name...", ex);
      }
      return name;
    }

    public static bool IsLiteChannel(int channelID)
    {
      // Stays false when no row matches. The column is read without a null check, so a null
      // IsLiteChannel value makes GetBoolean throw, and the catch below logs it and rethrows it
      // wrapped.
      bool result = false;
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      try
      {
        conn.Open();

        SqlCommand comm = new SqlCommand(
        "SELECT IsLiteChannel FROM SdChannels WHERE ChannelID=" + channelID.ToString(),
        conn);
        myRead = comm.ExecuteReader();
        if (myRead.Read())
        {
          result = myRead.GetBoolean(0);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("Could not load Channel details...", ex);
      }
      return result;
    }

    /// <summary>
    /// Show multiple venues
    /// </summary>
    /// <returns></returns>
    public static bool ShowMultipleVenues(int pChannelID)
    {
      // Stays false when no row matches or the column is null. loadAll treats a null in this same
      // column as true, so for a null value the two give different answers.
      bool result = false;
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      try
      {
        conn.Open();

        SqlCommand comm = new SqlCommand(
        "SELECT ShowMultipleVenues FROM SdChannels WHERE ChannelID = " + pChannelID.ToString(),
        conn);
        myRead = comm.ExecuteReader();
        if (myRead.Read())
        {
          result = !myRead.IsDBNull(0) && myRead.GetBoolean(0);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("Could not load info...", ex);
      }
      return result;
    }

    public static bool IsOwnWebsiteChannel(int pChannelID)
    {
      // Uses the same single-row pattern as ShowMultipleVenues: a missing row or a null column
      // reads as false, which matches the default loadAll uses for OwnWebsiteChannel.
      bool result = false;
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      try
      {
        conn.Open();

        SqlCommand comm = new SqlCommand(
        "SELECT OwnWebsiteChannel FROM SdChannels WHERE ChannelID = " + pChannelID.ToString(),
        conn);
        myRead = comm.ExecuteReader();
        if (myRead.Read())
        {
          result = !myRead.IsDBNull(0) && myRead.GetBoolean(0);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("Could not load info...", ex);
      }
      return result;
    }

    public static bool delete(int channelID, SqlConnection conn)
    {
      // Works on the caller's connection but opens and closes it itself, so the connection must be
      // closed when it is passed in. A negative ID skips the command and returns false, while zero
      // is allowed. The method returns true when at least one row was removed, and any exception
      // goes straight to the caller.
      bool result = false;

      conn.Open();
      if (channelID >= 0 )
      {
        SqlCommand delComm = new SqlCommand("DELETE FROM SdChannels WHERE ChannelID = "
            + channelID.ToString(), conn);
        result = (delComm.ExecuteNonQuery() > 0);
      }
      conn.Close();
      return result;
    }
    /// <summary>
    /// Builds one SdlChannel per row, sorted by Name, into an array whose length comes from a row
    /// count taken first. It returns null when the count is zero. If rows are added between the
    /// count and the select, the guard in the loop drops the extras. If rows are removed, the
    /// trailing slots stay null.
    /// </summary>
    private static SdlChannel[] loadAll()
    {
      int i = 0, iCount, j;
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      SdlChannel[] resultChannels = null;
      try
      {
        // The count fixes the array length before the main query runs, and it uses the same
        // connection object that is opened afterwards.
        iCount = SdlDB.countRows("SdChannels", "", conn);
        if (iCount > 0)
        {
          resultChannels = new SdlChannel[iCount];

          // Each reader ordinal below is a column's position in this list. Inserting or removing a
          // column here shifts every later ordinal, so the reads must be renumbered along with it.
          // Ordinal 37 is a correlated subquery that returns the integrator's name.
          string strComm = "SELECT ChannelID,IntegratorID,VenueCommPerc,VenueCommAmount,VenueCommMontlyAmount,VenueCommCurrency,LordaliaCommPerc,LordaliaCommAmount,LordaliaCommMontlyAmount,LordaliaCurrency,"
          + "CommencementDate,PostalAddress,PostalProv,PostalCode,PostalCity,PostalCountryID,PhysicalAddress,PhysicalProv,PhysicalCode,PhysicalCity,PhysicalCountryID,"
          + "AdminLastname,AdminFirstname,AdminCell,AdminTell,AdminFax,AdminEmail,TechicalLastname,TechicalFirstname,TechicalCell,"
          + "TechicalTell,TechicalFax,TechicalEmail,Name,CommissionDeducted,GuestPays,PrivateChannel,(SELECT Name FROM SdIntegrators WHERE IntegratorID = SdChannels.IntegratorID),"
          + "TimeArrive,TimeDepart,ContactText1,ContactText2,LabelChild1,LabelChild2,LabelChild3,ForceNewTrans,UseTax,TaxPercentage,AllowCRSHistory,"
          + "DepositPerc,CurrencySymbol,WebsiteBackgroundColorR,WebsiteBackgroundColorG,WebsiteBackgroundColorB,WebsitePanelColorR,WebsitePanelColorG,WebsitePanelColorB,"
          + "WebsitePanelFontColorR,WebsitePanelFontColorG,WebsitePanelFontColorB,WebsiteGridHeaderColorR,WebsiteGridHeaderColorG,WebsiteGridHeaderColorB,"
          + "WebsiteGridHeaderFontColorR,WebsiteGridHeaderFontColorG,WebsiteGridHeaderFontColorB,ShowMultipleVenues,UserName,Password,Font,OwnWebsiteChannel,"
          + "CompanySourceChannelID,VCSTerminal,IsLiteChannel,ShowExtraAvailability,WebsiteButtonBackgroundColorR,WebsiteButtonBackgroundColorG,WebsiteButtonBackgroundColorB,"
          + "WebsiteButtonFontColorR,WebsiteButtonFontColorG,WebsiteButtonFontColorB,WebsiteButtonHoverBackgroundColorR,WebsiteButtonHoverBackgroundColorG,WebsiteButtonHoverBackgroundColorB,"
          + "WebsiteButtonHoverFontColorR,WebsiteButtonHoverFontColorG,WebsiteButtonHoverFontColorB,DefaultCountry,ConfirmationDepositPercentage,"
          + "Levy1Name,Levy2Name,Levy1Percentage,Levy2Percentage,Levy1AccomOnly,Levy2AccomOnly,Levy1RateType,Levy2RateType,TaxName,AllowInvoiceCancel,InvoiceSummaryDisplayed,"
          + "ApplyLevy1OnPackageExtras,ApplyLevy2OnPackageExtras,CancellationPolicy,"
          + "InvoiceHeader,ProFormaHeader,LevyHeading,InvoiceMessage,ProFormaMessage,BankName,BankBranchName,BankBranchCode,"
          + "BankAccountHolder,BankAccountNumber,BankSwiftCode,InvoiceBanking,ProFormaBanking,InvoiceCancel,ProFormaCancel,"
          + "CompanyRegNo,VATRegNo,Website,CompanyInvoiceName,SourceChannelID,DepositDueDays,DepositDueFromDateCreated,ReservationText1,"
          + "ReservationText2,ReservationText3,ReservationText4,IsWhitelabel,PayGateCompanyID,PayGatePassword,UseChannelColors FROM SdChannels ORDER BY Name";
          conn.Open();
          SqlCommand comm = new SqlCommand(strComm, conn);
          myRead = comm.ExecuteReader();
          i = 0;
          while (myRead.Read())
          {
            // Stops filling once the array is full, so rows beyond the earlier count are never
            // indexed out of range.
            if (i >= iCount) break;

            int result;
            result = SdlDB.SQLGetId(myRead, 0);
            resultChannels[i] = new SdlChannel();

            resultChannels[i].ChannelID = result;

            resultChannels[i].IntegratorID = SdlDB.SQLGetId(myRead, 1);
            resultChannels[i].VenueCommPerc = myRead.IsDBNull(2) ? 0 : (float)myRead.GetFloat(2);
            resultChannels[i].VenueCommAmount = myRead.IsDBNull(3) ? 0 : myRead.GetDecimal(3);
            resultChannels[i].VenueCommMontlyAmount = myRead.IsDBNull(4) ? 0 : myRead.GetDecimal(4);
            resultChannels[i].VenueCommCurrency = SdlDB.SQLGetId(myRead, 5);
            resultChannels[i].LordaliaCommPerc = myRead.IsDBNull(6) ? 0 : (float)myRead.GetFloat(6);
            resultChannels[i].LordaliaCommAmount = myRead.IsDBNull(7) ? 0 : myRead.GetDecimal(7);
            resultChannels[i].LordaliaCommMontlyAmount = myRead.IsDBNull(8) ? 0 : myRead.GetDecimal(8);
            resultChannels[i].LordaliaCommCurrency = SdlDB.SQLGetId(myRead, 9);
            // A null commencement date takes the date on which the load runs.
            resultChannels[i].CommencementDate = myRead.IsDBNull(10) ? DateTime.Today : myRead.GetDateTime(10);
            resultChannels[i].PostalAddress = myRead.IsDBNull(11) ? "" : myRead.GetString(11);
            resultChannels[i].PostalProv = myRead.IsDBNull(12) ? "" : myRead.GetString(12);
            resultChannels[i].PostalCode = myRead.IsDBNull(13) ? "" : myRead.GetString(13);
            resultChannels[i].PostalCity = myRead.IsDBNull(14) ? "" : myRead.GetString(14);
            resultChannels[i].PostalCountryID = SdlDB.SQLGetId(myRead, 15);
            resultChannels[i].PhysicalAddress = myRead.IsDBNull(16) ? "" : myRead.GetString(16);
            resultChannels[i].PhysicalProv = myRead.IsDBNull(17) ? "" : myRead.GetString(17);
            resultChannels[i].PhysicalCode = myRead.IsDBNull(18) ? "" : myRead.GetString(18);
            resultChannels[i].PhysicalCity = myRead.IsDBNull(19) ? "" : myRead.GetString(19);
            resultChannels[i].PhysicalCountryID = SdlDB.SQLGetId(myRead, 20);
            resultChannels[i].AdminLastname = myRead.IsDBNull(21) ? "" : myRead.GetString(21);
            resultChannels[i].AdminFirstname = myRead.IsDBNull(22) ? "" : myRead.GetString(22);
            resultChannels[i].AdminCell = myRead.IsDBNull(23) ? "" : myRead.GetString(23);
            resultChannels[i].AdminTell = myRead.IsDBNull(24) ? "" : myRead.GetString(24);
            resultChannels[i].AdminFax = myRead.IsDBNull(25) ? "" : myRead.GetString(25);
            resultChannels[i].AdminEmail = myRead.IsDBNull(26) ? "" : myRead.GetString(26);
            resultChannels[i].TechicalLastname = myRead.IsDBNull(27) ? "" : myRead.GetString(27);
            resultChannels[i].TechicalFirstname = myRead.IsDBNull(28) ? "" : myRead.GetString(28);
            resultChannels[i].TechicalCell = myRead.IsDBNull(29) ? "" : myRead.GetString(29);
            resultChannels[i].TechicalTell = myRead.IsDBNull(30) ? "" : myRead.GetString(30);
            resultChannels[i].TechicalFax = myRead.IsDBNull(31) ? "" : myRead.GetString(31);
            resultChannels[i].TechicalEmail = myRead.IsDBNull(32) ? "" : myRead.GetString(32);
            resultChannels[i].Name = myRead.IsDBNull(33) ? "" : myRead.GetString(33);
            // The suffix is removed after the rows have been sorted, so the array order follows
            // the stored names rather than the shortened ones.
            resultChannels[i].Name = resultChannels[i].Name.Replace(" - All Channels", String.Empty);
            // These three flags default to true when null, unlike the later flags, which use the
            // "not null and true" form and so default to false.
            resultChannels[i].CommissionDeducted = myRead.IsDBNull(34) ? true : myRead.GetBoolean(34);
            resultChannels[i].GuestPays = myRead.IsDBNull(35) ? true : myRead.GetBoolean(35);
            resultChannels[i].PrivateChannel = myRead.IsDBNull(36) ? true : myRead.GetBoolean(36);
            resultChannels[i].IntegratorName = myRead.IsDBNull(37) ? "" : myRead.GetString(37);
            // Null arrival and departure times fall back to the fixed strings "14:00" and "10:00".
            resultChannels[i].TimeArrive = myRead.IsDBNull(38) ? "14:00" : myRead.GetString(38);
            resultChannels[i].TimeDepart = myRead.IsDBNull(39) ? "10:00" : myRead.GetString(39);
            // A null label falls back to the column's own name, for example "ContactText1".
            if (!myRead.IsDBNull(40)) resultChannels[i].ContactText1Label = myRead.GetString(40);
            else resultChannels[i].ContactText1Label = "ContactText1";
            if (!myRead.IsDBNull(41)) resultChannels[i].ContactText2Label = myRead.GetString(41);
            else resultChannels[i].ContactText2Label = "ContactText2";
            resultChannels[i].Child1Label = myRead.IsDBNull(42) ? "Child1" : myRead.GetString(42);
            resultChannels[i].Child2Label = myRead.IsDBNull(43) ? "Child2" : myRead.GetString(43);
            resultChannels[i].Child3Label = myRead.IsDBNull(44) ? "Child3" : myRead.GetString(44);
            resultChannels[i].UseTax = myRead.IsDBNull(46) ? true : myRead.GetBoolean(46);
            // A null tax percentage falls back to 14, and a null deposit percentage falls back to
            // 0.
            resultChannels[i].TaxPercentage = myRead.IsDBNull(47) ? 14 : myRead.GetFloat(47);
            resultChannels[i].DepositPerc = myRead.IsDBNull(49) ? 0 : myRead.GetFloat(49);
            resultChannels[i].CurrencySymbol = myRead.IsDBNull(50) ? "R" : myRead.GetString(50);
            // Shared by every colour block below. Each block tests only its first (red) column for
            // null, then takes either three fixed defaults or all three stored bytes. A null green
            // or blue next to a stored red therefore still reaches GetByte.
            byte r;
            byte g;
            byte b;
            if (myRead.IsDBNull(51))
            {
              r = 234;
              g = 244;
              b = 255;
            }
            else
            {
              r = myRead.GetByte(51);
              g = myRead.GetByte(52);
              b = myRead.GetByte(53);
            }
            // The three-argument Color.FromArgb gives a fully opaque colour from the red, green
            // and blue bytes.
            resultChannels[i].WebsiteBackgroundColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(54))
            {
              r = 153;
              g = 204;
              b = 255;
            }
            else
            {
              r = myRead.GetByte(54);
              g = myRead.GetByte(55);
              b = myRead.GetByte(56);
            }
            resultChannels[i].WebsitePanelColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(57))
            {
              r = 0;
              g = 0;
              b = 0;
            }
            else
            {
              r = myRead.GetByte(57);
              g = myRead.GetByte(58);
              b = myRead.GetByte(59);
            }
            resultChannels[i].WebsitePanelFontColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(60))
            {
              r = 206;
              g = 237;
              b = 250;
            }
            else
            {
              r = myRead.GetByte(60);
              g = myRead.GetByte(61);
              b = myRead.GetByte(62);
            }
            resultChannels[i].WebsiteGridHeaderColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(63))
            {
              r = 0;
              g = 0;
              b = 0;
            }
            else
            {
              r = myRead.GetByte(63);
              g = myRead.GetByte(64);
              b = myRead.GetByte(65);
            }
            resultChannels[i].WebsiteGridHeaderFontColor = Color.FromArgb(r, g, b);
            // In this list a null ShowMultipleVenues becomes true, whereas the ShowMultipleVenues
            // method returns false for the same null.
            resultChannels[i].ShowMultipleVenues = myRead.IsDBNull(66) ? true : myRead.GetBoolean(66);
            resultChannels[i].UserName = myRead.IsDBNull(67) ? "" : myRead.GetString(67);
            resultChannels[i].Password = myRead.IsDBNull(68) ? "" : myRead.GetString(68);
            resultChannels[i].Font = myRead.IsDBNull(69) ? "" : myRead.GetString(69);
            resultChannels[i].OwnWebsiteChannel = !myRead.IsDBNull(70) && myRead.GetBoolean(70);
            resultChannels[i].CompanySourceChannelID = SdlDB.SQLGetId(myRead, 71);
            resultChannels[i].VCSTerminal = myRead.IsDBNull(72) ? "" : myRead.GetString(72);
            resultChannels[i].IsLiteChannel = !myRead.IsDBNull(73) && myRead.GetBoolean(73);
            resultChannels[i].ShowExtraAvailability = !myRead.IsDBNull(74) && myRead.GetBoolean(74);
            if (myRead.IsDBNull(75))
            {
              r = 234;
              g = 244;
              b = 255;
            }
            else
            {
              r = myRead.GetByte(75);
              g = myRead.GetByte(76);
              b = myRead.GetByte(77);
            }
            resultChannels[i].WebsiteButtonBackgroundColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(78))
            {
              r = 0;
              g = 0;
              b = 0;
            }
            else
            {
              r = myRead.GetByte(78);
              g = myRead.GetByte(79);
              b = myRead.GetByte(80);
            }
            resultChannels[i].WebsiteButtonFontColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(81))
            {
              r = 234;
              g = 244;
              b = 255;
            }
            else
            {
              r = myRead.GetByte(81);
              g = myRead.GetByte(82);
              b = myRead.GetByte(83);
            }
            resultChannels[i].WebsiteButtonHoverBackgroundColor = Color.FromArgb(r, g, b);
            if (myRead.IsDBNull(84))
            {
              r = 0;
              g = 0;
              b = 0;
            }
            else
            {
              r = myRead.GetByte(84);
              g = myRead.GetByte(85);
              b = myRead.GetByte(86);
            }
            resultChannels[i].WebsiteButtonHoverFontColor = Color.FromArgb(r, g, b);
            // From here on, several text columns are read through SdlDB.SQLGetString instead of
            // the inline IsDBNull check used above.
            resultChannels[i].DefaultCountry = SdlDB.SQLGetString(myRead, 87);
            resultChannels[i].ConfirmationDepositPercentage = myRead.IsDBNull(88) ? 0 : myRead.GetFloat(88);

            resultChannels[i].Levy1Name = SdlDB.SQLGetString(myRead, 89);
            resultChannels[i].Levy2Name = SdlDB.SQLGetString(myRead, 90);
            resultChannels[i].Levy1Percentage = myRead.IsDBNull(91) ? 0 : myRead.GetFloat(91);
            resultChannels[i].Levy2Percentage = myRead.IsDBNull(92) ? 0 : myRead.GetFloat(92);
            resultChannels[i].Levy1AccomOnly = !myRead.IsDBNull(93) && myRead.GetBoolean(93);
            resultChannels[i].Levy2AccomOnly = !myRead.IsDBNull(94) && myRead.GetBoolean(94);
            // Convert.ToInt32 on GetValue accepts whatever numeric type the column holds, and a
            // null rate type gives 1.
            resultChannels[i].Levy1RateType = myRead.IsDBNull(95) ? 1 : Convert.ToInt32(myRead.GetValue(95));
            resultChannels[i].Levy2RateType = myRead.IsDBNull(96) ? 1 : Convert.ToInt32(myRead.GetValue(96));
            resultChannels[i].TaxName = SdlDB.SQLGetString(myRead, 97);
            resultChannels[i].AllowInvoiceCancel = !myRead.IsDBNull(98) && myRead.GetBoolean(98);
            resultChannels[i].InvoiceSummaryDisplayed = !myRead.IsDBNull(99) && myRead.GetBoolean(99);
            resultChannels[i].ApplyLevy1OnPackageExtras = !myRead.IsDBNull(100) && myRead.GetBoolean(100);
            resultChannels[i].ApplyLevy2OnPackageExtras = !myRead.IsDBNull(101) && myRead.GetBoolean(101);
            resultChannels[i].CancellationPolicy = SdlDB.SQLGetString(myRead, 102);
            // Null document headings fall back to the fixed texts "Tax Invoice", "Invoice" and
            // "Levy".
            resultChannels[i].InvoiceHeader = myRead.IsDBNull(103) ? "Tax Invoice" : myRead.GetString(103);
            resultChannels[i].ProFormaHeader = myRead.IsDBNull(104) ? "Invoice" : myRead.GetString(104);
            resultChannels[i].LevyHeading = myRead.IsDBNull(105) ? "Levy" : myRead.GetString(105);
            resultChannels[i].InvoiceMessage = SdlDB.SQLGetString(myRead, 106);
            resultChannels[i].ProFormaMessage = SdlDB.SQLGetString(myRead, 107);
            resultChannels[i].BankName = SdlDB.SQLGetString(myRead, 108);
            resultChannels[i].BankBranchName = SdlDB.SQLGetString(myRead, 109);
            resultChannels[i].BankBranchCode = SdlDB.SQLGetString(myRead, 110);
            resultChannels[i].BankAccountHolder = SdlDB.SQLGetString(myRead, 111);
            resultChannels[i].BankAccountNumber = SdlDB.SQLGetString(myRead, 112);
            resultChannels[i].BankSwiftCode = SdlDB.SQLGetString(myRead, 113);
            resultChannels[i].InvoiceBanking = !myRead.IsDBNull(114) && myRead.GetBoolean(114);
            resultChannels[i].ProFormaBanking = !myRead.IsDBNull(115) && myRead.GetBoolean(115);
            resultChannels[i].InvoiceCancel = !myRead.IsDBNull(116) && myRead.GetBoolean(116);
            resultChannels[i].ProFormaCancel = !myRead.IsDBNull(117) && myRead.GetBoolean(117);
            resultChannels[i].CompanyRegNo = SdlDB.SQLGetString(myRead, 118);
            resultChannels[i].VATRegNo = SdlDB.SQLGetString(myRead, 119);
            resultChannels[i].Website = SdlDB.SQLGetString(myRead, 120);
            resultChannels[i].CompanyInvoiceName = SdlDB.SQLGetString(myRead, 121);
            resultChannels[i].SourceChannelID = SdlDB.SQLGetId( myRead, 122);
            resultChannels[i].DepositDueDays = SdlDB.SQLGetId(myRead,123);
            resultChannels[i].DepositDueFromDateCreated = !myRead.IsDBNull(124) && myRead.GetBoolean(124);
            resultChannels[i].ReservationText1 = myRead.IsDBNull(125) ? "" : myRead.GetString(125);
            resultChannels[i].ReservationText2 = myRead.IsDBNull(126) ? "" : myRead.GetString(126);
            resultChannels[i].ReservationText3 = myRead.IsDBNull(127) ? "" : myRead.GetString(127);
            resultChannels[i].ReservationText4 = myRead.IsDBNull(128) ? "" : myRead.GetString(128);
            resultChannels[i].IsWhitelabel = !myRead.IsDBNull(129) && myRead.GetBoolean(129);
            // Any negative currency ID read above is replaced with 0, so later code sees only zero
            // or positive currency IDs.
            if (resultChannels[i].VenueCommCurrency < 0)
              resultChannels[i].VenueCommCurrency = 0;

            if (resultChannels[i].LordaliaCommCurrency < 0)
              resultChannels[i].LordaliaCommCurrency = 0;

            // Read with SdlDB.SQLGetLongId, the only column in this file read through that helper.
            resultChannels[i].PayGateCompanyID = SdlDB.SQLGetLongId(myRead, 130);
            resultChannels[i].PayGatePassword = myRead.IsDBNull(131) ? "" : myRead.GetString(131);
            resultChannels[i].UseChannelColors = !myRead.IsDBNull(132) && myRead.GetBoolean(132);
            
            // Counts only filled slots, so after the loop it equals the number of channels
            // actually built.
            i++;
          }
          myRead.Close();
          conn.Close();
        }
      }
      catch (Exception ex)
      {
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("SdlChannel : Error in Channels table, could not load Channels...", ex);
      }
      return resultChannels;
    }

    /// <summary>
    /// Get a list of available channels, based on search string
    /// </summary>
    /// <param name="pName"></param>
    /// <returns></returns>
    public static List<SdlChannel> loadChannels(string pName)
    {
      // Returns only ID and name for every row whose name contains "All Channels", plus every row
      // whose name contains pName anywhere. Example: pName "lodge" is searched as "%lodge%". An
      // empty or null pName becomes "%%", which matches every non-null name. Names keep their
      // suffix here, unlike in loadAll.
      int ID;
      SqlDataReader myRead;
      SqlConnection conn = SdlDB.newConnection();
      List<SdlChannel> returnList = new List<SdlChannel>();
      SdlChannel Item = new SdlChannel();
      try
      {
        // The NOLOCK hint lets the read go ahead without taking shared locks, so it can see rows
        // from transactions that have not committed.
        string strComm = "SELECT ChannelID,Name FROM SdChannels (NOLOCK) WHERE Name like '%All Channels%' or Name like @Name ORDER BY Name";
        conn.Open();

        SqlCommand comm = new SqlCommand(strComm, conn);
        // The search text is passed as a parameter rather than built into the SQL. A % or _ inside
        // pName still acts as a LIKE wildcard.
        comm.Parameters.AddWithValue("@Name", "%" + pName + "%");
        myRead = comm.ExecuteReader();
        while (myRead.Read())
        {
          ID = SdlDB.SQLGetId(myRead, 0);
          // Each row gets a fresh instance, so the list entries are distinct objects. The instance
          // created before the try block is never added to the list.
          Item = new SdlChannel();
          Item.ChannelID = ID;
          Item.Name = SdlDB.SQLGetString(myRead, 1);
          returnList.Add(Item);
        }
        myRead.Close();
        conn.Close();
      }
      catch (Exception ex)
      {
        // The connection is closed before the failure is logged and rethrown, the same as in the
        // other reading methods.
        conn.Close();
        SdlDB.WriteLog(ex, -1, SdlDB.LogType.System);
        throw new Exception("SdlChannel : Error in Channels table, could not load Channels...", ex);
      }
      return returnList;
    }
  }
}
